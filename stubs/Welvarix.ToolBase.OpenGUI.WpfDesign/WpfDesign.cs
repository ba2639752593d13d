// Stand-in for the WPF form designer that the OpenGUI toolbox hands its creation tools to.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Welvarix.ToolBase.OpenGUI.WpfDesign.AddIn;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.ParameterBinding;

namespace Welvarix.ToolBase.OpenGUI.WpfDesign
{
    public interface ITool
    {
    }

    public class ToolService
    {
        public ITool CurrentTool { get; set; }
    }

    public class DesignServices
    {
        public ToolService Tool { get; } = new ToolService();
    }

    public class DesignContext
    {
        public DesignServices Services { get; } = new DesignServices();
    }
}

namespace Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services
{
    /// <summary>
    /// Tool that creates a component of the given type; with data, a field bound to that data.
    /// </summary>
    public class CreateComponentTool : ITool
    {
        public CreateComponentTool(Type componentType) : this(componentType, null)
        {
        }

        public CreateComponentTool(Type componentType, object data)
        {
            ComponentType = componentType;
            Data = data;
        }

        public Type ComponentType { get; private set; }

        public object Data { get; private set; }

        public UIElement CreateComponent()
        {
            if (Data != null) return new ParameterBindingControl(Data);
            UIElement element = Activator.CreateInstance(ComponentType) as UIElement;
            ContentControl content = element as ContentControl;
            if (content != null && content.Content == null) content.Content = ComponentType.Name;
            return element;
        }
    }

    public class Shell
    {
        public static Shell Instance { get; } = new Shell();

        public DesignDocument CurrentDocument { get; set; }

        public DesignSurface CurrentDesignSurface { get; set; }
    }

    /// <summary>
    /// Form being designed: a click places the current creation tool's component there, and so
    /// does a dropped creation tool.
    /// </summary>
    public class DesignSurface : Canvas
    {
        public DesignSurface()
        {
            Background = System.Windows.Media.Brushes.White;
            AllowDrop = true;
        }

        public DesignContext DesignContext { get; } = new DesignContext();

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Place(DesignContext.Services.Tool.CurrentTool as CreateComponentTool, e.GetPosition(this));
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            Place(e.Data.GetData(typeof(CreateComponentTool)) as CreateComponentTool, e.GetPosition(this));
        }

        private void Place(CreateComponentTool tool, Point position)
        {
            if (tool == null) return;
            DesignContext.Services.Tool.CurrentTool = null;
            UIElement element = tool.CreateComponent();
            if (element == null) return;
            SetLeft(element, position.X);
            SetTop(element, position.Y);
            Children.Add(element);
        }
    }
}

namespace Welvarix.ToolBase.OpenGUI.WpfDesign.AddIn
{
    public class DesignDocument
    {
        public DesignDocument(Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services.DesignSurface designSurface)
        {
            DesignSurface = designSurface;
        }

        public Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services.DesignSurface DesignSurface { get; private set; }

        public DesignContext DesignContext
        {
            get { return DesignSurface.DesignContext; }
        }
    }
}

namespace Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.ParameterBinding
{
    /// <summary>
    /// Form field bound to the Value of a parameter row.
    /// </summary>
    public class ParameterBindingControl : TextBox
    {
        public ParameterBindingControl(object data)
        {
            DataContext = data;
            MinWidth = 80;
            SetBinding(TextProperty, new Binding("Value"));
        }
    }
}
