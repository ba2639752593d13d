/*
 * A searchable toolbox that fills its groups once, on its first Loaded event: robots first, then
 * Office files when the static IsEnableMSOffice is set, then controllers. Typing in the search box
 * shows or hides items by a case-insensitive substring match on their text, and this applies only
 * to the first group, the robot group.
 */
using System;
using System.Linq;
using Welvarix.Controls;
using System.Windows;

namespace Welvarix.ToolBase.OpenLogic.Core
{
  public class OpenLogicToolbox : ToolBox
  {
    /// <summary>
    /// 是否啟動MS Office模組
    /// </summary>
    public static bool IsEnableMSOffice = false;
    /// <summary>
    /// Loaded can fire again when the control re-enters the visual tree; this flag keeps the groups
    /// from being added twice.
    /// </summary>
    private bool isLoadedToolboxGroups = false;

    public OpenLogicToolbox()
      : base()
    {
      IsEnableSearchBox = true;
      SearchBoxWatermark = "Search robot";
      KeywordChanged += new SearchBoxEventHandler(OpenLogicToolbox_KeywordChanged);
      this.Loaded += new RoutedEventHandler(OpenLogicToolbox_Loaded);
    }

    void OpenLogicToolbox_Loaded(object sender, RoutedEventArgs e)
    {
      if (!isLoadedToolboxGroups)
      {
        Items.Add(ToolBoxGenerator.GenerateRobotGroup());
        // 假如有啟動MS Office模組讀取MS Office模組
        if(IsEnableMSOffice)
        {
          // The flag is read only at first load, so setting it later does not change this toolbox.
          Items.Add(ToolBoxGenerator.GenerateMSOfficeGroup());
        }
        Items.Add(ToolBoxGenerator.GenerateControllerGroup());
        isLoadedToolboxGroups = true;
      }
    }

    void OpenLogicToolbox_KeywordChanged(object sender, SearchBoxEventArgs e)
    {
      //關鍵字搜尋功能
      if (Items.Count == 0) return;
      ToolBoxGroup group = Items[0] as ToolBoxGroup;
      foreach (ToolBoxItem item in group.Items)
      {
        if (item.Content.ToString().ToLower().Contains(e.Keyword.ToLower()))
        {
          item.Visibility = Visibility.Visible;
        }
        else
        {
          item.Visibility = Visibility.Collapsed;
        }
      }
    }
  }

}
