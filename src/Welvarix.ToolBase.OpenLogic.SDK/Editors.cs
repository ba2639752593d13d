/*
 * Provides editors for document-wide data held in static collections. GlobalVariableHelper owns
 * the one ExpressionCollection of global variables, which every GlobalVariableEditor's grid binds
 * to, and ConditionSelector lists ConditionHelper.Conditions and picks one of them.
 * ParametersToolbox lists the parameters of the robots in its Robots collection and makes the
 * selected ones draggable. Because the collections are static, every editor instance shows and
 * changes the same data.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using Welvarix.Controls;
using Welvarix.FrameBase.Service;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    public static class GlobalVariableHelper
    {
        private static readonly ExpressionCollection globalVariables = new ExpressionCollection();

        /// <summary>
        /// The global variables of the open document; refilled in place, never replaced.
        /// </summary>
        public static ExpressionCollection GlobalVariables
        {
            get { return globalVariables; }
        }

        /// <summary>
        /// The grid that shows them, once an editor is templated.
        /// </summary>
        public static ItemsControl GlobalVariablesGridControl { get; set; }
    }

    /// <summary>
    /// A grid to edit the global variables (name and expression text).
    /// </summary>
    [TemplatePart(Name = "PART_Grid", Type = typeof(DataGrid))]
    public class GlobalVariableEditor : Control
    {
        static GlobalVariableEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GlobalVariableEditor), new FrameworkPropertyMetadata(typeof(GlobalVariableEditor)));
        }

        public ExpressionCollection GlobalVariables
        {
            get { return GlobalVariableHelper.GlobalVariables; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DataGrid grid = GetTemplateChild("PART_Grid") as DataGrid;
            // The template must have PART_Grid, because grid is used without a null check. The
            // grid of the last editor templated is the one published in GlobalVariableHelper.
            grid.ItemsSource = GlobalVariables;
            GlobalVariableHelper.GlobalVariablesGridControl = grid;
        }
    }

    /// <summary>
    /// Picks one of the document's conditions; Add makes a new one to edit.
    /// </summary>
    [TemplatePart(Name = "PART_List", Type = typeof(Selector))]
    [TemplatePart(Name = "PART_AddButton", Type = typeof(ButtonBase))]
    public class ConditionSelector : Control
    {
        /// <summary>
        /// Binds two-way by default, so a binding on SelectedCondition also receives a condition
        /// picked here or created by Add.
        /// </summary>
        public static readonly DependencyProperty SelectedConditionProperty = DependencyProperty.Register("SelectedCondition", typeof(ConditionBase), typeof(ConditionSelector),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static ConditionSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionSelector), new FrameworkPropertyMetadata(typeof(ConditionSelector)));
        }

        public ConditionBase SelectedCondition
        {
            get { return (ConditionBase)GetValue(SelectedConditionProperty); }
            set { SetValue(SelectedConditionProperty, value); }
        }

        public ConditionCollection Conditions
        {
            get { return ConditionHelper.Conditions; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ButtonBase add = GetTemplateChild("PART_AddButton") as ButtonBase;
            if (add == null) return;
            add.Click += (s, e) =>
            {
                // The name counts from the collection size, so with two conditions the new one is
                // Condition3. Names can repeat after a removal: removing Condition1 from two and
                // adding again gives a second Condition2.
                ExpressionCondition condition = new ExpressionCondition { Name = "Condition" + (Conditions.Count + 1), Text = "True" };
                Conditions.Add(condition);
                // Setting the property passes the new condition back through any two-way binding.
                SelectedCondition = condition;
            };
        }
    }

    /// <summary>
    /// Lists the parameters of its robots; the selected ones are dragged as a ParameterInfoCollection.
    /// </summary>
    [TemplatePart(Name = "PART_Parameters", Type = typeof(ListBox))]
    public class ParametersToolbox : Control
    {
        private ListBox list;

        static ParametersToolbox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParametersToolbox), new FrameworkPropertyMetadata(typeof(ParametersToolbox)));
        }

        public ParametersToolbox()
        {
            Robots = new RobotInfoCollection();
            // Any change to Robots rebuilds the list. Before the template Refresh does nothing,
            // and OnApplyTemplate fills the list later.
            Robots.CollectionChanged += (s, e) => Refresh();
        }

        public RobotInfoCollection Robots { get; private set; }

        /// <summary>
        /// Each robot's parameters, read afresh, each with its robot under AddtionData["OwnerRobot"].
        /// </summary>
        public IEnumerable<Parameter> Parameters
        {
            get
            {
                foreach (RobotInfo robot in Robots)
                {
                    // Parameters are read and deserialized again on every enumeration, so each
                    // Refresh gets new Parameter objects. A JSON null counts as no parameters.
                    foreach (Parameter parameter in JsonConvert.DeserializeObject<Parameters>(robot.Proxy.GetParameters()) ?? new Parameters())
                    {
                        // The owning robot is carried on the parameter so the drag data can name
                        // it.
                        parameter.AddtionData["OwnerRobot"] = robot;
                        yield return parameter;
                    }
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            list = GetTemplateChild("PART_Parameters") as ListBox;
            list.SelectionChanged += (s, e) =>
            {
                ParameterInfoCollection infos = new ParameterInfoCollection();
                infos.AddRange(list.SelectedItems.Cast<Parameter>().Select(p => new ParameterInfo { Parameter = p, OwnerRobot = (RobotInfo)p.AddtionData["OwnerRobot"] }));
                // EnableDragDrop is called again on every selection change with a fresh collection
                // of the parameters selected at that moment, each paired with its owning robot;
                // with nothing selected, the collection is empty.
                DragDropHelper.EnableDragDrop(list, infos, new DragEffects { Normal = DragDropEffects.Copy });
            };
            Refresh();
        }

        private void Refresh()
        {
            // ToList runs the iterator once for each refresh and gives the list a fixed snapshot.
            if (list != null) list.ItemsSource = Parameters.ToList();
        }
    }
}
