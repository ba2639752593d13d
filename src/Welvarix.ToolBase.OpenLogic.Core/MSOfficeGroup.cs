/*
 * A toolbox group, collapsed at first and headed Office, that lists the Word (.docx) and Excel
 * (.xlsx) files found directly in the folder passed to the constructor. For each file it tries to
 * build an item with the shell icon, the file name without its extension as text and the full path
 * as tooltip, tagged Word or Excel. Each item carries drag data that ties the file to the
 * controller registered as MSOfficeDoc and to a proxy from RobotHelper, and it is dragged as a
 * copy. A missing folder gives an empty group.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Mvolo.ShellIcons;
using Welvarix.Controls;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.FrameBase.Service;
using System.Windows;

namespace Welvarix.ToolBase.OpenLogic.Core
{
  public class MSOfficeGroup: ToolBoxGroup
  {
    //應用方式 變數
    ControlNodeRegisterHelper helper = new ControlNodeRegisterHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\OpenLogic.config"));

    Mvolo.ShellIcons.ShellIcons iconHelper = new ShellIcons();
  
    //群組的資料夾相對應路徑
    string grc = string.Empty;
    public MSOfficeGroup(string GRC)
    {
      grc = GRC;
      IsExpanded = false;
      Initialize();
      Header = "Office";
    }

    private void Initialize()
    {
      //沒有目錄則退出
      if (!Directory.Exists(grc)) return;

      #region 初始化Word (目前目錄底下有什麼檔)
      #region Word文件檔部分
      string[] wordFiles = Directory.GetFiles(grc, "*.docx");
      string[] excelFiles = Directory.GetFiles(grc, "*.xlsx");
    
      #region 開始讀Word文件
      Initialize(wordFiles, "Word");
      Initialize(excelFiles, "Excel");
      #endregion
      #endregion
      #endregion
    }

    private void Initialize(string[] files,string targetHost)
    {
      if (files == null) return;
      #region 開始讀Word文件 files 
      foreach (string file in files)
      {
        // A file whose icon or data cannot be built is skipped by the empty catch, so the
        // remaining files still load.
        try
        {
          MemoryStream stream = new MemoryStream();
          ShellIcons.GetIconForFile(file, true, false).Icon.Save(stream);
          // The decoder reads from the current position, so the stream is rewound after the save.
          stream.Position = 0;
          BitmapImage image = new BitmapImage();
          image.BeginInit();
          image.StreamSource = stream;
          image.EndInit();
          ToolBoxItem item = new ToolBoxItem
          {
              Content = Path.GetFileNameWithoutExtension(file)
            , Icon = image
            , ToolTip = file
            , Tag = targetHost
          };
          OpenLogicToolBoxItemData itemData = new OpenLogicToolBoxItemData();
          itemData.ElementFilter = ElementCategory.MSOffice;
          itemData.Proxy = RobotHelper.GetRobotProxy(file);
          itemData.GroupHeader = Header.ToString();
          itemData.Title = item.Content.ToString();
          itemData.Icon = item.Icon;
          // Every Office file shares the single MSOfficeDoc registration; only Tag tells Word from
          // Excel.
          itemData.ControllerNodeInfo = helper.RegistedController["MSOfficeDoc"];
          item.Data = itemData;

          DragEffects effect = new DragEffects();
          effect.Normal = DragDropEffects.Copy;
          DragDropHelper.EnableDragDrop(item, itemData, effect);
          Items.Add(item);
        }
        catch
        {
        }
      }
      #endregion
    }
  }
}
