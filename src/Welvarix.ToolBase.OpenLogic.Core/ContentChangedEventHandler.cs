namespace Welvarix.ToolBase.OpenLogic.Core
{
  /// <summary>
  /// 內容改變的事件
  /// </summary>
  public delegate void ContentChangedEventHandler(object sender, ContentChangedEventArgs e);
}
