/*
 * Edits a typed value as text in a templated control and checks it against a chosen data type,
 * with a companion combo box for picking that type. Typing into the template's text box copies the
 * text into Text, validates it and, when a Parameter is attached and the value is valid, writes
 * Text and the type name into it. For array types the edit button opens a HostWindow dialog. The
 * dialog holds a MatrixEditor or ArrayEditor built from Text, and after OK the editor's result is
 * written back to Text. Validation drives the error icon and ErrorMessage, and it reports false
 * until the control has loaded. DataTypesComboBox maps its fixed text items to DataTypes in both
 * directions through DataConvert.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welvarix.FrameBase.Localization;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls {
	public class DataEditors : Control
    {
        #region 自定义事件

        /// <summary>
        /// Reuses the TextBox's routed event identity instead of registering a new one, so a
        /// TextChanged bubbling up from the inner text box of the template reaches handlers
        /// attached through the event below.
        /// </summary>
        public static readonly RoutedEvent TextChangedEvent = TextBoxBase.TextChangedEvent.AddOwner(typeof(DataEditors));
        /// <summary>
        /// 文本框的值发生改变时发生
        /// </summary>
        public event TextChangedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        /// <summary>
        /// 正在编辑按钮事件
        /// </summary>
        public static readonly RoutedEvent BeforeEditingEvent = EventManager.RegisterRoutedEvent("BeforeEditing",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataEditors));
        /// <summary>
        /// 正在编辑按钮事件
        /// </summary>
        public event RoutedEventHandler BeforeEditing
        {
            add { AddHandler(BeforeEditingEvent, value); }
            remove { RemoveHandler(BeforeEditingEvent, value); }
        }
        /// <summary>
        /// 引发正在编辑按钮事件
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnBeforeEditing(RoutedEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// 结束编辑按钮事件
        /// </summary>
        public static readonly RoutedEvent EndEditingEvent = EventManager.RegisterRoutedEvent("EndEditing",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataEditors));
        /// <summary>
        /// 结束编辑按钮事件
        /// </summary>
        public event RoutedEventHandler EndEditing
        {
            add { AddHandler(EndEditingEvent, value); }
            remove { RemoveHandler(EndEditingEvent, value); }
        }
        /// <summary>
        /// 引发结束编辑按钮事件
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnEndEditing(RoutedEventArgs e)
        {
            RaiseEvent(e);
        }

        #endregion

        #region 自定义属性

        #region 文本换行

        /// <summary>
        /// TextWrapping Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty
            = TextBox.TextWrappingProperty.AddOwner(typeof(DataEditors));

        /// <summary>
        /// Gets or sets the TextWrapping property.  This dependency property
        /// indicates whether a TextBox allows wrapping on new lines.
        /// </summary>
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        #endregion

        #region 错误信息

        /// <summary>
        /// ErrorMessage Dependency Property
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty
            = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(DataEditors),
                new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the ErrorMessage property.
        /// </summary>
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        #endregion

        #region 文本内容

        /// <summary>
        /// Text Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextProperty
            = DependencyProperty.Register("Text", typeof(string), typeof(DataEditors),
                new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the Text property.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #endregion

        #region 按钮内容

        /// <summary>
        /// ButtonContent Dependency Property
        /// </summary>
        public static readonly DependencyProperty ButtonContentProperty
            = DependencyProperty.Register("ButtonContent", typeof(object), typeof(DataEditors),
                new UIPropertyMetadata("Edit..."));

        /// <summary>
        /// Gets or sets the ButtonContent property.
        /// </summary>
        public object ButtonContent
        {
            get { return GetValue(ButtonContentProperty); }
            set { SetValue(ButtonContentProperty, value); }
        }

        #endregion

        #region 数据类型

        /// <summary>
        /// DataType Dependency Property
        /// </summary>
        public static readonly DependencyProperty DataTypeProperty
            = DependencyProperty.Register("DataType", typeof(DataTypes), typeof(DataEditors),
                new UIPropertyMetadata(DataTypes.Double, DataTypePropertyChangedCallback));

        /// <summary>
        /// Gets or sets the DataType property.
        /// </summary>
        public DataTypes DataType
        {
            get { return (DataTypes)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        /// <summary>
        /// Runs on each change of DataType: it checks Text against the new type, pushes to
        /// Parameter when valid, and toggles the edit button. The button test is by name, so
        /// Double2Darray or IntArray enables it while Double disables it. The null check covers
        /// changes made before the template has been applied.
        /// </summary>
        private static void DataTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataEditors = d as DataEditors;
            dataEditors.ValidateValue();
            dataEditors.UpdateParameter();
            if (dataEditors.editButton != null)
                dataEditors.editButton.IsEnabled = e.NewValue.ToString().ToLower().Contains("array");
        }

        #endregion

        #region 所包含的参数

        /// <summary>
        /// Optional target that UpdateParameter writes to; while it is null, edits stay only in
        /// Text.
        /// </summary>
        private Parameter parameter;
        public Parameter Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Points the default style key at this type so the theme style for this control, and with
        /// it the template holding the PART_ elements, is picked up.
        /// </summary>
        static DataEditors()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataEditors), new FrameworkPropertyMetadata(typeof(DataEditors)));
        }

        /// <summary>
        /// 验证图标
        /// </summary>
        private Image validateImage;

        /// <summary>
        /// Set from the template in OnApplyTemplate; enabled only when the name of DataType
        /// contains "array".
        /// </summary>
        private Button editButton;

        private TextBox valueTextBox;

        /// <summary>
        /// The template must supply PART_EditButton and PART_ValueText; either one missing causes a
        /// null dereference here. The button is on for the array types.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The image is shown while the current Text fails validation and collapsed when it
            // passes.
            validateImage = Template.FindName("PART_ValidateImage", this) as Image;
            editButton = Template.FindName("PART_EditButton", this) as Button;
            editButton.IsEnabled = DataType.ToString().ToLower().Contains("array");
            valueTextBox = Template.FindName("PART_ValueText", this) as TextBox;
            editButton.Click += editButton_Click;
            valueTextBox.TextChanged += valueTextBox_TextChanged;
            // Validation waits for Loaded because ValidateValue returns false without touching the
            // icon until IsLoaded is true.
            this.Loaded += DataEditors_Loaded;
        }

        private void DataEditors_Loaded(object sender, RoutedEventArgs e)
        {
            ValidateValue();
        }

        /// <summary>
        /// This handler copies only from the text box to Text. ValidateValue runs directly and
        /// again inside UpdateParameter, so the icon and ErrorMessage reflect the latest text.
        /// </summary>
        private void valueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Text = valueTextBox.Text;
            ValidateValue();
            UpdateParameter();
        }

        /// <summary>
        /// 编辑按钮
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void editButton_Click(object sender, RoutedEventArgs e)
        {
            // BeforeEditing fires on every click, before the dialog is built, so it also fires
            // when InitHostWindow declines to open one.
            OnBeforeEditing(new RoutedEventArgs(BeforeEditingEvent, this));
            // ShowDialog blocks until the window closes, and only a true DialogResult, set by its
            // OK button, counts as accepted. Any other close leaves Text unchanged.
            if (InitHostWindow() && hostWindow.ShowDialog() == true)
            {
                // EndEditing is raised before UpdateValue, so its handlers still see the Text from
                // before the edit.
                OnEndEditing(new RoutedEventArgs(EndEditingEvent, this));
                UpdateValue();
                UpdateParameter();
            }
        }

        /// <summary>
        /// 弹出窗口，用于值编辑
        /// </summary>
        private HostWindow hostWindow;
        /// <summary>
        /// Builds a fresh HostWindow and puts into it an editor for the current DataType, seeded
        /// from Text. Returns false, and no dialog is shown, when non-empty Text can't be parsed
        /// for a numeric type or when DataType has no editor here. Empty text that fails to parse
        /// is not an error: the editor starts from the default.
        /// </summary>
        private bool InitHostWindow()
        {
            hostWindow = new HostWindow();
            if (DataType.Equals(DataTypes.DoubleArray))
            {
                // Lowercases the text and strips the wrapper. For example, "Array(1,2,3)" becomes
                // "1,2,3", which is then parsed as a two-dimensional array.
                var textValue = Text.ToLower().Replace("array(", "").Replace(")", "");
                // Fallback kept when parsing empty text fails: a single zero cell.
                var matrix = new double[1, 1];
                try
                {
                    matrix = (double[,])DataConvert.ToObject(textValue, DataTypes.Double2Darray);
                }
                catch
                {
                    // Only non-empty text that fails to parse stops the edit, and ErrorMessage
                    // then carries a localized message.
                    if (!string.IsNullOrEmpty(textValue))
                    {
                        ErrorMessage = LocalizationHelper.GetString(typeof(Language.Package), "DataEditors_Messages_ConvertDoubleArrayError");
                        return false;
                    }
                }

                var matrixEditor = new MatrixEditor();
                matrixEditor.MatrixArray = matrix;
                // Row adding is turned off for both one-dimensional types.
                matrixEditor.IsAllowAddRow = false;
                hostWindow.HostContent = matrixEditor;
            }
            else if (DataType.Equals(DataTypes.StringArray))
            {
                // Unlike the double case, this replace is case-sensitive, so only a lowercase
                // "array(" wrapper is removed; quotes are then stripped before the text reaches
                // the editor.
                var textValue = Text.Replace("array(", "").Replace(")", "");
                var matrixEditor = new MatrixEditor();
                matrixEditor.Value = textValue.Replace("\"", "");
                matrixEditor.IsAllowAddRow = false;
                hostWindow.HostContent = matrixEditor;
            }
            else if (DataType.Equals(DataTypes.Double2Darray))
            {
                var matrix = new double[1, 1];
                var textValue = Text.ToLower();
                // Flattens nested syntax into rows separated by '|'. Traced:
                // "array(array(1,2),array(3,4))" loses its leading "array(" through Substring(6)
                // and its last ')', giving "array(1,2),array(3,4)". Splitting on ')' without
                // empties yields "array(1,2" and ",array(3,4". Removing the prefixes gives "1,2"
                // and "3,4", joined as "1,2|3,4". Text without the nested prefix passes through
                // unchanged.
                if (textValue.Contains("array(array("))
                {
                    textValue = textValue.Substring(6);
                    textValue = textValue.Substring(0, textValue.Length - 1);
                    var stringArray = textValue.Split(")".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    var stringValue = new System.Text.StringBuilder();
                    for (var i = 0; i < stringArray.Count(); i++)
                    {
                        var value = stringArray[i];
                        stringValue.Append(value.Replace(",array(", "").Replace("array(", ""));
                        if (i != stringArray.Count() - 1)
                        {
                            stringValue.Append("|");
                        }
                    }
                    textValue = stringValue.ToString();
                }
                // Parses the flattened text. On failure, empty text keeps the 1x1 fallback, while
                // anything else reports the localized 2D error.
                try
                {
                    matrix = (double[,])DataConvert.ToObject(textValue, DataTypes.Double2Darray);
                }
                catch
                {
                    if (!string.IsNullOrEmpty(textValue))
                    {
                        ErrorMessage = LocalizationHelper.GetString(typeof(Language.Package), "DataEditors_Messages_ConvertDouble2DArrayError");
                        return false;
                    }
                }

                var matrixEditor = new MatrixEditor();
                matrixEditor.MatrixArray = matrix;
                hostWindow.HostContent = matrixEditor;
            }
            else if (DataType.Equals(DataTypes.String2Darray))
            {
                // Same flattening as the double case but without lowercasing, so the nested prefix
                // must already be lowercase to be recognized. Other text goes to the editor as is,
                // with quotes stripped.
                var textValue = Text;
                if (textValue.Contains("array(array("))
                {
                    textValue = textValue.Substring(6);
                    textValue = textValue.Substring(0, textValue.Length - 1);
                    var stringArray = textValue.Split(")".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    var stringValue = new System.Text.StringBuilder();
                    for (var i = 0; i < stringArray.Count(); i++)
                    {
                        var value = stringArray[i];
                        stringValue.Append(value.Replace(",array(", "").Replace("array(", ""));
                        if (i != stringArray.Count() - 1)
                        {
                            stringValue.Append("|");
                        }
                    }
                    textValue = stringValue.ToString();
                }
                var matrixEditor = new MatrixEditor();
                matrixEditor.Value = textValue.Replace("\"", "");
                hostWindow.HostContent = matrixEditor;
            }
            else if (DataType.Equals(DataTypes.Double3Darray))
            {
                // The parse here only decides whether to open the dialog; the ArrayEditor receives
                // the raw Text, not the parsed array.
                double[,,] matrix = null;
                try
                {
                    matrix = (double[,,])DataConvert.ToObject(Text, DataTypes.Double3Darray);
                }
                catch
                {
                    if (!string.IsNullOrEmpty(Text))
                    {
                        ErrorMessage = LocalizationHelper.GetString(typeof(Language.Package), "DataEditors_Messages_ConvertDouble3DArrayError");
                        return false;
                    }
                }

                var arrayEditor = new ArrayEditor();
                arrayEditor.Dimension = ArrayDimension.threeDimensional;
                arrayEditor.Value = Text;
                hostWindow.HostContent = arrayEditor;
            }
            else
            {
                // Types with no editor here, such as Double, Int, String, IntArray, Int2Darray,
                // Int3Darray or String3Darray, open no dialog.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 更新值
        /// </summary>
        private void UpdateValue()
        {
            // Each cast relies on HostContent holding the editor that InitHostWindow chose for the
            // same DataType.
            if (DataType.Equals(DataTypes.DoubleArray))
            {
                var matrixEditor = hostWindow.HostContent as MatrixEditor;
                // The matrix editor returns a 2D array, so it is flattened row by row before being
                // formatted as a one-dimensional array.
                Text = DataConvert.ToString(Double2DarrayToDoubleArray(matrixEditor.MatrixArray), DataTypes.DoubleArray);
            }
            else if (DataType.Equals(DataTypes.StringArray))
            {
                var matrixEditor = hostWindow.HostContent as MatrixEditor;
                Text = matrixEditor.Value.ToString();
            }
            else if (DataType.Equals(DataTypes.Double2Darray))
            {
                var matrixEditor = hostWindow.HostContent as MatrixEditor;
                Text = (DataConvert.ToString(matrixEditor.MatrixArray, DataTypes.Double2Darray));
            }
            else if (DataType.Equals(DataTypes.String2Darray))
            {
                var matrixEditor = hostWindow.HostContent as MatrixEditor;
                Text = matrixEditor.Value.ToString();
            }
            else if (DataType.Equals(DataTypes.Double3Darray))
            {
                var arrayEditor = hostWindow.HostContent as ArrayEditor;
                Text = arrayEditor.Value.ToString();
            }
            // Refreshes the icon and ErrorMessage for the new Text; editButton_Click then calls
            // UpdateParameter.
            ValidateValue();
        }

        /// <summary>
        /// 更新参数相应的值
        /// </summary>
        private void UpdateParameter()
        {
            // Writes only valid text into Parameter. ValidateValue also refreshes the icon and
            // message as a side effect, and it returns false before load, so nothing is written
            // until then.
            if (Parameter != null && ValidateValue())
            {
                Parameter.DefaultValue = Text;
                Parameter.DataType = DataConvert.ToString(DataType);
            }
        }

        /// <summary>
        /// 验证值正确性
        /// </summary>
        /// <returns>验证结果</returns>
        public bool ValidateValue()
        {
            // Before load nothing is checked and the result is false, which also keeps
            // UpdateParameter from writing.
            if (!this.IsLoaded)
                return false;
            // Double and Int are parsed with Convert under the current culture, so "1.5" fails for
            // Int. A failure shows the icon and puts the exception's message into ErrorMessage.
            if (DataType.Equals(DataTypes.Double))
            {
                try
                {
                    Convert.ToDouble(Text);
                    validateImage.Visibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    validateImage.Visibility = Visibility.Visible;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
            else if (DataType.Equals(DataTypes.Int))
            {
                try
                {
                    Convert.ToInt32(Text);
                    validateImage.Visibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    validateImage.Visibility = Visibility.Visible;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
            else if (DataType.Equals(DataTypes.DoubleArray)
                || DataType.Equals(DataTypes.Double2Darray)
                || DataType.Equals(DataTypes.Double3Darray)
                || DataType.Equals(DataTypes.IntArray)
                || DataType.Equals(DataTypes.StringArray)
                || DataType.Equals(DataTypes.String2Darray)
                || DataType.Equals(DataTypes.String3Darray)
                || DataType.Equals(DataTypes.Int2Darray)
                || DataType.Equals(DataTypes.Int3Darray)
                )
            {
                // Array types are validated by a full DataConvert parse of Text for the current
                // type; the parsed value is discarded.
                try
                {
                    DataConvert.ToObject(Text, DataType);
                }
                catch (Exception ex)
                {
                    validateImage.Visibility = Visibility.Visible;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
            // Reached on success and for any type not listed above, such as String, which
            // therefore passes once loaded.
            ErrorMessage = string.Empty;
            validateImage.Visibility = Visibility.Collapsed;
           
            return true;
        }

        /// <summary>
        /// 二维数组转为一唯数组
        /// </summary>
        private double[] Double2DarrayToDoubleArray(double[,] value)
        {
            // Copies in row-major order. A 2x3 input becomes a length-6 array ordered
            // [0,0],[0,1],[0,2],[1,0],[1,1],[1,2].
            var height = value.GetLength(0);
            var width = value.GetLength(1);
            var result = new double[height * width];
            var count = 0;
            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    result[count++] = value[i, j];
                }
            }
            return result;
        }

       
    }

    /// <summary>
    /// Combo box that lists a fixed set of type names and mirrors the selection into the
    /// SelectedType dependency property and back.
    /// </summary>
    public class DataTypesComboBox : ComboBox
    {
        #region 自定义属性

        #region 所包含数据类型

        /// <summary>
        /// SelectedType Dependency Property
        /// </summary>
        public static readonly DependencyProperty SelectedTypeProperty
            = DependencyProperty.Register("SelectedType", typeof(DataTypes), typeof(DataTypesComboBox),
                new UIPropertyMetadata(DataTypes.String, SelectedTypePropertyChangedCallback));

        /// <summary>
        /// Gets or sets the SelectedType property.
        /// </summary>
        public DataTypes SelectedType
        {
            get { return (DataTypes)GetValue(SelectedTypeProperty); }
            set { SetValue(SelectedTypeProperty, value); }
        }

        /// <summary>
        /// SelectedType 的回调函数
        /// </summary>
        private static void SelectedTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataTypesComboBox = d as DataTypesComboBox;

            // Selects the item whose text equals the DataConvert name of the type. The resulting
            // SelectionChanged writes the same value back to SelectedType, which raises no further
            // callback because the value is unchanged.
            dataTypesComboBox.SetSelectedType((DataTypes)e.NewValue);
        }

        #endregion

        #endregion

        #region 私有字段

        /// <summary>
        /// 数据类型数据
        /// </summary>
        private const string stringType = "String";
        /// <summary>
        /// Display names double as lookup keys: GetSelectedType lowercases them for
        /// DataConvert.ToDataTypes, and SetSelectedType matches the DataConvert.ToString output
        /// against them.
        /// </summary>
        private const string stringArrayType = "String[]";
        private const string string2DarrayType = "String[,]";
        private const string intType = "Int";
        private const string doubleType = "Double";
        private const string doubleArrayType = "Double[]";
        private const string double2DarrayType = "Double[,]";
        private const string double3DarrayType = "Double[,,]";

        /// <summary>
        /// 当前选择的类型
        /// </summary>
        private string selectedType;

        #endregion

        public DataTypesComboBox()
        {
            this.Items.Add(stringType);
            this.Items.Add(stringArrayType);
            this.Items.Add(string2DarrayType);
            this.Items.Add(intType);
            this.Items.Add(doubleType);
            this.Items.Add(doubleArrayType);
            this.Items.Add(double2DarrayType);
            this.Items.Add(double3DarrayType);
            // Selects "String" before the handler is attached, so construction doesn't write
            // SelectedType, which keeps its default, also String.
            this.SelectedIndex = 0;
            this.VerticalContentAlignment = VerticalAlignment.Center;
            this.SelectionChanged += DataTypesComboBox_SelectionChanged;
        }

        private void DataTypesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedType = GetSelectedType();
        }

        /// <summary>
        /// 取得当前的数据类型
        /// </summary>
        public DataTypes GetSelectedType()
        {
            // With no selection the type falls back to String.
            if (this.SelectedItem == null) return DataTypes.String;
            return DataConvert.ToDataTypes(this.SelectedItem.ToString().ToLower());
        }

        /// <summary>
        /// 当前的数据类型
        /// </summary>
        public void SetSelectedType(DataTypes dataType)
        {
            this.SelectedItem = DataConvert.ToString(dataType);
        }
    }
}
