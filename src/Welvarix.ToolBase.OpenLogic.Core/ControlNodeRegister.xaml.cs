/*
 * A window for registering and unregistering controller nodes kept in Config\OpenLogic.config
 * under the application base directory. The helper's name-keyed RegistedController holds the
 * stored entries, and this window's own RegistedController collection mirrors them and is bound
 * one-way to the list, whose selection fills the detail fields. Registering checks both assembly
 * files, creates both classes, checks their types and the name, and then writes an entry.
 * Unregistering removes the selected entry. Both then save the config and rebuild the list from
 * the helper only if the save worked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;
using Welvarix.Core;
using Welvarix.Controls;
using Welvarix.ToolBase.OpenLogic.SDK;
namespace Welvarix.ToolBase.OpenLogic.Core
{
  public partial class ControlNodeRegister : Window
  {
    /// <summary>
    /// Display copy of the helper's entries, in the order LoadRegistedController adds them; the
    /// list's SelectedIndex indexes straight into it.
    /// </summary>
    public ControllerNodeInfoCollection RegistedController { get; private set; }

    //應用方式 變數
    private ControlNodeRegisterHelper helper = new ControlNodeRegisterHelper(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\OpenLogic.config"));

    public ControlNodeRegister()
    {
      InitializeComponent();
      RegistedController = new ControllerNodeInfoCollection();
      Binding binding = new Binding();
      binding.Mode = BindingMode.OneWay;
      binding.Source = RegistedController;
      RegistedControllerList.SetBinding(ItemsControl.ItemsSourceProperty, binding);
      LoadRegistedController();
      RegistedControllerList.SelectionChanged += new SelectionChangedEventHandler(RegistedControllerList_SelectionChanged);
    }

    void RegistedControllerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // SelectedIndex is -1 when nothing is selected, and there is nothing to show then.
      if (RegistedControllerList.SelectedIndex < 0)
        return;
      ControllerNodeInfo info = RegistedController[RegistedControllerList.SelectedIndex];
      ControllerNodeAssemblyPath.Text = info.ControllerClassAssembly;
      ControllerNodeGUIAssemblyPath.Text = info.GuiClassAssembly;
      ControllerNodeClassFullNameText.Text = info.ControllerClass;
      ControllerNodeGUIClassFullNameText.Text = info.GuiClass;
      this.ControllerNodeName.Text = info.Name;
      ControllerNodeDescription.Text = info.Description;
    }

    void LoadRegistedController()
    {
      //首先清除
      RegistedController.Clear();
      //再把註冊的設備節點內容都放進去
      foreach (KeyValuePair<string, ControllerNodeInfo> pair in helper.RegistedController)
      {
        // An entry with an empty ID gets a new one on the stored object itself; nothing is saved
        // here.
        if (pair.Value.ID == Guid.Empty)
        {
          pair.Value.ID = Guid.NewGuid();
        }
        RegistedController.Add(pair.Value);
      }
      // Refreshes the list's view so it shows the rebuilt collection.
      RegistedControllerList.Items.Refresh();
    }
    //瀏覽程式集
    void BrowseAssembly_Click(object sender, RoutedEventArgs e)
    {
      // One handler serves both browse buttons: the button's Name picks which path box gets the
      // chosen file, and any other name leaves both boxes unchanged.
      Button btn = sender as Button;
      OpenFileDialog ofd = new OpenFileDialog();
      ofd.DefaultExt = "dll";
      ofd.Filter = ResourceService.GetString("Welvarix.ToolBase.OpenLogic.OpenAssemblyFileFilter");
      if (ofd.ShowDialog() == true)
      {
        if (btn.Name == "BrowseControllerNodeAssembly")
        {
          ControllerNodeAssemblyPath.Text = ofd.FileName;
        }
        else if (btn.Name == "BrowseControllerNodeGUIAssembly")
        {
          ControllerNodeGUIAssemblyPath.Text = ofd.FileName;
        }
      }
    }
    //關閉
    void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
    //註冊
    void RegisterControllerNode_Click(object sender, RoutedEventArgs e)
    {
      
      #region 驗證輸入
      // Validation runs in order and stops at the first failure with a message: both files must
      // exist, both classes must be creatable from them, the controller must derive from
      // OpenLogicControllerBaseActivity, the GUI class must implement IOpenLogicPresentation, and
      // the name must not be empty.
      if (!File.Exists(ControllerNodeAssemblyPath.Text))
      {
        MessageBox.Show(ResourceService.GetString("Global.ErrorMessages.FileNotFind")+Environment.NewLine+ControllerNodeAssemblyPath.Text);
        return;
      }
      if (!File.Exists(ControllerNodeGUIAssemblyPath.Text))
      {
        MessageBox.Show(ResourceService.GetString("Global.ErrorMessages.FileNotFind") + Environment.NewLine + ControllerNodeGUIAssemblyPath.Text);
        return;
      }
      // 驗證控制器是否可以生成
      object controller = AssemblyHelper.GetInstance(ControllerNodeAssemblyPath.Text, ControllerNodeClassFullNameText.Text);
      object gui = AssemblyHelper.GetInstance(ControllerNodeGUIAssemblyPath.Text, ControllerNodeGUIClassFullNameText.Text);
      if (controller == null)
      {
        MessageBox.Show(ResourceService.GetString("Global.ErrorMessages.InstanceNotExist") + Environment.NewLine + ControllerNodeClassFullNameText.Text);
        return;
      }
      if (!(controller is  OpenLogicControllerBaseActivity))
      {
        MessageBox.Show(ControllerNodeClassFullNameText.Text+ Environment.NewLine + ResourceService.GetString("Welvarix.ToolBase.OpenLogic.Messages.InheritFrom")+"OpenLogicControllerBaseActivity");
        return;
      }

      // 驗證介面是否正確
      if (gui == null)
      {
        MessageBox.Show(ResourceService.GetString("Global.ErrorMessages.InstanceNotExist") + Environment.NewLine + ControllerNodeGUIClassFullNameText.Text);
        return;
      }

      if (!(gui is IOpenLogicPresentation))
      {
        MessageBox.Show(ControllerNodeGUIClassFullNameText.Text+ Environment.NewLine + ResourceService.GetString("Welvarix.ToolBase.OpenLogic.Messages.ImplementInterface")+"IOpenLogicPresentation");
        return;
      }

      //驗證名字
      if (ControllerNodeName.Text == string.Empty)
      {
        MessageBox.Show(ResourceService.GetString("Global.ErrorMessages.NameCantEmpty"));
        return;
      }
      // 驗證是否已經註冊控制器
      ControllerNodeInfo info = helper.RegistedController[ControllerNodeName.Text];

      // A null lookup is taken as a new name; an existing entry is replaced only if the user
      // confirms, and it is removed from both the helper and the displayed collection before the
      // new one is added.
      if (info != null)
      {
        if (MessageBoxResult.Yes != MessageBox.Show(ResourceService.GetString("Welvarix.ToolBase.OpenLogic.Messages.ConfirmUpdateRegisterController"), "OpenLogic", MessageBoxButton.YesNo))
        {
          return;
        }
        helper.RegistedController.Remove(ControllerNodeName.Text);
        RegistedController.Remove(info);
      }
      #endregion
      //開始註冊
      helper.RegistedController.Add(ControllerNodeName.Text, new ControllerNodeInfo {
          ID = Guid.NewGuid()
        , Name = ControllerNodeName.Text
        , Description = ControllerNodeDescription.Text
        , ControllerClass = ControllerNodeClassFullNameText.Text
        , ControllerClassAssembly = ControllerNodeAssemblyPath.Text
        , GuiClass = ControllerNodeGUIClassFullNameText.Text
        , GuiClassAssembly = ControllerNodeGUIAssemblyPath.Text
      });

      // The new entry always gets a fresh ID, so re-registering a name also changes its ID. If
      // saving fails, the error has been shown and the list is not rebuilt, while the helper still
      // holds the new entry in memory.
      if (!SaveRegistedController()) return;
      LoadRegistedController();
      MessageBox.Show(ResourceService.GetString("Global.ErrorMessages.RegisterSuccess"));
    }
    //註銷控制
    void UnregisterButton_Click(object sender, RoutedEventArgs e)
    {
      if (RegistedControllerList.SelectedIndex < 0) return;
      if (MessageBoxResult.Yes != MessageBox.Show(ResourceService.GetString("Welvarix.ToolBase.OpenLogic.Messages.ConfirmUnregisterController"), "OpenLogic", MessageBoxButton.YesNo))
      {
        return;
      }

      // The selected index maps onto the collection because the list is bound to it in the same
      // order.
      ControllerNodeInfo info = RegistedController[RegistedControllerList.SelectedIndex];

      // Entries whose IsUnregisterable is false stay registered, even after the user has
      // confirmed.
      if (!info.IsUnregisterable)
      {
        MessageBox.Show(ResourceService.GetString("Welvarix.ToolBase.OpenLogic.Messages.UnableUnregister"));
        return;
      }

      // The helper is keyed by name, so the entry is removed by its Name.
      helper.RegistedController.Remove(info.Name);
      RegistedController.Remove(info);
      if (!SaveRegistedController()) return;
      LoadRegistedController();
    }

    /// <summary>
    /// Writes the config; a failure is shown, and false keeps the caller from going on as if saved.
    /// </summary>
    bool SaveRegistedController()
    {
      try
      {
        helper.Save();
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
        return false;
      }
    }
  }
}
