/*
 * Hosts a control-view editor and a data-view editor inside a templated WPF control, tracks
 * unsaved edits, and saves and loads both views to a "data" folder. OnApplyTemplate looks up the
 * template parts and wires their canvas, container, robot, expression and global-variable events.
 * Nearly every one of those events sets IsDirty, and its change callback raises the bubbling
 * ContentChanged event. Robots added to or removed from the control view are mirrored into the
 * data view's toolbox or cache. Open loads the control view at once but loads the data view and
 * toolbox later, when the control canvas raises NodeOverValve. Save and Open use fields that
 * OnApplyTemplate fills, so the template must be applied first.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.Controls;
using System.Diagnostics;
using System.Xml.Linq;
using System.IO;
using Welvarix.FrameBase.Service;
using System.Xml.Serialization;
using Welvarix.FrameBase.Localization;
using System.Collections.Specialized;
using System.Windows.Threading;
using Welvarix.Controls.Diagram;

namespace Welvarix.ToolBase.OpenLogic.Core
{
    public class OpenLogicCore : Control
    {
        /// <summary>
        /// Bubbling routed event, so any ancestor element can react to edits; it is raised only
        /// through OnContentChanged.
        /// </summary>
        public static readonly RoutedEvent ContentChangedEvent = EventManager.RegisterRoutedEvent("ContentChanged", RoutingStrategy.Bubble, typeof(ContentChangedEventHandler), typeof(OpenLogicCore));

        public event ContentChangedEventHandler ContentChanged
        {
            add { AddHandler(ContentChangedEvent, value); }
            remove { RemoveHandler(ContentChangedEvent, value); }
        }

        /// <summary>
        /// The IsDirty callback calls this with the core itself as the event source.
        /// </summary>
        internal void OnContentChanged(ContentChangedEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// WPF calls the callback only when the effective value changes. Setting IsDirty to true
        /// while it is already true raises nothing, so after a save only the first edit raises
        /// ContentChanged.
        /// </summary>
        public static readonly DependencyProperty IsDirtyProperty = DependencyProperty.Register("IsDirty",
            typeof(Boolean), typeof(OpenLogicCore), new UIPropertyMetadata(false, IsDirtyPropertyChangedCallback));

        public Boolean IsDirty
        {
            get { return (Boolean)GetValue(IsDirtyProperty); }
            set { SetValue(IsDirtyProperty, value); }
        }

        private static void IsDirtyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the false-to-true transition raises the event. The reset to false in Save is
            // silent and re-arms the event for the next edit.
            if (Convert.ToBoolean(e.NewValue))
            {
                // The property is registered with OpenLogicCore as owner, so d is always an
                // OpenLogicCore here.
                OpenLogicCore core = d as OpenLogicCore;
                core.OnContentChanged(new ContentChangedEventArgs(ContentChangedEvent, core));
            }
        }

        /// <summary>
        /// The default string is replaced in the constructor by a TextBlock whose text is bound to
        /// a localized resource.
        /// </summary>
        public static readonly DependencyProperty ControlViewHeaderProperty =
            DependencyProperty.Register("ControlViewHeader", typeof(object),
            typeof(OpenLogicCore), new UIPropertyMetadata("Control view"));

        public object ControlViewHeader
        {
            get { return GetValue(ControlViewHeaderProperty); }
            set { SetValue(ControlViewHeaderProperty, value); }
        }

        public static readonly DependencyProperty DataViewHeaderProperty =
             DependencyProperty.Register("DataViewHeader", typeof(object),
            typeof(OpenLogicCore), new UIPropertyMetadata("Data view"));


        public object DataViewHeader
        {
            get { return GetValue(DataViewHeaderProperty); }
            set { SetValue(DataViewHeaderProperty, value); }
        }

        public static readonly DependencyProperty IsEnableGlobalVariableEditorProperty = DependencyProperty.Register("IsEnableGlobalVariableEditor",
            typeof(Boolean), typeof(OpenLogicCore), new UIPropertyMetadata(false));


        public Boolean IsEnableGlobalVariableEditor
        {
            get { return (Boolean)GetValue(IsEnableGlobalVariableEditorProperty); }
            set { SetValue(IsEnableGlobalVariableEditorProperty, value); }
        }

        /// <summary>
        /// The value is copied to the data-view canvas once, in OnApplyTemplate. Save also reads it
        /// to decide whether to write Expression.xml.
        /// </summary>
        public static readonly DependencyProperty IsEnableExpressionProperty = DependencyProperty.Register("IsEnableExpression",
            typeof(Boolean), typeof(OpenLogicCore), new UIPropertyMetadata(false));

        public Boolean IsEnableExpression
        {
            get { return (Boolean)GetValue(IsEnableExpressionProperty); }
            set { SetValue(IsEnableExpressionProperty, value); }
        }

        /// <summary>
        /// Null until OnApplyTemplate has found PART_ControlView.
        /// </summary>
        public ControlView ControlView
        {
            get { return controlView; }
        }

        public DataView DataView
        {
            get { return dataView; }
        }

        /// <summary>
        /// Delegates to the control view, so it throws NullReferenceException before the template
        /// is applied.
        /// </summary>
        public String WorkflowXaml
        {
            get { return ControlView.GetWorkflowXaml(); }
        }

        public OpenLogicControllerBaseActivity Workflow
        {
            get { return ControlView.GetWorkflow(); }
        }

        /// <summary>
        /// Makes WPF look up this control's default style, and so its template, by this exact type.
        /// </summary>
        static OpenLogicCore()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OpenLogicCore), new FrameworkPropertyMetadata(typeof(OpenLogicCore)));
        }

        #region Fields
        /// <summary>
        /// Filled by OnApplyTemplate from the named template parts.
        /// </summary>
        private ControlView controlView = null;
        private DataView dataView = null;
        private TabControl mainTab = null;
        private Button maxLogicViewButton = null;
        private Button maxVariableViewButton = null;
        private Button maxRestoreViewButton = null;
        private GlobalVariableEditor gvEditor = null;
        #endregion

        /// <summary>
        /// These elements are kept from Open so the deferred loaders (the NodeOverValve handler and
        /// the timer tick) can read the data-view and toolbox sections later.
        /// </summary>
        private XElement dataViewXment = null;
        private XElement toolboxXment = null;
        private XElement openlogicXment = null;
        private XElement controlViewXment = null;
        /// <summary>
        /// Each tick stops the timer first and then loads the data view and toolbox from the stored
        /// elements, so one start gives one load.
        /// </summary>
        DispatcherTimer openFileTimer = new DispatcherTimer();

        public OpenLogicCore()
        {
            // TimeSpan arguments are hours, minutes, seconds.
            openFileTimer.Interval = new TimeSpan(0, 0, 2); //2 seconds  
            openFileTimer.Tick+=new EventHandler(openFileTimer_Tick);

            // Both headers become TextBlocks whose Text is bound to the "Package" resources of
            // this assembly, replacing the plain-string defaults.
            ControlViewHeader = new TextBlock();
            (ControlViewHeader as TextBlock).BindingString(TextBlock.TextProperty, "Welvarix.ToolBase.OpenLogic.Core", "Package", "OpenLogicCore_Propdp_ControlViewHeader");
            DataViewHeader = new TextBlock();
            (DataViewHeader as TextBlock).BindingString(TextBlock.TextProperty, "Welvarix.ToolBase.OpenLogic.Core", "Package", "OpenLogicCore_Propdp_DataViewHeader");

        }
        #region Tools
        /// <summary>
        /// Every part is fetched with "as", but controlView, dataView, maxLogicViewButton and
        /// gvEditor are dereferenced right away. The template must therefore supply them, or this
        /// method throws NullReferenceException.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            controlView = Template.FindName("PART_ControlView", this) as ControlView;
            dataView = Template.FindName("PART_DataView", this) as DataView;
            mainTab = Template.FindName("PART_MainTab", this) as TabControl;
            maxLogicViewButton = Template.FindName("PART_MaxLogicView", this) as Button;
            maxVariableViewButton = Template.FindName("PART_MaxVariableView", this) as Button;
            maxRestoreViewButton = Template.FindName("PART_RestoreView", this) as Button;
            gvEditor = Template.FindName("PART_GlobalVariableEditor", this) as GlobalVariableEditor;
            // The child views' templates are applied here, before their canvases and toolboxes are
            // dereferenced below and in the robot handlers.
            controlView.ApplyTemplate();

            // Measure and arrange are invalidated before the data view's template is applied. The
            // robot handlers repeat this same sequence when the toolbox is still missing.
            dataView.InvalidateMeasure();
            dataView.InvalidateArrange();
            dataView.ApplyTemplate();

            dataView.DataViewCanvas.IsEnableExpression = IsEnableExpression;

            // The add and remove handlers keep the data view's toolbox or cache in step with the
            // control view's robots.
            controlView.RobotAdded += new ControlViewEventHandle(controlView_RobotAdded);
            controlView.RobotRemoved += new ControlViewEventHandle(controlView_RobotRemoved);
            maxLogicViewButton.Click += new RoutedEventHandler(maxLogicViewButton_Click);
            // The control canvas and the data canvas share the same six handlers. Each handler
            // only marks the document dirty.
            controlView.ControlViewCanvas.NodeMoving += new VisionNodeMovingEventHandle(Canvas_NodeMoving);
            controlView.ControlViewCanvas.ConnectionRemove += new VisionNodeEventHandle(Canvas_ConnectionRemove);
            controlView.ControlViewCanvas.NodeAdd += new VisionNodeEventHandle(Canvas_NodeAdd);
            controlView.ControlViewCanvas.NodeConnectEnd += new VisionNodeEventHandle(Canvas_NodeConnectEnd);
            controlView.ControlViewCanvas.NodeRemove += new VisionNodeEventHandle(Canvas_NodeRemove);
            controlView.ControlViewCanvas.ConnectionUpdated += new VisionNodeEventHandle(Canvas_ConnectionUpdated);
            controlView.RobotRenamed += new ControlViewEventHandle(controlView_RobotRenamed);

            // Adding, reordering and removing container elements all go to the single
            // ContainerProcess handler.
            controlView.ContainerElementAdded += new ControllerContainerEventHandle(ContainerProcess);
            controlView.ContainerElementOrdered += new ControllerContainerEventHandle(ContainerProcess);
            controlView.ContainerElementRemoved += new ControllerContainerEventHandle(ContainerProcess);


            dataView.DataViewCanvas.NodeMoving += new VisionNodeMovingEventHandle(Canvas_NodeMoving);
            dataView.DataViewCanvas.ConnectionRemove += new VisionNodeEventHandle(Canvas_ConnectionRemove);
            dataView.DataViewCanvas.NodeAdd += new VisionNodeEventHandle(Canvas_NodeAdd);
            dataView.DataViewCanvas.NodeConnectEnd += new VisionNodeEventHandle(Canvas_NodeConnectEnd);
            dataView.DataViewCanvas.NodeRemove += new VisionNodeEventHandle(Canvas_NodeRemove);
            dataView.DataViewCanvas.ConnectionUpdated += new VisionNodeEventHandle(Canvas_ConnectionUpdated);
            dataView.ExpressionUpdated += new RoutedEventHandler(dataView_ExpressionUpdated);

            // Changes to the editor's global-variable collection count as document edits too.
            gvEditor.GlobalVariables.CollectionChanged +=new NotifyCollectionChangedEventHandler(GlobalVariables_CollectionChanged);

        }
        /// <summary>
        /// This handler and the ones below all do the same thing: set IsDirty. Only the first one
        /// after creation or a save raises ContentChanged.
        /// </summary>
        void GlobalVariables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsDirty = true;
        }
        void dataView_ExpressionUpdated(object sender, RoutedEventArgs e)
        {
            IsDirty = true;
        }

        void Canvas_ConnectionUpdated(object sender, Welvarix.Controls.VisionNodeEventArgs e)
        {
            IsDirty = true;
        }

        void ContainerProcess(object sender, ControllerContainerEventArgs e)
        {
            IsDirty = true;
        }

        void controlView_RobotRenamed(object sender, ControlViewEventArgs e)
        {
            IsDirty = true;
        }

        void Canvas_NodeRemove(object sender, Welvarix.Controls.VisionNodeEventArgs e)
        {
            IsDirty = true;
        }

        void Canvas_NodeConnectEnd(object sender, Welvarix.Controls.VisionNodeEventArgs e)
        {
            IsDirty = true;
        }

        void Canvas_NodeAdd(object sender, Welvarix.Controls.VisionNodeEventArgs e)
        {
            IsDirty = true;
        }

        void Canvas_ConnectionRemove(object sender, Welvarix.Controls.VisionNodeEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// NodeMoving fires repeatedly during a drag. Each call sets IsDirty again, but the
        /// dependency property suppresses repeat notifications.
        /// </summary>
        void Canvas_NodeMoving(object sender, Welvarix.Controls.VisionNodeMovingEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        ///大化图形
        /// </summary>
        void maxLogicViewButton_Click(object sender, RoutedEventArgs e)
        {
            // Stretches the tab control to the control's current rendered height.
            mainTab.Height = ActualHeight;

        }
        /// <summary>
        /// 将编辑Tab切到Control view视图
        /// </summary>
        public void SwitchToControlView()
        {
            // Does nothing before the template is applied. Index 0 is the first tab of
            // PART_MainTab.
            if (mainTab != null)
            {
                this.mainTab.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 将Tab切到Data view视图
        /// </summary>
        public void SwitchToDataView()
        {
            if (mainTab != null)
            {
                mainTab.SelectedIndex = 1;
            }
        }

    
        /// <summary>
        /// If the data view's toolbox does not exist yet, the data view's layout and template are
        /// forced once. If the toolbox still does not exist, the robot is removed from the data
        /// view's cache, keyed by the related activity's InstanceID. In both cases the robot's node
        /// is then removed from the data view.
        /// </summary>
        void controlView_RobotRemoved(object sender, ControlViewEventArgs e)
        {
            if (dataView.InternalToolbox == null)
            {
                dataView.InvalidateMeasure();
                dataView.InvalidateArrange();
                dataView.ApplyTemplate();
            }

            if (dataView.InternalToolbox != null)
            {
                dataView.InternalToolbox.RemoveItem(e.RemovedRobot);
            }
            else
            {
                // RelatedActivity must be an OpenLogicElementActivity here, or the "as" cast
                // yields null and this line throws.
                dataView.Cache.RemoveRobotInfo((e.RemovedRobot.RelatedActivity as OpenLogicElementActivity).InstanceID);
            }

            dataView.RemoveNode(e.RemovedRobot);


        }



        // 处理机器人的增加。
        void controlView_RobotAdded(object sender, ControlViewEventArgs e)
        {
            // Uses the same toolbox-or-cache choice as removal: the robot goes into the toolbox if
            // one can be created, otherwise into the data view's cache. No data-view node is added
            // here.
            if (dataView.InternalToolbox == null)
            {
                dataView.InvalidateMeasure();
                dataView.InvalidateArrange();
                dataView.ApplyTemplate();
            }

            if (dataView.InternalToolbox != null)
            {
                dataView.InternalToolbox.AddItem(e.AddedRobot);

            }
            else
            {
                dataView.Cache.Add(e.AddedRobot);

            }
        }



        #endregion

        #region open file
        /// <summary>
        /// Runs once per Open. It deserializes the saved Conditions text into
        /// ConditionHelper.Conditions, raises the loaded event, and then loads the data view and
        /// toolbox from the elements stored by Open.
        /// </summary>
        private void ControlViewCanvas_NodeOverValve(object sender, VisionNodeEventArgs e)
        {
            XElement conditionsElement = openlogicXment.Element("Conditions");

            // Save stored the serialized ConditionCollection as escaped text content, so Value
            // yields the XML string again.
            string dataXmlString = conditionsElement.Value;

            XmlSerializer serializer = new XmlSerializer(typeof(ConditionCollection));
            StringReader sr = new StringReader(dataXmlString);
            ConditionCollection cc = serializer.Deserialize(sr) as ConditionCollection;
            // The shared collection is cleared and refilled rather than replaced, so holders of
            // the existing instance see the new conditions.
            ConditionHelper.Conditions.Clear();
            foreach (ConditionBase cb in cc)
            {
                ConditionHelper.Conditions.Add(cb);
            }
            ConditionHelper.RaiseConditionLoadedEvent();
            sr.Close();

            OpenDataView(dataViewXment);
            OpenDataViewToolbox(toolboxXment);
            // The event is disabled and the handler removed, so later valve crossings do not
            // reload the data. Removing a new delegate works because delegates compare equal when
            // their target and method match. Open subscribes again on the next load.
            controlView.ControlViewCanvas.IsEnableNodeOverValveEvent = false;
            controlView.ControlViewCanvas.NodeOverValve -= new VisionNodeEventHandle(ControlViewCanvas_NodeOverValve);
        }
        /// <summary>
        /// The timer is stopped before loading, so a slow load cannot cause a second tick to
        /// reload.
        /// </summary>
        void openFileTimer_Tick(object sender, EventArgs e)
        {
            openFileTimer.Stop();
            OpenDataView(dataViewXment);
            OpenDataViewToolbox(toolboxXment);
        }
        #endregion
        #region save file

        /// <summary>
        /// Returns the canvas's own root element. Save renames it to "ControlView".
        /// </summary>
        private XElement SaveControlView()
        {
            return ControlView.ControlViewCanvas.Save();
        }

        /// <summary>
        /// Any exception is shown to the user with its stack trace, and the method returns false.
        /// Open does not check the result.
        /// </summary>
        private bool OpenControlView(XElement controlViewXment)
        {
            try
            {
                ControlView.ControlViewCanvas.Open(controlViewXment);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace);
                return false;
            }
            return true;
        }
        private XElement SaveDataView()
        {
            return DataView.DataViewCanvas.Save();
        }

        /// <summary>
        /// Any exception is swallowed and reported only as false.
        /// </summary>
        private bool OpenDataView(XElement dataViewXment)
        {
            try
            {
                DataView.DataViewCanvas.Open(dataViewXment);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws NullReferenceException if the data view's internal toolbox has not been created.
        /// </summary>
        private XElement SaveDataViewToolbox()
        {
            return DataView.InternalToolbox.Save();
        }
        private bool OpenDataViewToolbox(XElement xElement)
        {
            try
            {
                DataView.InternalToolbox.Open(xElement);
            }
            catch
            {
                return false;
            }

            return true;

        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Writes data/OpenLogic.dgm with an &lt;OpenLogic&gt; root holding ControlView, DataView,
        /// InternalToolbox and Conditions. It then writes Expression.xml (only when
        /// IsEnableExpression is true), GlobalVariables.xml and DynamicProperties.xml. For a
        /// directory "C:\proj", the files go to "C:\proj\data". The method returns true whenever it
        /// finishes; IO and serializer errors propagate as exceptions.
        /// </summary>
        public bool Save(String directory)
        {

            String dataDir = Path.Combine(directory, "data");
            String file;

            //序列化设计图
            if (!Directory.Exists(dataDir))
                Directory.CreateDirectory(dataDir);


            file = Path.Combine(dataDir, "OpenLogic.dgm");
            XElement cv = SaveControlView();
            // Each section is renamed to a fixed tag so Open can find it with
            // Element("ControlView"), Element("DataView") and Element("InternalToolbox").
            cv.Name = "ControlView";
            XElement dv = SaveDataView();
            dv.Name = "DataView";
            XElement itbp = SaveDataViewToolbox();
            itbp.Name = "InternalToolbox";
            XElement outerLogicXment = new XElement("OpenLogic");
            outerLogicXment.Add(cv);
            outerLogicXment.Add(dv);
            outerLogicXment.Add(itbp);
            XmlSerializer serializer = new XmlSerializer(typeof(ConditionCollection));

            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, ConditionHelper.Conditions);
            // The serialized conditions become the text of <Conditions>, which XElement escapes.
            // The NodeOverValve handler later reads this back through Value.
            XElement cdt = new XElement("Conditions", sw.ToString());
            outerLogicXment.Add(cdt);

            outerLogicXment.Save(file);

            sw.Close();
            if (IsEnableExpression)
            {
                //序列化Expression
                if (!Directory.Exists(dataDir))
                    Directory.CreateDirectory(dataDir);
                string expressionfile = System.IO.Path.Combine(dataDir, "Expression.xml");
                XmlSerializer expressionSerializer = new XmlSerializer(typeof(ExpressionMappingCollection));
                TextWriter tw = new StreamWriter(expressionfile);
                expressionSerializer.Serialize(tw, DataView.GetExpressionMapping());
                tw.Close();
            }
            //序列化GlobalVariable.xml
            if (!Directory.Exists(dataDir))
                Directory.CreateDirectory(dataDir);
            string glofile = System.IO.Path.Combine(dataDir, "GlobalVariables.xml");
            XmlSerializer globalSerializer = new XmlSerializer(typeof(ExpressionCollection));
            StreamWriter globalWriter = new StreamWriter(glofile);
            globalSerializer.Serialize(globalWriter, GlobalVariableHelper.GlobalVariables);
            globalWriter.Close();

            //添加创建文件夹
            if (!Directory.Exists(dataDir))
                Directory.CreateDirectory(dataDir);

            //序列化DynamicProperties.xml
            string dynamic = System.IO.Path.Combine(dataDir, "DynamicProperties.xml");
            XmlSerializer dynamicSerializer = new XmlSerializer(typeof(DynamicPropertiesCollection));
            using (TextWriter dynamicWriter = new StreamWriter(dynamic))
            {
                dynamicSerializer.Serialize(dynamicWriter, GetDynamicProperties());
            }

            // Resetting to false raises nothing, but it lets the next edit raise ContentChanged
            // again.
            IsDirty = false;

            return true;
        }

        /// <summary>
        /// Returns false if "data" is missing. XElement.Load throws if OpenLogic.dgm is absent.
        /// Only the control view is opened here; the data view and toolbox wait for NodeOverValve.
        /// </summary>
        public bool Open(String directory)
        {
            String dataDir = Path.Combine(directory, "data");
            String olgFile;

            if (!Directory.Exists(dataDir)) return false;

            olgFile = Path.Combine(dataDir, "OpenLogic.dgm");

            openlogicXment = XElement.Load(olgFile);

            controlViewXment = openlogicXment.Element("ControlView");
            dataViewXment = openlogicXment.Element("DataView");
            toolboxXment = openlogicXment.Element("InternalToolbox");
            // The shared node counter is reset before the canvas recreates the saved nodes.
            VisionNodeCounter.Count = 0;

            //开启valve计算事件
            controlView.ControlViewCanvas.NodeOverValve += new VisionNodeEventHandle(ControlViewCanvas_NodeOverValve);

            // Counts Node elements at any depth whose IsParticipateInValveCalculate child is
            // "true". Three nodes, two of them flagged, give NodeOverValveValue = 2. Every Node
            // must have that child with a value bool.Parse accepts, or this loop throws.
            List<XElement> xElementList = GetSubElements(controlViewXment, "Node");
            controlView.ControlViewCanvas.NodeOverValveValue = 0;
            foreach (XElement tmpElement in xElementList)
            {
                //记下阀杆总数量
                if (bool.Parse(tmpElement.Element("IsParticipateInValveCalculate").Value))
                {
                    controlView.ControlViewCanvas.NodeOverValveValue++;
                }
            }
            // The count is set and the event enabled before OpenControlView, so the canvas can
            // raise NodeOverValve while the control view is being opened.
            controlView.ControlViewCanvas.IsEnableNodeOverValveEvent=true;
            //防止首次无法显示控制页面的错误，不知为何，必须调用切换页面再打开文档才可以
            SwitchToControlView();
            OpenControlView(controlViewXment);



            //读取GlobalVariables.xml
            if (!Directory.Exists(dataDir)) return false;
            String expressionFile = Path.Combine(dataDir, "GlobalVariables.xml");
            XmlSerializer globalSerializer = new XmlSerializer(typeof(ExpressionCollection));
            // OpenOrCreate creates an empty GlobalVariables.xml when it is absent. The serializer
            // still needs the file to hold an ExpressionCollection document.
            FileStream globalStream = new FileStream(expressionFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            ExpressionCollection ec = (ExpressionCollection)globalSerializer.Deserialize(globalStream);
            globalStream.Close();
            // The shared global-variable collection is cleared and refilled in place rather than
            // replaced.
            GlobalVariableHelper.GlobalVariables.Clear();
            foreach (var e in ec)
            {
                GlobalVariableHelper.GlobalVariables.Add(e);
            }

            // The grid is refreshed only if one has been registered with the helper, so it shows
            // the reloaded items.
            if (GlobalVariableHelper.GlobalVariablesGridControl != null)
            {
                GlobalVariableHelper.GlobalVariablesGridControl.Items.Refresh();
            } 
            return true;
        }
       /// <summary>
       /// Depth-first recursive search that returns matching descendants in document order, each
       /// parent before its own descendants; the starting element itself is never included. For
       /// &lt;CV&gt;&lt;Node&gt;&lt;Node/&gt;&lt;/Node&gt;&lt;/CV&gt;, searching CV for "Node"
       /// returns the outer Node first, then the inner one. An element without children yields an
       /// empty list.
       /// </summary>
       private  List<XElement> GetSubElements(XElement element,string name)
       {
           List<XElement> xElementList=new List<XElement>(); 
           if(element.Elements().Count()>0)
           {
               foreach (XElement xElement in element.Elements())
               {
                   // The string converts to an XName with no namespace, so only elements whose
                   // names have no namespace can match.
                   if (xElement.Name == name)
                   {
                       xElementList.Add(xElement);
                   }
                   List<XElement> returnXmentList = GetSubElements(xElement, name);
                   foreach (XElement returnxElement in returnXmentList)
                   {
                       xElementList.Add(returnxElement);
                   }
               }
               
           }
           return xElementList;
       }





        /// <summary>
        /// Builds one DynamicProperties entry for each robot whose owner node is a ControlViewNode,
        /// using the activity's InstanceID as ID; robots owned by other node types are skipped.
        /// Static parameters are added first, then dynamic ones.
        /// </summary>
        public DynamicPropertiesCollection GetDynamicProperties()
        {
            DynamicPropertiesCollection pc = new DynamicPropertiesCollection();

            RobotInfoCollection robotCollection = ControlView.GetRobots();

            foreach (RobotInfo r in robotCollection)
            {
                if (r.OwnerNode is ControlViewNode)
                {
                    ControlViewNode vn = r.OwnerNode as ControlViewNode;
                    DynamicProperties dp = new DynamicProperties();
                    dp.ID = (r.RelatedActivity as OpenLogicElementActivity).InstanceID;
                    foreach (Parameter p in vn.StaticParameters)
                    {
                        // The IsTemporary flag is written onto the node's own Parameter objects
                        // while they are collected: false for static parameters, true for dynamic
                        // ones.
                        p.IsTemporary = false;
                        dp.ParametersProperties.Add(p);
                    }
                    foreach (Parameter p in vn.DynamicParameters)
                    {
                        p.IsTemporary = true;
                        dp.ParametersProperties.Add(p);
                    }
                    pc.Add(dp);
                }
            }
            return pc;
        }
        #endregion
    }
}
