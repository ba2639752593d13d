/*
 * Shows a list of Information items in a templated DataGrid, filtered by level through three
 * toggle buttons. Items put into Informations are sorted by the collection-changed handler into
 * separate error, warning and message lists, with a default icon given when none is set. The
 * filter then rebuilds FiltratedInformations, the grid's item source, from those lists according
 * to which buttons are checked. OnApplyTemplate must find all four template parts before Loaded
 * fires, since the Loaded handler and the filter use them without null checks.
 */
using Welvarix.Controls.Properties;
using System;
using System.Collections.Generic;

using System.Collections.Specialized;
using System.IO;

using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Welvarix.Controls
{
    public class InformationGrid : Control
    {
        /// <summary>
        /// Handlers go through the routed-event system rather than a delegate field; because the
        /// event bubbles, ancestors can also handle it by attaching to MessageDoubleClickEvent.
        /// </summary>
        public event MessageDoubleClickEventHandler MessageDoubleClick
        {
            add { AddHandler(InformationGrid.MessageDoubleClickEvent, value); }
            remove { RemoveHandler(InformationGrid.MessageDoubleClickEvent, value); }
        }

        public static readonly RoutedEvent MessageDoubleClickEvent =
            EventManager.RegisterRoutedEvent("MessageDoubleClick", RoutingStrategy.Bubble, typeof(MessageDoubleClickEventHandler), typeof(InformationGrid));

        /// <summary>
        /// Derived classes can override this to inspect the arguments before raising, or to
        /// suppress the event by not calling the base.
        /// </summary>
        protected virtual void OnMessageDoubleClick(MessageDoubleClickEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// The default texts end with a space; nothing in this class's code reads the three button
        /// texts.
        /// </summary>
        public static readonly DependencyProperty ErrorButtonTextProperty =
            DependencyProperty.Register(
                                "ErrorButtonText",
                                typeof(string),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("Errors "));

        public string ErrorButtonText
        {
            get { return (string)GetValue(ErrorButtonTextProperty); }
            set { SetValue(ErrorButtonTextProperty, value); }
        }

        public static readonly DependencyProperty WarningButtonTextProperty =
            DependencyProperty.Register(
                                "WarningButtonText",
                                typeof(string),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("Warnings "));

        public string WarningButtonText
        {
            get { return (string)GetValue(WarningButtonTextProperty); }
            set { SetValue(WarningButtonTextProperty, value); }
        }

        public static readonly DependencyProperty MessageButtonTextProperty =
            DependencyProperty.Register(
                                "MessageButtonText",
                                typeof(string),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("Messages "));

        public string MessageButtonText
        {
            get { return (string)GetValue(MessageButtonTextProperty); }
            set { SetValue(MessageButtonTextProperty, value); }
        }

        /// <summary>
        /// Each icon default is a single BitmapImage loaded from a pack URI into another assembly,
        /// created once with the metadata and shared by every grid that does not set its own; the
        /// Add handler copies it onto items that have no icon.
        /// </summary>
        public static readonly DependencyProperty ErrorButtonIconProperty =
            DependencyProperty.Register(
                                "ErrorButtonIcon",
                                typeof(ImageSource),
                                typeof(InformationGrid),
                                new UIPropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/Welvarix.Controls.Primitives;component/Resources/PNG/ErrorMsg.png"))));

        public ImageSource ErrorButtonIcon
        {
            get { return (ImageSource)GetValue(ErrorButtonIconProperty); }
            set { SetValue(ErrorButtonIconProperty, value); }
        }

        public static readonly DependencyProperty WarningButtonIconProperty =
            DependencyProperty.Register(
                                "WarningButtonIcon",
                                typeof(ImageSource),
                                typeof(InformationGrid),
                                new UIPropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/Welvarix.Controls.Primitives;component/Resources/PNG/WarningMsg.png"))));

        public ImageSource WarningButtonIcon
        {
            get { return (ImageSource)GetValue(WarningButtonIconProperty); }
            set { SetValue(WarningButtonIconProperty, value); }
        }

        public static readonly DependencyProperty MessageButtonIconProperty =
            DependencyProperty.Register(
                                "MessageButtonIcon",
                                typeof(ImageSource),
                                typeof(InformationGrid),
                                new UIPropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/Welvarix.Controls.Primitives;component/Resources/PNG/InfoMsg.png"))));

        public ImageSource MessageButtonIcon
        {
            get { return (ImageSource)GetValue(MessageButtonIconProperty); }
            set { SetValue(MessageButtonIconProperty, value); }
        }

        /// <summary>
        /// The filter reads the toggle buttons' IsChecked values directly, not these three
        /// properties.
        /// </summary>
        public static readonly DependencyProperty IsErrorButtonPressedProperty =
            DependencyProperty.Register(
                                "IsErrorButtonPressed",
                                typeof(bool),
                                typeof(InformationGrid),
                                new UIPropertyMetadata(true));
        public bool IsErrorButtonPressed
        {
            get { return (bool)GetValue(IsErrorButtonPressedProperty); }
            set { SetValue(IsErrorButtonPressedProperty, value); }
        }

        public static readonly DependencyProperty IsWarningButtonPressedProperty =
            DependencyProperty.Register(
                                "IsWarningButtonPressed",
                                typeof(bool),
                                typeof(InformationGrid),
                                new UIPropertyMetadata(true));

        public bool IsWarningButtonPressed
        {
            get { return (bool)GetValue(IsWarningButtonPressedProperty); }
            set { SetValue(IsWarningButtonPressedProperty, value); }
        }

        public static readonly DependencyProperty IsMessageButtonPressedProperty =
            DependencyProperty.Register(
                                "IsMessageButtonPressed",
                                typeof(bool),
                                typeof(InformationGrid),
                                new UIPropertyMetadata(true));
        public bool IsMessageButtonPressed
        {
            get { return (bool)GetValue(IsMessageButtonPressedProperty); }
            set { SetValue(IsMessageButtonPressedProperty, value); }
        }

        /// <summary>
        /// Header properties map to fixed column indices: description 2, file 3, location 4,
        /// project 5, so the template's DataGrid must have at least six columns in that order.
        /// </summary>
        public static readonly DependencyProperty DescriptionColumnHeaderProperty =
            DependencyProperty.Register(
                                "DescriptionColumnHeader",
                                typeof(object),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("Description", DescriptionColumnHeaderPropertyChangedCallback));

        public object DescriptionColumnHeader
        {
            get { return GetValue(DescriptionColumnHeaderProperty); }
            set { SetValue(DescriptionColumnHeaderProperty, value); }
        }

        /// <summary>
        /// Before the template is applied datagrid is null and the change is only stored; the
        /// Loaded handler then copies all four headers across.
        /// </summary>
        private static void DescriptionColumnHeaderPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InformationGrid informationGrid = (InformationGrid)d;
            if (informationGrid.datagrid != null)
            {
                var dataGridColumn = informationGrid.datagrid.Columns[2];
                dataGridColumn.Header = informationGrid.DescriptionColumnHeader;
            }
        }

        /// <summary>
        /// The file header is typed string while the other three headers are object, so only those
        /// three accept arbitrary header content.
        /// </summary>
        public static readonly DependencyProperty FileColumnHeaderProperty =
            DependencyProperty.Register(
                                "FileColumnHeader",
                                typeof(string),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("File", FileColumnHeaderPropertyChangedCallback));

        public string FileColumnHeader
        {
            get { return (string)GetValue(FileColumnHeaderProperty); }
            set { SetValue(FileColumnHeaderProperty, value); }
        }

        private static void FileColumnHeaderPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InformationGrid informationGrid = (InformationGrid)d;
            if (informationGrid.datagrid != null)
            {
                var dataGridColumn = informationGrid.datagrid.Columns[3];
                dataGridColumn.Header = informationGrid.FileColumnHeader;
            }
        }

        public static readonly DependencyProperty LocationColumnHeaderProperty =
            DependencyProperty.Register(
                                "LocationColumnHeader",
                                typeof(object),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("Location", LocationColumnHeaderPropertyChangedCallback));

        public object LocationColumnHeader
        {
            get { return GetValue(LocationColumnHeaderProperty); }
            set { SetValue(LocationColumnHeaderProperty, value); }
        }

        private static void LocationColumnHeaderPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InformationGrid informationGrid = (InformationGrid)d;
            if (informationGrid.datagrid != null)
            {
                var dataGridColumn = informationGrid.datagrid.Columns[4];
                dataGridColumn.Header = informationGrid.LocationColumnHeader;
            }
        }

        public static readonly DependencyProperty ProjectColumnHeaderProperty =
            DependencyProperty.Register(
                                "ProjectColumnHeader",
                                typeof(object),
                                typeof(InformationGrid),
                                new UIPropertyMetadata("Project", ProjectColumnHeaderPropertyChangedCallback));

        public object ProjectColumnHeader
        {
            get { return GetValue(ProjectColumnHeaderProperty); }
            set { SetValue(ProjectColumnHeaderProperty, value); }
        }

        private static void ProjectColumnHeaderPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InformationGrid informationGrid = (InformationGrid)d;
            if (informationGrid.datagrid != null)
            {
                var dataGridColumn = informationGrid.datagrid.Columns[5];
                dataGridColumn.Header = informationGrid.ProjectColumnHeader;
            }
        }

        public static readonly DependencyProperty GridLineBrushProperty =
          DependencyProperty.Register(
                                        "GridLineBrush",
                                        typeof(Brush),
                                        typeof(InformationGrid),
                                        new UIPropertyMetadata(
                                            BrushHelper.CreateSolidColorBrush("FFF0F0F0")));

        public Brush GridLineBrush
        {
            get { return (Brush)GetValue(GridLineBrushProperty); }
            set { SetValue(GridLineBrushProperty, value); }
        }

        /// <summary>
        /// The metadata default is one collection shared by all instances; the constructor replaces
        /// it so each grid gets its own.
        /// </summary>
        public static readonly DependencyProperty InformationsProperty =
            DependencyProperty.Register(
                                        "Informations",
                                        typeof(InformationCollection),
                                        typeof(InformationGrid),
                                        new UIPropertyMetadata(
                                            new InformationCollection()));

        public InformationCollection Informations
        {
            get { return (InformationCollection)GetValue(InformationsProperty); }
            protected set { SetValue(InformationsProperty, value); }
        }
        /// <summary>
        /// Holds the filtered items the DataGrid displays; it is cleared and refilled in place
        /// rather than replaced, so the ItemsSource set in OnApplyTemplate keeps pointing at it.
        /// </summary>
        protected static readonly DependencyProperty FiltratedInformationsProperty =
            DependencyProperty.Register(
                                        "FiltratedInformations",
                                        typeof(InformationCollection),
                                        typeof(InformationGrid),
                                        new UIPropertyMetadata(
                                            new InformationCollection()));
        protected InformationCollection FiltratedInformations
        {
            get { return (InformationCollection)GetValue(FiltratedInformationsProperty); }
            set { SetValue(FiltratedInformationsProperty, value); }
        }

        /// <summary>
        /// Per-level lists kept in step with Informations by the collection-changed handler; the
        /// filter copies from these rather than scanning Informations.
        /// </summary>
        InformationCollection errors = new InformationCollection();
        InformationCollection warnings = new InformationCollection();
        InformationCollection messages = new InformationCollection();

        /// <summary>
        /// Makes the control look up its theme style under the InformationGrid key; that style's
        /// template must hold the PART_ elements found in OnApplyTemplate.
        /// </summary>
        static InformationGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InformationGrid), new FrameworkPropertyMetadata(typeof(InformationGrid)));
        }

        DataGrid datagrid;
        ToggleButton errorButton;
        ToggleButton warningButton;
        ToggleButton messageButton;

        /// <summary>
        /// The change handler is attached only to the collection created here; one assigned later
        /// through the protected setter is not watched.
        /// </summary>
        public InformationGrid()
        {
            Informations = new InformationCollection();
            FiltratedInformations = new InformationCollection();
            Informations.CollectionChanged += Informations_CollectionChanged;
            this.Loaded += InformationGrid_Loaded;
        }

        /// <summary>
        /// Runs after OnApplyTemplate, so datagrid is set; headers changed before the template
        /// existed are applied here, then the first filter pass fills the grid. Loaded can fire
        /// again when the control is re-added to a tree, which just repeats this work.
        /// </summary>
        void InformationGrid_Loaded(object sender, RoutedEventArgs e)
        {
            datagrid.Columns[2].Header = this.DescriptionColumnHeader;
            datagrid.Columns[3].Header = this.FileColumnHeader;
            datagrid.Columns[4].Header = this.LocationColumnHeader;
            datagrid.Columns[5].Header = this.ProjectColumnHeader;
            FiltrateInformation();
        }

        /// <summary>
        /// FindName with as leaves a field null if a part is missing or of another type, and the
        /// lines below would then throw, so the template must supply all four parts with these
        /// names and types.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            datagrid = Template.FindName("PART_DataGrid", this) as DataGrid;
            errorButton = Template.FindName("PART_ErrorToggleButton", this) as ToggleButton;
            warningButton = Template.FindName("PART_WarningToggleButton", this) as ToggleButton;
            messageButton = Template.FindName("PART_MessageToggleButton", this) as ToggleButton;

            // All three buttons share one handler because the filter always recomputes from every
            // button's state.
            errorButton.Click += ToggleButton_Click;
            warningButton.Click += ToggleButton_Click;
            messageButton.Click += ToggleButton_Click;

            datagrid.MouseDoubleClick += datagrid_MouseDoubleClick;
            // The grid binds to the filtered copy, never to Informations itself.
            datagrid.ItemsSource = FiltratedInformations;
        }

        /// <summary>
        /// Reports the grid's current item, not one found from the mouse position, and raises
        /// nothing when no item is current; if the item is not an Information, Message is null.
        /// </summary>
        void datagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (datagrid.CurrentItem != null)
            {
                MessageDoubleClickEventArgs args = new MessageDoubleClickEventArgs(InformationGrid.MessageDoubleClickEvent, this);
                args.Message = datagrid.CurrentItem as Information;
                OnMessageDoubleClick(args);
            }
        }

        /// <summary>
        /// Public overload taking an explicit level mask; it does not check IsLoaded and uses
        /// datagrid, so it needs the template applied first. Output order is fixed: all errors,
        /// then warnings, then messages, each in the order its list holds them.
        /// </summary>
        public void FiltrateInformation(InformationLevel filterType)
        {
            FiltratedInformations.Clear();
            // Example: mask 0x0B (Unknown, Error and Message) passes this test and the message
            // test but not the warning test, so errors then messages are shown.
            if ((filterType & InformationLevel.Error) == InformationLevel.Error)
            {
                foreach (Information Information in errors)
                    FiltratedInformations.Add(Information);
            }
            if ((filterType & InformationLevel.Warning) == InformationLevel.Warning)
            {
                foreach (Information Information in warnings)
                    FiltratedInformations.Add(Information);
            }
            if ((filterType & InformationLevel.Message) == InformationLevel.Message)
            {
                foreach (Information Information in messages)
                    FiltratedInformations.Add(Information);
            }
            // Refresh makes the grid rebuild its view from the refilled collection.
            datagrid.Items.Refresh();

        }

        /// <summary>
        /// Builds the mask from the three buttons; IsChecked is a nullable bool, so only true
        /// counts and an indeterminate button hides its level.
        /// </summary>
        public void FiltrateInformation()
        {
            // Returning before Loaded lets the collection handler call this at any time; the
            // Loaded handler makes the first real pass.
            if (!this.IsLoaded)
                return;
            // The mask starts at Unknown (0x01), which no test below checks, so with no button
            // checked the grid is emptied.
            var filterType = InformationLevel.Unknown;
            if (errorButton.IsChecked == true)
            {
                filterType = filterType | InformationLevel.Error;
            }
            if (warningButton.IsChecked == true)
            {
                filterType = filterType | InformationLevel.Warning;
            }
            if (messageButton.IsChecked == true)
            {
                filterType = filterType | InformationLevel.Message;
            }
            FiltrateInformation(filterType);
        }

        void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            FiltrateInformation();
        }

        /// <summary>
        /// Add, Remove and Reset are handled, and Replace as a Remove then an Add. Move leaves the
        /// per-level lists unchanged.
        /// </summary>
        private void Informations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each of the two recursive calls already refilters when loaded, so returning here
            // avoids a third pass.
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                Informations_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems, e.OldStartingIndex));
                Informations_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems, e.NewStartingIndex));
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Levels are compared for exact equality, so an item whose level is Unknown or a
                // combination of flags gets no default icon, enters no list and is never shown.
                foreach (Information message in e.NewItems)
                {
                    // An icon already set by the caller is kept; otherwise the current value of
                    // the matching icon property is stored on the item, so changing that property
                    // later does not update items already added.
                    if (null == message.Icon)
                    {
                        if (message.Level == InformationLevel.Error)
                        {
                            message.Icon = this.ErrorButtonIcon;
                        }
                        else if (message.Level == InformationLevel.Warning)
                        {
                            message.Icon = this.WarningButtonIcon;
                        }
                        else if (message.Level == InformationLevel.Message)
                        {
                            message.Icon = this.MessageButtonIcon;
                        }
                    }

                    // The Contains checks keep an item from being listed twice when it is added
                    // again.
                    if (message.Level == InformationLevel.Error && !errors.Contains(message))
                    {
                        errors.Add(message);
                    }
                    if (message.Level == InformationLevel.Message && !messages.Contains(message))
                    {
                        messages.Add(message);
                    }
                    if (message.Level == InformationLevel.Warning && !warnings.Contains(message))
                    {
                        warnings.Add(message);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Every list is searched, so the item is removed wherever it sits even if its
                // Level was changed after it was added.
                foreach (Information message in e.OldItems)
                {
                    if (errors.Contains(message))
                    {
                        errors.Remove(message);
                    }
                    if (messages.Contains(message))
                    {
                        messages.Remove(message);
                    }
                    if (warnings.Contains(message))
                    {
                        warnings.Remove(message);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset carries no items, so all three lists are emptied rather than rebuilt from
                // Informations.
                errors.Clear();
                messages.Clear();
                warnings.Clear();
            }

            // Changes made before Loaded only update the lists; the Loaded handler's filter pass
            // then shows them.
            if (this.IsLoaded == true)
            {
                FiltrateInformation();
            }
        }
    }
}
