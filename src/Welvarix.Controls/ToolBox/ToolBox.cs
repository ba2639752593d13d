/*
 * Provides a toolbox: ToolBox lists ToolBoxGroup headers of ToolBoxItem entries and, through its
 * template, an optional SearchTextBox. The search box raises KeywordChanged with its text on every
 * change, and ToolBox re-raises it with itself as sender. A left double click anywhere inside an
 * item is traced up to that ToolBoxItem and reported through ItemDoubleClick. The controls
 * themselves do no filtering on the keyword.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welvarix.Controls.SearchBox;

namespace Welvarix.Controls
{
    /// <summary>
    /// Items control of toolbox groups, with an optional search box above them.
    /// </summary>
    [TemplatePart(Name = "PART_SearchBox", Type = typeof(SearchTextBox))]
    public class ToolBox : ItemsControl
    {
        public static readonly DependencyProperty IsEnableSearchBoxProperty =
            DependencyProperty.Register("IsEnableSearchBox", typeof(bool), typeof(ToolBox), new FrameworkPropertyMetadata(false));
        public bool IsEnableSearchBox
        {
            get { return (bool)GetValue(IsEnableSearchBoxProperty); }
            set { SetValue(IsEnableSearchBoxProperty, value); }
        }

        public static readonly DependencyProperty SearchBoxWatermarkProperty =
            DependencyProperty.Register("SearchBoxWatermark", typeof(string), typeof(ToolBox), new FrameworkPropertyMetadata(string.Empty));
        public string SearchBoxWatermark
        {
            get { return (string)GetValue(SearchBoxWatermarkProperty); }
            set { SetValue(SearchBoxWatermarkProperty, value); }
        }

        public event SearchBoxEventHandler KeywordChanged;

        public event ToolBoxEventHandler ItemDoubleClick;

        static ToolBox()
        {
            // Points the default style at this type, so the theme style keyed by ToolBox is used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolBox), new FrameworkPropertyMetadata(typeof(ToolBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template without PART_SearchBox is allowed; KeywordChanged is then never raised.
            SearchTextBox searchBox = GetTemplateChild("PART_SearchBox") as SearchTextBox;
            if (searchBox != null)
            {
                searchBox.KeywordChanged += (s, e) =>
                {
                    // Re-raised with the ToolBox as sender and the search box's own event args, so
                    // the keyword passes through unchanged.
                    if (KeywordChanged != null) KeywordChanged(this, e);
                };
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Only the second click of a pair counts: ClickCount must be 2, not 1 or 3. Nothing is
            // walked when no handler is attached.
            if (e.ClickCount != 2 || ItemDoubleClick == null) return;
            DependencyObject d = e.OriginalSource as DependencyObject;
            while (d != null && !(d is ToolBoxItem))
            {
                // Content elements such as a Run in text are not Visuals, so their parent comes
                // from the logical tree. The walk stops at the first ToolBoxItem or at the root.
                d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            // A double click outside any item ends at null and raises nothing. The event's Source
            // is the item itself, not the clicked element.
            if (d != null) ItemDoubleClick(this, new ToolBoxEventArgs(d));
        }
    }

    /// <summary>
    /// Expandable group of toolbox items. The header is an empty string until it is set.
    /// </summary>
    public class ToolBoxGroup : HeaderedItemsControl
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ToolBoxGroup), new FrameworkPropertyMetadata(false));
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        static ToolBoxGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolBoxGroup), new FrameworkPropertyMetadata(typeof(ToolBoxGroup)));
            // Header defaults to an empty string instead of null, for this type only.
            HeaderProperty.OverrideMetadata(typeof(ToolBoxGroup), new FrameworkPropertyMetadata(string.Empty));
        }
    }

    /// <summary>
    /// One toolbox entry: an icon and a caption, carrying the data it stands for.
    /// </summary>
    public class ToolBoxItem : ContentControl
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(ToolBoxItem), new FrameworkPropertyMetadata(null));
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// A plain CLR property, so it cannot be a binding target or be set by a style.
        /// </summary>
        public object Data { get; set; }

        static ToolBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolBoxItem), new FrameworkPropertyMetadata(typeof(ToolBoxItem)));
        }
    }

    public class ToolBoxEventArgs : System.EventArgs
    {
        public ToolBoxEventArgs(object source)
        {
            Source = source;
        }

        public object Source { get; private set; }
    }

    public delegate void ToolBoxEventHandler(object sender, ToolBoxEventArgs e);

    public class SearchBoxEventArgs : System.EventArgs
    {
        public SearchBoxEventArgs(string keyword)
        {
            Keyword = keyword;
        }

        public string Keyword { get; private set; }
    }

    public delegate void SearchBoxEventHandler(object sender, SearchBoxEventArgs e);
}

namespace Welvarix.Controls.SearchBox
{
    /// <summary>
    /// Text box that reports each change of its text as the search keyword.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Raised for every text change, whether typed or set in code, with the full current text.
        /// </summary>
        public event SearchBoxEventHandler KeywordChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (KeywordChanged != null) KeywordChanged(this, new SearchBoxEventArgs(Text));
        }
    }
}
