// Stand-in for the OpenTools workbench that hosts pads and documents: one window, pads on the left, documents in tabs.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Welvarix.OpenTools.Gui
{
    public abstract class AbstractPadContent : IDisposable
    {
        public abstract object Control { get; }

        public virtual void Dispose()
        {
        }
    }

    public interface IViewContent
    {
        object Control { get; }
    }

    public interface IWorkbench
    {
        /// <summary>The document of the selected tab; null when there is none.</summary>
        IViewContent ActiveViewContent { get; }
    }

    public static class WorkbenchSingleton
    {
        public static IWorkbench Workbench { get; set; }
    }

    public class ViewContent : IViewContent
    {
        public ViewContent(object control, string title)
        {
            Control = control;
            Title = title;
        }

        public object Control { get; private set; }

        public string Title { get; private set; }
    }

    public class WorkbenchWindow : Window, IWorkbench
    {
        private readonly UniformGrid pads = new UniformGrid { Columns = 1, Width = 220 };
        private readonly TabControl documents = new TabControl();

        public WorkbenchWindow()
        {
            Width = 1100;
            Height = 750;
            DockPanel root = new DockPanel();
            DockPanel.SetDock(pads, Dock.Left);
            root.Children.Add(pads);
            root.Children.Add(documents);
            Content = root;
        }

        /// <summary>The workbench's own top area (menus, tool bars).</summary>
        public void ShowBar(UIElement bar)
        {
            DockPanel root = (DockPanel)Content;
            DockPanel.SetDock(bar, Dock.Top);
            root.Children.Insert(0, bar);
        }

        public void ShowPad(AbstractPadContent pad)
        {
            pads.Children.Add((UIElement)pad.Control);
        }

        public void ShowView(ViewContent view)
        {
            documents.Items.Add(new TabItem { Header = view.Title, Content = view.Control, Tag = view });
            documents.SelectedIndex = documents.Items.Count - 1;
        }

        public IViewContent ActiveViewContent
        {
            get
            {
                TabItem tab = documents.SelectedItem as TabItem;
                return tab == null ? null : (IViewContent)tab.Tag;
            }
        }
    }
}
