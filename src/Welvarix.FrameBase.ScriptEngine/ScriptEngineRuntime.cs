/*
 * Shows modal WPF dialogs in which a user edits a list of Parameter objects, and reports whether
 * the dialog ended with Confirm. The form comes from markup in a file or string, or is generated
 * from the parameters by createXamlContent. DataBinding fills every IUIParametersBindingData
 * control from the parameter with the same ID, and the Confirm handler copies control values back
 * into those same Parameter objects through DataWriteBack. All state lives in static fields: the
 * current window, its parameter list, the per-key grids and the result status. Every path that
 * shows a dialog first sets the status to Cancel, and the status is read only after ShowDialog
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvarix.FrameBase.Service;
using System.Windows.Controls;
using System.Xaml;
using Welvarix.Controls;
using System.IO;
using System.Windows;
using System.Collections;
using Welvarix.Controls.ResourcesLanguage;

namespace Welvarix.FrameBase.ScriptEngine
{
    public static class ScriptEngineRuntime
    {
        /// <summary>
        /// Size used for a Window root that has no width or height, and minimum size of the
        /// generated parameter window. The other generated windows use DEFAULTHEIGHT (480) as their
        /// minimum width.
        /// </summary>
        const double DEFAULTWIDTH = 640;
        const double DEFAULTHEIGHT = 480;
        /// <summary>
        /// Holds the result of the last dialog. Each dialog starts it at Cancel; the Confirm or
        /// Cancel handlers or the no-input paths set it, so a window closed another way returns
        /// Cancel.
        /// </summary>
        static ScriptEngineRuntimeWindowStatus _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Cancel;
        /// <summary>
        /// The window that the Confirm, Cancel and Closing handlers act on. It is set before each
        /// ShowDialog and not cleared afterwards.
        /// </summary>
        private static Window _currentWindow;
        /// <summary>
        /// The list that Confirm writes back into. It is set when a non-empty list is bound and by
        /// the key selection handler; paths that bind no list leave its earlier value.
        /// </summary>
        private static IList _currentDataContext;
        /// <summary>
        /// Generated grid for each key of the multi-set dialog. PaseXaml fills it, and the
        /// selection handler shows one grid and hides the rest.
        /// </summary>
        readonly static Dictionary<string, Grid> _paraGridDic = new Dictionary<string, Grid>();
        readonly static Parameters _currentParaMaping = new Parameters();
        /// <summary>
        /// Parameter sets of the multi-set dialog, by key. It is replaced only when PaseXaml gets a
        /// non-empty map, and the selection handler looks keys up here.
        /// </summary>
        static Dictionary<string, Parameters> _paraDataContext = new Dictionary<string, Parameters>();
        /// <summary>
        /// Result of PaseXaml. It is emptied on each call and on each selection, then holds just
        /// the selected key and its set. The out parameter gets this same instance, so a kept
        /// reference is cleared by the next call.
        /// </summary>
        readonly static Dictionary<string, Parameters> _paraDataContextRes = new Dictionary<string, Parameters>();

        /// <summary>
        /// 加载前台XAML文件
        /// </summary>
        /// <param name="xamlpath"></param>
        /// <returns></returns>
        public static ScriptEngineRuntimeWindowStatus ParseXamlWithPath(string xamlpath, IList datacontext, WindowPropertiesEntity wpe)
        {
            // Stays Cancel for a missing file. A load or parse error in XamlReader.Load is outside
            // the try and reaches the caller; only failures while the dialog is built and shown
            // are swallowed.
            ScriptEngineRuntimeWindowStatus redialogres = ScriptEngineRuntimeWindowStatus.Cancel;
            if (File.Exists(xamlpath))
            {
                //加载XAML文件
                object xamlroot;
                // The stream is closed once the object tree is built, before any window is shown.
                using (FileStream xamlstream = File.OpenRead(xamlpath))
                {
                    xamlroot = System.Windows.Markup.XamlReader.Load(xamlstream);
                }
                try
                {
                    redialogres = parseXaml(xamlroot, datacontext, wpe, false);
                }
                catch
                { }
            }

            return redialogres;
        }

        /// <summary>
        /// 加载前台的XAML文本信息
        /// </summary>
        /// <param name="xamlcontent">XAML(String)</param>
        /// <param name="datacontext"></param>
        public static ScriptEngineRuntimeWindowStatus ParseXaml(string xamlcontent, IList datacontext, WindowPropertiesEntity wpe)
        {
            //初始化状态为Confirm
            ScriptEngineRuntimeWindowStatus redialogres = ScriptEngineRuntimeWindowStatus.Confirm;
            // Empty markup falls back to the generated form. Any exception gives Cancel, including
            // a parse error and a null datacontext or one that is not a Parameters list in the
            // fallback, where the cast or loop throws.
            try
            {
                if (!string.IsNullOrEmpty(xamlcontent))
                {
                    object xamlroot = System.Windows.Markup.XamlReader.Parse(xamlcontent);
                    redialogres = parseXaml(xamlroot, datacontext, wpe, false);
                }
                else
                {
                    redialogres = parseXaml(datacontext);
                }
            }
            catch
            {
                redialogres = ScriptEngineRuntimeWindowStatus.Cancel;
            }
            return redialogres;
        }

        #region New Parse Xaml
        /// <summary>
        /// Shows markup with no parameter list. With ispreview true no buttons are added and the
        /// result is Confirm once the window closes. Empty markup shows nothing and returns
        /// Confirm.
        /// </summary>
        public static ScriptEngineRuntimeWindowStatus ParseXaml(string xamlcontent, WindowPropertiesEntity wpe, bool ispreview)
        {
            //初始化状态为Confirm
            ScriptEngineRuntimeWindowStatus redialogres = ScriptEngineRuntimeWindowStatus.Confirm;
            try
            {
                if (!string.IsNullOrEmpty(xamlcontent))
                {
                    object xamlroot = System.Windows.Markup.XamlReader.Parse(xamlcontent);
                    redialogres = parseXaml(xamlroot, null, wpe, ispreview);
                }
            }
            catch
            {
                redialogres = ScriptEngineRuntimeWindowStatus.Cancel;
            }
            return redialogres;
        }

        /// <summary>
        /// One dialog for several parameter sets: a combo box lists the keys, and picking one shows
        /// that key's generated grid and makes its set the one written back on Confirm. The out map
        /// holds only the last selected key and its set, so it is empty if nothing was picked.
        /// paramaping must not be null, because Count is read outside any try.
        /// </summary>
        public static ScriptEngineRuntimeWindowStatus PaseXaml(Dictionary<string, Parameters> paramaping, WindowPropertiesEntity wpe, out Dictionary<string, Parameters> paramapingres)
        {
            _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Cancel;
            _paraDataContextRes.Clear();

            // With an empty map the earlier sets stay in _paraDataContext, but the grids are
            // cleared below and the combo box has no items, so none of the sets can be picked.
            if (paramaping.Count > 0)
            {
                _paraDataContext = paramaping;
            }
            _paraGridDic.Clear();
            ComboBox cb = new ComboBox();
            cb.Width = 200;
            cb.Height = 30;
            cb.Margin = new Thickness(0, 10, 0, 10);
            cb.DataContext = paramaping;
            cb.ItemsSource = paramaping.Keys;
            cb.VerticalAlignment = VerticalAlignment.Top;
            cb.HorizontalAlignment = HorizontalAlignment.Center;
            cb.SelectionChanged += new SelectionChangedEventHandler(cb_Functions_SelectionChanged);

            Window xamlWin = new Window();
            xamlWin.Title = "Welvarix";
            xamlWin.MinWidth = DEFAULTHEIGHT;
            xamlWin.MinHeight = 320;
            xamlWin.WindowStyle = WindowStyle.ToolWindow;
            xamlWin.SizeToContent = SizeToContent.WidthAndHeight;

            // The combo box is in row 0, and every key's grid is stacked hidden in row 1.
            // AddWindowButton finds this Grid as the window content and also puts the buttons in
            // row 1, aligned to the bottom right.
            Grid layout = new Grid();
            RowDefinition rd = new RowDefinition();
            RowDefinition rd1 = new RowDefinition();
            RowDefinition rd2 = new RowDefinition();

            layout.RowDefinitions.Add(rd);
            layout.RowDefinitions.Add(rd1);
            layout.RowDefinitions.Add(rd2);
            layout.Children.Add(cb);

            Grid.SetRow(cb, 0);
            try
            {
                // If building or binding one key throws, the loop ends and later keys get no grid.
                // The combo box still lists those keys, but picking one shows nothing and leaves
                // the result empty.
                foreach (string s in paramaping.Keys)
                {
                    Grid g = createXamlContent(paramaping[s]) as Grid;
                    g.Visibility = Visibility.Hidden;
                    // Fills each grid from its own set before the window is shown.
                    DataBinding(g, paramaping[s]);
                    layout.Children.Add(g);
                    Grid.SetRow(g, 1);
                    _paraGridDic.Add(s, g);
                }
            }
            catch
            { }
            try
            {
                // A null wpe throws here and the empty catch swallows it, so no window appears and
                // the call returns Cancel with an empty result.
                xamlWin.Title = wpe.Title;
                if (layout != null)
                {
                    xamlWin.Content = layout;
                    _currentWindow = xamlWin;
                    _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);

                    AddWindowButton(xamlWin);
                    // Blocks until the window closes; the status and result map returned below
                    // reflect what the handlers did meanwhile.
                    xamlWin.ShowDialog();
                    xamlWin.Focus();
                }
                else
                {
                    AddWindowButton(xamlWin);
                    _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Confirm;
                }
            }
            catch
            { }
            paramapingres = _paraDataContextRes;
            return _scriptEngineRuntimeWindoqStatus;
        }


        /// <summary>
        /// Shows the grid of the selected key alone and hands back its parameter set.
        /// </summary>
        static void cb_Functions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cleared first, so the result only ever holds the current selection.
            _paraDataContextRes.Clear();

            ComboBox cb = sender as ComboBox;
            foreach (string s in _paraGridDic.Keys)
            {
                if (cb.SelectedItem.ToString() == s)
                {
                    _paraGridDic[s].Visibility = Visibility.Visible;
                    // Relies on _paraDataContext holding every key of _paraGridDic, which holds
                    // when PaseXaml was given a non-empty map.
                    _paraDataContextRes.Add(s, _paraDataContext[s]);
                    _currentDataContext = _paraDataContext[s];

                    // Rebinds the whole window from the selected set, hidden grids included.
                    // Controls whose IDs are not in that set are skipped and keep their values.
                    DataBinding(_currentWindow, _currentDataContext);
                }
                else
                {
                    _paraGridDic[s].Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        #region Private Methods

        #region ParseXaml
        /// <summary>
        /// Generated form for a parameter list without markup. Only input parameters are shown, and
        /// the status comes from the buttons.
        /// </summary>
        static ScriptEngineRuntimeWindowStatus parseXaml(IList datacontext)
        {
            _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Cancel;
            Window xamlWin = new Window();
            xamlWin.Title = "Welvarix";
            xamlWin.MinWidth = DEFAULTWIDTH;
            xamlWin.MinHeight = DEFAULTHEIGHT;

            // Keeps In and InAndOut parameters in order: [A In, B Out, C InAndOut] becomes [A, C].
            IList tempsource = new Parameters();
            foreach (Parameter temppara in (Parameters)datacontext)
            {
                if (temppara.Direction == ParameterDirection.InAndOut || temppara.Direction == ParameterDirection.In)
                {
                    tempsource.Add(temppara);
                }
            }

            if (tempsource != null)
            {
                xamlWin.Content = createXamlContent(tempsource);
                // With no input parameters no window is shown and the result is Confirm.
                if (tempsource.Count > 0)
                {
                    _currentWindow = xamlWin;
                    _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
                    _currentDataContext = tempsource;
                    DataBinding(xamlWin, tempsource);
                    // The content is the Grid from createXamlContent, so the buttons land in its
                    // row 1, under the scroll viewer in row 0.
                    AddWindowButton(xamlWin);
                    xamlWin.SizeToContent = SizeToContent.WidthAndHeight;
                    xamlWin.ShowDialog();
                    xamlWin.Focus();
                }
                else
                {
                    _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Confirm;
                }
            }

            return _scriptEngineRuntimeWindoqStatus;
        }

        /// <summary>
        /// Shows a window from parsed markup. A Window root is used as is. Any other root is placed
        /// in row 0 of a two-row grid in a new tool window; the buttons go to row 1.
        /// </summary>
        static ScriptEngineRuntimeWindowStatus parseXaml(object xamlroot, IList datacontext, WindowPropertiesEntity wpe, bool ispreview)
        {
            //初始化状态为Confirm
            ScriptEngineRuntimeWindowStatus redialogres = ScriptEngineRuntimeWindowStatus.Confirm;
            _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Cancel;
            try
            {
                if (xamlroot != null)
                {
                    // This is an exact type check, so a root whose type derives from Window takes
                    // the other branch and is treated as a plain element.
                    if (xamlroot.GetType() == typeof(Window))
                    {
                        Window xamlWin = xamlroot as Window;
                        if (wpe != null)
                        {
                            // Only one size is filled per call. With both NaN the result is 640
                            // wide and the height is left NaN; with Width 300 and Height NaN it
                            // becomes 300 by 480; when both are set they are kept.
                            if (double.IsNaN(xamlWin.Width))
                            {
                                xamlWin.Width = DEFAULTWIDTH;
                            }
                            else if (double.IsNaN(xamlWin.Height))
                            {
                                xamlWin.Height = DEFAULTHEIGHT;
                            }
                            else if (!Double.IsNaN(xamlWin.Height) && !Double.IsNaN(xamlWin.Width))
                            {
                                xamlWin.Width = xamlWin.Width;
                                xamlWin.Height = xamlWin.Height;
                            }
                            else
                            {
                                xamlWin.Width = wpe.Width;
                                xamlWin.Height = wpe.Height;
                            }
                            xamlWin.Title = wpe.Title;
                        }
                        if (!ispreview)
                        {
                            if (datacontext != null && datacontext.Count > 0)   //如果datacontext中有参数，那么操作数据绑定，然后以数据为基础操作前台
                            {
                                _currentWindow = xamlWin;
                                _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
                                _currentDataContext = datacontext;
                                DataBinding(xamlWin, datacontext);
                                // The buttons appear only if the window's content is a Grid, in
                                // that grid's row 1. The status stays Cancel unless Confirm is
                                // clicked.
                                AddWindowButton(xamlWin);
                                xamlWin.ShowDialog();
                                xamlWin.Focus();
                            }
                            else   //如果datacontext没有参数，那么默认名单中包含confirm和cancel两个按钮
                            {
                                _currentWindow = xamlWin;
                                _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
                                AddWindowButton(xamlWin);
                                xamlWin.ShowDialog();
                                xamlWin.Focus();
                            }
                        }
                        else
                        {
                            // Preview shows no buttons and reports Confirm however the window is
                            // closed.
                            _currentWindow = xamlWin;
                            _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
                            xamlWin.ShowDialog();
                            xamlWin.Focus();
                            _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Confirm;
                        }

                    }
                    else
                    {
                        Window xamlWin = new Window();
                        xamlWin.MinHeight = 320;
                        xamlWin.MinWidth = DEFAULTHEIGHT;
                        xamlWin.WindowStyle = WindowStyle.ToolWindow;
                        // wpe is used without a null check on this path; a null wpe throws and the
                        // catch returns Cancel before any window is shown.
                        xamlWin.Title = wpe.Title;
                        Grid layout = new Grid();
                        layout.RowDefinitions.Add(new RowDefinition());
                        // Row 0 holds the markup and stretches. Row 1 sizes to the button panel
                        // that AddWindowButton adds there.
                        layout.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        // A root that is not a UIElement becomes null, and Add rejects it; the
                        // catch turns that into Cancel.
                        layout.Children.Add(xamlroot as UIElement);
                        xamlWin.Content = layout;
                        if (!ispreview)
                        {
                            if (datacontext != null && datacontext.Count > 0)
                            {
                                _currentWindow = xamlWin;
                                _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
                                _currentDataContext = datacontext;
                                DataBinding(xamlWin, datacontext);
                                AddWindowButton(xamlWin);
                                xamlWin.SizeToContent = SizeToContent.WidthAndHeight;
                                xamlWin.ShowDialog();
                                xamlWin.Focus();
                            }
                            else
                            {
                                _currentWindow = xamlWin;
                                AddWindowButton(xamlWin);
                                xamlWin.SizeToContent = SizeToContent.WidthAndHeight;
                                xamlWin.ShowDialog();
                                xamlWin.Focus();
                                // On this path the status becomes Confirm after the window closes,
                                // whichever button was used.
                                _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Confirm;
                            }
                        }
                        else
                        {
                            _currentWindow = xamlWin;
                            _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
                            xamlWin.SizeToContent = SizeToContent.WidthAndHeight;
                            xamlWin.ShowDialog();
                            xamlWin.Focus();
                            _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Confirm;
                        }
                    }
                }
                _currentWindow.Closing += new System.ComponentModel.CancelEventHandler(_currentWindow_Closing);
            }
            catch (System.Exception)
            {
            }
            return redialogres = _scriptEngineRuntimeWindoqStatus;
        }
        #endregion

        #region AddRemoveButton  
        /// <summary>
        /// Runs when the window closes by a button or by the title bar, and disposes its visualizer
        /// controls.
        /// </summary>
        static void _currentWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ClearCustomModelVisualer(_currentWindow);
        }
        #endregion

        #region DataBinding

        //Chart Visuallizer 控件销毁

        private static void ClearCustomModelVisualer(DependencyObject currentelement)
        {
            // Depth-first walk of the logical tree. A visualizer's own children are not visited.
            // Children that are not DependencyObjects, such as plain strings, reach the recursive
            // call as null and return at once.
            if (currentelement != null)
            {
                try
                {
                    foreach (Object child in LogicalTreeHelper.GetChildren(currentelement))
                    {
                        if (child is WelvarixCustomModelVisualer)
                        {
                            WelvarixCustomModelVisualer temp = child as WelvarixCustomModelVisualer;
                            temp.Dispose();
                            temp = null;
                        }
                        else
                        {
                            ClearCustomModelVisualer(child as DependencyObject);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // An exception ends the walk only at this level; the caller's loop goes on
                    // with its next child.
                    MessageBox.Show(e.ToString());
                }
            }
        }


        private static void DataBinding(DependencyObject currentelement, IList datacontext)
        {
            // datacontext must be a Parameters list; otherwise tempPars is null and the first
            // bindable control throws, which ends this level of the walk silently.
            Parameters tempPars = datacontext as Parameters;
            try
            {
                // Each logical child is cast to DependencyObject, so a child that is not one, such
                // as a string caption, throws and stops this level of the walk.
                foreach (DependencyObject obj in LogicalTreeHelper.GetChildren(currentelement))
                {
                    // A bindable control is filled and not descended into; any other element is
                    // searched recursively.
                    if (typeof(IUIParametersBindingData).IsInstanceOfType(obj))
                    {
                        IUIParametersBindingData tb = obj as IUIParametersBindingData;
                        Parameter temppara = tempPars.Find(para => para.ID == tb.UITagID);
                        if (temppara == null)
                            continue;

                        // A null value, or one whose text is empty, falls back to DefaultValue.
                        // Either one is formatted as text for the parameter's declared data type.
                        if (temppara.Value == null || string.IsNullOrEmpty(temppara.Value.ToString()))
                        {
                            tb.Value = DataConvert.ToString(temppara.DefaultValue, DataConvert.ToDataTypesFromStr(temppara.DataType));
                        }
                        else
                        {
                            tb.Value = DataConvert.ToString(temppara.Value, DataConvert.ToDataTypesFromStr(temppara.DataType));
                        }
                        tb.DataTypes = DataConvert.ToDataTypesFromStr(temppara.DataType);
                    }
                    else
                    {
                        DataBinding(obj, datacontext);
                    }
                }
            }
            catch
            { }
        }
        #endregion

        #region DataBindingWriteBack
        /// <summary>
        /// Mirror of DataBinding. It stores each bound control's Value into the Parameter with the
        /// same ID, changing the listed objects in place, so the caller's list sees the edits once
        /// ShowDialog returns.
        /// </summary>
        private static void DataWriteBack(DependencyObject currentelement, IList dataset)
        {
            if (currentelement == null) return;
            Parameters newPara = dataset as Parameters;
            try
            {
                foreach (Object child in LogicalTreeHelper.GetChildren(currentelement))
                {
                    DependencyObject obj = child as DependencyObject;
                    if (obj == null)
                    {
                        continue;
                    }
                    if (typeof(IUIParametersBindingData).IsInstanceOfType(obj))
                    {
                        IUIParametersBindingData tb = obj as IUIParametersBindingData;
                        // The tag is turned into text and parsed as a Guid. A tag that does not
                        // parse throws, and the rest of this level is skipped.
                        Parameter temppara = newPara.Find(para => para.ID == Guid.Parse(tb.UITagID.ToString()));
                        if (temppara == null)
                            continue;
                        temppara.Value = tb.Value;
                    }
                    else
                    {
                        DataWriteBack(obj, dataset);
                    }
                }
            }
            catch
            { }
        }
        #endregion

        #region AddButton
        /// <summary>
        /// Builds Confirm and Cancel buttons with texts from the language resources, in a
        /// right-aligned horizontal panel. For a Window the panel goes into row 1 of its Grid
        /// content. For a ScrollViewer whose content is a Grid it goes into row 1, column 1 of that
        /// grid. In any other case no buttons are added.
        /// </summary>
        static Window AddWindowButton(DependencyObject dependencyobject)
        {
            Window dialogres = new Window();
            Button confirmButton = new Button();
            confirmButton.Content = WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.FrameBase.ScriptEngine", "Confirm");
            confirmButton.HorizontalAlignment = HorizontalAlignment.Right;
            confirmButton.Margin = new Thickness(5, 0, 5, 0);
            confirmButton.Click += new RoutedEventHandler(btn_Confirm_Click);

            Button cancelButton = new Button();
            cancelButton.Content = WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.FrameBase.ScriptEngine", "Cancel");
            cancelButton.HorizontalAlignment = HorizontalAlignment.Right;
            cancelButton.Margin = new Thickness(5, 0, 5, 0);
            cancelButton.Click += new RoutedEventHandler(btn_Cancel_Click);

            StackPanel sp = new StackPanel();
            sp.Children.Add(confirmButton);
            sp.Children.Add(cancelButton);
            sp.VerticalAlignment = VerticalAlignment.Bottom;
            sp.HorizontalAlignment = HorizontalAlignment.Right;
            sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
            sp.Margin = new Thickness(0, 10, 10, 10);

            if (dependencyobject.GetType() == typeof(Window))
            {
                foreach (FrameworkElement child in LogicalTreeHelper.GetChildren(dependencyobject as Window))
                {
                    if (child.GetType() == typeof(Grid))
                    {
                        Grid tempGrid = child as Grid;
                        // One panel can have only one parent in WPF, so the panel is added to the
                        // first Grid found and never to a second one.
                        if (sp.Parent == null)
                        {
                            tempGrid.Children.Add(sp);
                        }

                        try
                        {
                            Grid.SetRow(sp, 1);
                        }
                        catch
                        { }
                    }
                }
            }
            else
            {
                if (dependencyobject.GetType() == typeof(ScrollViewer))
                {
                    if ((dependencyobject as ScrollViewer).Content.GetType() == typeof(Grid))
                    {
                        Grid grid = (dependencyobject as ScrollViewer).Content as Grid;
                        grid.Children.Add(sp);
                        Grid.SetColumn(sp, 1);
                        Grid.SetRow(sp, 1);
                    }
                }
            }
            return dialogres;
        }

        /// <summary>
        /// Writes the edits back before setting Confirm. Closing the window lets ShowDialog return
        /// in the method that opened it, which then reads the status.
        /// </summary>
        private static void btn_Confirm_Click(object sender, RoutedEventArgs e)
        {
            DataWriteBack(_currentWindow, _currentDataContext);
            _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Confirm;
            _currentWindow.Close();
        }

        /// <summary>
        /// Cancel leaves the parameters untouched; closing still runs the Closing handler.
        /// </summary>
        private static void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _scriptEngineRuntimeWindoqStatus = ScriptEngineRuntimeWindowStatus.Cancel;
                _currentWindow.Close();
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        #region CreateDynamicParaControllers

        /// <summary>
        /// Builds an editor form. Each non-Out parameter gets an array editor if its formatted type
        /// is one of the listed array kinds, and a labeled text box otherwise. Each control is
        /// tagged with the parameter ID so that DataBinding and DataWriteBack can find it. The form
        /// sits in a scroll viewer in row 0 of a two-row grid, and row 1 is left for the buttons.
        /// </summary>
        public static DependencyObject createXamlContent(IList datacontext)
        {
            Grid temp = new Grid();
            Thickness thickness = new Thickness(5);
            Thickness margin = new Thickness();
            margin.Top = 8;
            margin.Left = 5;
            margin.Bottom = 0;
            margin.Right = 0;
            ScrollViewer sl = new ScrollViewer();

            StackPanel stackP = new StackPanel();
            stackP.Margin = thickness;
            Grid g = new Grid();
            g.FlowDirection = FlowDirection.LeftToRight;
            g.HorizontalAlignment = HorizontalAlignment.Center;
            g.VerticalAlignment = VerticalAlignment.Top;
            ColumnDefinition cd1 = new ColumnDefinition();
            ColumnDefinition cd2 = new ColumnDefinition();
            RowDefinition rd6 = new RowDefinition();
            RowDefinition rd7 = new RowDefinition();
            RowDefinition rd8 = new RowDefinition();
            g.ColumnDefinitions.Add(cd1);
            g.ColumnDefinitions.Add(cd2);
            g.RowDefinitions.Add(rd6);
            g.RowDefinitions.Add(rd7);
            g.RowDefinitions.Add(rd8);
            StackPanel stack1 = new StackPanel();
            stack1.Margin = new Thickness(5);
            StackPanel stack2 = new StackPanel();
            stack2.Margin = new Thickness(5);
            Parameters tempPars = datacontext as Parameters;
            if (tempPars != null)
            {
                for (int i = 0; i < tempPars.Count; i++)
                {
                    Parameter tempPar = tempPars[i];
                    if (tempPar != null && tempPar.Direction != ParameterDirection.Out)
                    {
                        string dataType = DataConvert.FormatDataTypesFromStr(tempPar.DataType);
                        // The formatted type name must match one of these strings exactly, case
                        // included; any other name gets a text box.
                        if (dataType == "Double2Darray" || dataType == "Int2Darray" || dataType == "DoubleArray" || dataType == "IntArray" || dataType == "StringArray" || dataType == "String2Darray" || dataType == "Double3Darray" || dataType == "String3Darray" || dataType == "Int3Darray")
                        {
                            ArrayEditorControl arr = new ArrayEditorControl();
                            arr.UITagID = tempPar.ID;
                            arr.Margin = margin;
                            arr.MinHeight = 60;
                            // i counts every list position, skipped Out parameters included, so
                            // columns follow positions rather than shown controls: [In, Out, In]
                            // puts both In controls in the left column.
                            if (i % 2 == 0)
                            {
                                stack1.Children.Add(arr);
                            }
                            else
                            {
                                stack2.Children.Add(arr);
                            }
                        }
                        else
                        {
                            WelvarixCustomTextboxLabel stb = new WelvarixCustomTextboxLabel();
                            stb.UITagID = tempPar.ID;
                            stb.WelvarixCustomTextBlockText = tempPar.Name;
                            stb.Margin = margin;
                            stb.Height = 25;
                            if (i % 2 == 0)
                            {
                                stack1.Children.Add(stb);
                            }
                            else
                            {
                                stack2.Children.Add(stb);
                            }
                        }
                    }
                }
            }

            g.Children.Add(stack1);
            g.Children.Add(stack2);

            Grid.SetColumn(stack1, 0);
            Grid.SetColumn(stack2, 1);
            Grid.SetRow(stack1, 0);
            Grid.SetRow(stack2, 0);
            // Both columns span the inner grid's first two rows, so they start level at the top.
            Grid.SetRowSpan(stack1, 2);
            Grid.SetRowSpan(stack2, 2);

            stackP.CanVerticallyScroll = true;
            stackP.ScrollOwner = sl;
            sl.Content = g;
            sl.CanContentScroll = true;
            sl.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            sl.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            RowDefinition rd = new RowDefinition();
            RowDefinition rd1 = new RowDefinition();
            temp.RowDefinitions.Add(rd);
            temp.RowDefinitions.Add(rd1);
            temp.Children.Add(sl);
            // The scroll viewer fills row 0 of the returned grid. AddWindowButton places the
            // buttons in row 1 when this grid is a window's content.
            Grid.SetRow(sl, 0);
            return temp;
        }
        #endregion

        #endregion
    }
}
