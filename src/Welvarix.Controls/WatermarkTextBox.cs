using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System;
using System.Windows.Input;

namespace Welvarix.Controls
{
    /// <summary>
    /// The template must supply both named parts as TextBox; OnApplyTemplate dereferences them
    /// without a null check.
    /// </summary>
    [TemplatePart(Name = "PART_WatermarkTextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_RealTextBox", Type = typeof(TextBox))]
    public class WatermarkTextBox : Control
    {
        /// <summary>
        /// 水印文字
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(String), typeof(WatermarkTextBox),
            new FrameworkPropertyMetadata("Watermark"));
        public String Watermark
        {
            get { return (String)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// 水印文字颜色
        /// </summary>
        public static readonly DependencyProperty WatermarkBrushProperty =
            DependencyProperty.Register("WatermarkBrush", typeof(Brush), typeof(WatermarkTextBox),
            new FrameworkPropertyMetadata(Brushes.Gray));
        public Brush WatermarkBrush
        {
            get { return (Brush)GetValue(WatermarkBrushProperty); }
            set { SetValue(WatermarkBrushProperty, value); }
        }

        /// <summary>
        /// 输入文字颜色
        /// </summary>
        public static readonly DependencyProperty TextBrushProperty =
            DependencyProperty.Register("TextBrush", typeof(Brush), typeof(WatermarkTextBox),
            new FrameworkPropertyMetadata(Brushes.Black));
        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }

        private TextBox realTextBox = null;
        private TextBox watermarkTextBox = null;

        /// <summary>
        /// 实际输入文字内容
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(WatermarkTextBox),
            new FrameworkPropertyMetadata(String.Empty));
        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty =
            DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(WatermarkTextBox),
            new FrameworkPropertyMetadata(Brushes.Gray));
        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        /// <summary>
        /// 可重复使用TextChanged
        /// </summary>
        public static RoutedEvent TextChangedEvent =
            TextBoxBase.TextChangedEvent.AddOwner(typeof(WatermarkTextBox));

        /// <summary>
        /// Handlers attach under TextBoxBase.TextChangedEvent, so they hear the inner box's
        /// bubbling TextChanged directly.
        /// </summary>
        public event TextChangedEventHandler TextChanged
        {
            add { AddHandler(TextBoxBase.TextChangedEvent, value); }
            remove { RemoveHandler(TextBoxBase.TextChangedEvent, value); }
        }

        /// <summary>
        /// Bubbles from this control, so ancestors can handle a lost-focus notification raised by
        /// the inner box.
        /// </summary>
        public static RoutedEvent LostKeyboardFocusEvent =
            EventManager.RegisterRoutedEvent("LostKeyboardFocus", RoutingStrategy.Bubble,
            typeof(WatermarkTextBoxEventHandle),
            typeof(WatermarkTextBox));
        public event WatermarkTextBoxEventHandle LostKeyboardFocus
        {
            add { AddHandler(LostKeyboardFocusEvent, value); }
            remove { RemoveHandler(LostKeyboardFocusEvent, value); }
        }

        static WatermarkTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBox), new FrameworkPropertyMetadata(typeof(WatermarkTextBox)));
        }

        /// <summary>
        /// 判断是否有输入信息
        /// </summary>
        public bool HasAvailableInput
        {
            get
            {
                // Whitespace-only text counts as no input, and before the template is applied this
                // is always false.
                return null == realTextBox || string.IsNullOrWhiteSpace(realTextBox.Text) ? false : true;
            }
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                // Before the template exists, the menu is held here and handed to the inner box
                // once it is found.
                return null != realTextBox ? realTextBox.ContextMenu : pendingContextMenu;
            }
            set
            {
                if (null != realTextBox)
                    realTextBox.ContextMenu = value;
                else
                {
                    pendingContextMenu = value;
                    setContextMenu = true;
                }
            }
        }

        private bool setFocus = false;
        private bool setContextMenu = false;
        private ContextMenu pendingContextMenu = null;

        /// <summary>
        /// 应用模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Parts are looked up on every template application, so handlers are wired to
            // whichever boxes the current template holds.
            realTextBox = Template.FindName("PART_RealTextBox", this) as TextBox;
            watermarkTextBox = Template.FindName("PART_WatermarkTextBox", this) as TextBox;

            //为实际输入文本框添加事件
            realTextBox.PreviewGotKeyboardFocus += realTextBox_PreviewGotKeyboardFocus;
            realTextBox.PreviewLostKeyboardFocus += realTextBox_PreviewLostKeyboardFocus;
            realTextBox.TextChanged += new TextChangedEventHandler(realTextBox_TextChanged);

            //为水印文本禁用鼠标事件
            watermarkTextBox.IsHitTestVisible = false;
            // Text set before the template applied is not copied into the inner box, so this
            // checks only the inner box's own content.
            if (HasAvailableInput)
                watermarkTextBox.Visibility = Visibility.Collapsed;
            else
                watermarkTextBox.Visibility = Visibility.Visible;

            // Replays a Focus request made before the inner box existed, then clears it so it runs
            // once.
            if (setFocus)
            {
                realTextBox.Focus();
                setFocus = false;
            }

            // Applies a deferred menu once and drops the pending reference.
            if (setContextMenu)
            {
                realTextBox.ContextMenu = pendingContextMenu;
                pendingContextMenu = null;
                setContextMenu = false;
            }
        }

        /// <summary>
        /// 设置输入焦点
        /// </summary>
        public new void Focus()
        {
            if (null != realTextBox)
                realTextBox.Focus();
            else
                setFocus = true;
        }

        void realTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // One-way copy: setting Text from outside does not update the inner box.
            Text = realTextBox.Text;
        }

        void realTextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Runs in the preview phase, before focus actually leaves, so the hint reappears for
            // empty or whitespace-only input.
            if (!HasAvailableInput)
            {
                ResetWatermark();
            }

            WatermarkTextBoxEventArgs eventRelatedArg = new WatermarkTextBoxEventArgs(LostKeyboardFocusEvent, this);
            RaiseEvent(eventRelatedArg);
        }

        void realTextBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Hides the hint as focus arrives, even if the box already has text.
            ClearWatermark();
        }

        /// <summary>
        /// 恢复水印显示
        /// </summary>
        public void ResetWatermark()
        {
            if (null != watermarkTextBox)
            {
                watermarkTextBox.Visibility = Visibility.Visible;
                // Clears only the exposed Text; the inner box keeps any whitespace it held.
                Text = string.Empty;
            }
        }

        /// <summary>
        /// 清除水印显示
        /// </summary>
        public void ClearWatermark()
        {
            // Throws if called before the template has supplied the hint box.
            watermarkTextBox.Visibility = Visibility.Collapsed;
        }
    }

    public delegate void WatermarkTextBoxEventHandle(object sender, WatermarkTextBoxEventArgs e);
}
