/*
 * Draws and edits spline curves over a configurable axis system in a WPF control. Each curve is
 * kept twice and matched by name: as a Spline of user-space points in CurveItems, and as a Path on
 * the coordinate canvas whose geometry is in pixels and is rebuilt from the spline by
 * UpdateSplineCurve. InitCanvasData derives the pixel-per-unit scale from the control size,
 * InnerPadding, maxPoint and OriginPointPos. ScreenToCoordinate and CoordinateToScreen convert
 * between the two spaces with that scale. The canvases come from the template, so drawing starts
 * in the Loaded handler, and clicks, thumbs and menus built on demand then move the editor between
 * idle and drawing states.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Welvarix.FrameBase.Localization;
using Welvarix.FrameBase.Service;
using System.Windows.Markup;

namespace Welvarix.Controls
{
    /// <summary>
    /// 样条曲线编辑器
    /// </summary>
    public class SplineEditor : Control, IUIParametersBindingData
    {
        #region 属性

        /// <summary>
        /// Rebuilding every curve's geometry is deferred until the control is loaded, because the
        /// canvases only exist once the template has been applied.
        /// </summary>
        public static readonly DependencyProperty IsEnableAutoCloseSplineProperty = DependencyProperty.Register("IsEnableAutoCloseSpline", typeof(bool), typeof(SplineEditor), new UIPropertyMetadata(false, new PropertyChangedCallback(IsEnableAutoCloseSplinePropertyChangedCallback)));
        /// <summary>
        /// Setting this goes through the dependency property, so the change callback runs.
        /// UpdateSplineCurve closes a curve when either this flag or the spline's own IsClosed is
        /// true. CommitEditing copies the flag into IsClosed when a drawing is finished.
        /// </summary>
        public bool IsEnableAutoCloseSpline
        {
            get { return (bool)GetValue(IsEnableAutoCloseSplineProperty); }
            set { SetValue(IsEnableAutoCloseSplineProperty, value); }
        }

        /// <summary>
        /// Rebuilds each committed Path from its stored spline through UpdateAllSplineCoefficient,
        /// which is how the new closing rule reaches the screen. Before loading nothing is redrawn,
        /// and the Loaded handler draws everything with the current value.
        /// </summary>
        private static void IsEnableAutoCloseSplinePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplineEditor myself = d as SplineEditor;
            if (myself != null && myself.IsLoaded)
            {
                myself.UpdateAllSplineCoefficient();
            }
        }

        /// <summary>
        /// Default 0.5. Only NewCurve_Click reads it, copying it into the Coefficient of a curve
        /// being started. The menu box for it accepts only 0..1, but the property itself takes any
        /// double.
        /// </summary>
        public static readonly DependencyProperty DefaultCoefficientProperty = DependencyProperty.Register("DefaultCoefficient", typeof(double), typeof(SplineEditor), new UIPropertyMetadata(0.5, new PropertyChangedCallback(DefaultCoefficientPropertyChangedCallback)));
        public double DefaultCoefficient
        {
            get { return (double)GetValue(DefaultCoefficientProperty); }
            set { SetValue(DefaultCoefficientProperty, value); }
        }

        /// <summary>
        /// The redraw rebuilds every committed Path with its spline's own Coefficient. This value
        /// reaches only curves started afterwards.
        /// </summary>
        private static void DefaultCoefficientPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplineEditor myself = d as SplineEditor;
            if (myself != null && myself.IsLoaded)
            {
                myself.UpdateAllSplineCoefficient();
            }
        }

        /// <summary>
        /// Changing the origin rescales the axes first, then redraws the curves on the new scale.
        /// </summary>
        public static readonly DependencyProperty OriginPointPosProperty = DependencyProperty.Register("OriginPointPos", typeof(OriginPointPosition), typeof(SplineEditor), new UIPropertyMetadata(OriginPointPosition.LeftBottom, new PropertyChangedCallback(OriginPointPosPropertyChangedCallback)));
        /// <summary>
        /// Selects which of three layouts maps user values to pixels. LeftBottom shows only the
        /// first quadrant, LeftCenter adds negative Y, and Center shows all four.
        /// ScreenToCoordinate, CoordinateToScreen, InitCanvasData, AddAxis, AddAxisMark and the
        /// grid-line methods each branch on it.
        /// </summary>
        public OriginPointPosition OriginPointPos
        {
            get { return (OriginPointPosition)GetValue(OriginPointPosProperty); }
            set { SetValue(OriginPointPosProperty, value); }
        }

        /// <summary>
        /// UpdateCoordinate rebuilds the scale, axes and thumbs for the new origin. The following
        /// UpdateAllSplineCoefficient then regenerates every Path from its stored user points, so
        /// the final geometry does not depend on the pixels UpdateCoordinate converted.
        /// </summary>
        private static void OriginPointPosPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplineEditor myself = d as SplineEditor;
            if (myself != null && myself.IsLoaded)
            {
                myself.UpdateCoordinate();
                myself.UpdateAllSplineCoefficient();
            }
        }

        /// <summary>
        /// Points the default style key at this type, so the control's look comes from a theme
        /// style keyed on SplineEditor. That template must supply the PART_EditorCanvas and
        /// PART_CoordinateCanvas canvases that OnApplyTemplate looks up.
        /// </summary>
        static SplineEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplineEditor), new FrameworkPropertyMetadata(typeof(SplineEditor)));
        }
        #endregion

        #region 事件
        /// <summary>
        /// 当编辑意图控制点后发生的事件
        /// </summary>
        public event EditPointEvent EditPointDragDelta;
        /// <summary>
        /// 当插入新点之后发生的事件
        /// </summary>
        public event EditPointEvent PointAdded;

        #endregion

        #region 字段
        /// <summary>
        /// X轴刻度数量
        /// </summary>
        private int xAxisMarkCount;
        /// <summary>
        /// Plain accessor. Unlike RefactorXAsisMarkNum, it neither checks the value nor redraws, so
        /// a new count shows only when the marks, labels or grid lines are next rebuilt.
        /// </summary>
        public int XAxisMarkCount
        {
            get { return xAxisMarkCount; }
            set { xAxisMarkCount = value; }
        }

        /// <summary>
        /// 修改Y轴刻度数量
        /// </summary>
        /// <param name="Number"></param>
        public void RefactorYAsisMarkNum(int Number)
        {
            // An unchanged count returns before any redraw, so repeating the same number costs
            // nothing.
            if (Number == yAxisMarkCount)
            {
                return;
            }
            // The count must be at least 1, since tick spacing divides by it.
            if (Number < 1)
            {
                WelvarixMessageBoxs.Show("Y轴最大数值不得小于1");
                return;
            }
            // Marks are rebuilt before labels because AddAxisMarkLabel takes each label's position
            // from the mark at the matching index. Grid lines keep the old count until AddGridLine
            // runs again.
            yAxisMarkCount = Number;
            AddAxisMark();
            AddAxisMarkLabel();
        }
        /// <summary>
        /// Y轴刻度数量
        /// </summary>
        private int yAxisMarkCount;
        /// <summary>
        /// Plain accessor for the Y tick count, with no check and no redraw. RefactorYAsisMarkNum
        /// and the menu box are the checked ways to change it.
        /// </summary>
        public int YAxisMarkCount
        {
            get { return yAxisMarkCount; }
            set { yAxisMarkCount = value; }
        }

        /// <summary>
        /// 修改X轴刻度数量
        /// </summary>
        /// <param name="Number"></param>
        public void RefactorXAsisMarkNum(int Number)
        {
            // Same rule as the Y variant: an equal count does nothing.
            if (Number == xAxisMarkCount)
            {
                return;
            }
            if (Number < 1)
            {
                WelvarixMessageBoxs.Show("X轴最大数值不得小于1");
                return;
            }
            // Marks first, then labels, for the same index reason as in RefactorYAsisMarkNum.
            xAxisMarkCount = Number;
            AddAxisMark();
            AddAxisMarkLabel();
        }
        /// <summary>
        /// 编辑器最多可以容纳的曲线数
        /// </summary>
        private int maxSplineNumber;
        /// <summary>
        /// Defaults to int.MaxValue. Only UpdateContextMenu compares it with Items.Count, to decide
        /// whether to offer a new curve. AddCurve, LoadCurves and the data setters do not consult
        /// it.
        /// </summary>
        public int MaxSplineNumber
        {
            get { return maxSplineNumber; }
            set { maxSplineNumber = value; }
        }

        /// <summary>
        /// 控制编辑点的大小
        /// </summary>
        private double editPointSize;
        /// <summary>
        /// Width and height of each thumb in pixels, default 10. It is read when a thumb is
        /// created, so thumbs already on the canvas keep their size until rebuilt. The centring
        /// offsets in ShowCurveEditPoint and CreateEditPoint use half of it.
        /// </summary>
        public double EditPointSize
        {
            get { return editPointSize; }
            set { editPointSize = value; }
        }

        /// <summary>
        /// 编辑区域内边距
        /// </summary>
        private Thickness innerPadding;
        /// <summary>
        /// Gap between the editor canvas edge and the plot, default 50 on every side.
        /// InitCanvasData subtracts it from the control size and uses its Left and Top as the
        /// plot's offset. GetOriginPointInEditor adds them back to place the origin in editor
        /// coordinates.
        /// </summary>
        public Thickness InnerPadding
        {
            get { return innerPadding; }
            set { innerPadding = value; }
        }
        /// <summary>
        /// 当前界面最大值
        /// </summary>
        private SplinePoint maxPoint;
        /// <summary>
        /// Largest user value shown on each axis, default (240, 240). InitCanvasData divides the
        /// plot size by it to get axasScale, and the tick labels are fractions of it. Setting it
        /// here does not rescale; the next InitCanvasData picks it up.
        /// </summary>
        public SplinePoint MaxPoint
        {
            get { return maxPoint; }
            set { maxPoint = value; }
        }

        /// <summary>
        ///修改Y轴最大数值
        /// </summary>
        /// <param name="Value"></param>
        public void RefactorYAsisMaxValue(double Value)
        {
            SplinePoint pScreenMax = GetScreenMaxPoint();
            pScreenMax = ScreenToCoordinate(pScreenMax);
            // A value of 0 is ignored because the scale divides by maxPoint.
            if (Value == maxPoint.Y || Value == 0)
            {
                return;
            }
            // Any nonzero value is taken here, without the on-screen lower limit that the menu box
            // applies. UpdateCoordinate then rescales the curves and the axes.
            maxPoint.Y = Value;
            UpdateCoordinate();
         }
        /// <summary>
        ///修改X轴最大数值
        /// </summary>
        /// <param name="Value"></param>
        public void RefactorXAsisMaxValue(double Value)
        {
            SplinePoint pScreenMax = GetScreenMaxPoint();
            pScreenMax = ScreenToCoordinate(pScreenMax);
            // Mirrors RefactorYAsisMaxValue for X: equal or zero values are ignored.
            if (Value == maxPoint.X || Value == 0)
            {
                return;
            }

            // UpdateCoordinate converts each Path to user values with the old scale before
            // adopting this maximum, then converts it back to pixels.
            maxPoint.X = Value;
            UpdateCoordinate();
        }

        //此处控制坐标轴X轴两端的长度
        private int scaleUnit = 10;
        /// <summary>
        /// X坐标轴标识位置
        /// </summary>
        private AxisMarkLabePosition xAxisMarkLablePos = AxisMarkLabePosition.Default;
        /// <summary>
        /// Where X labels go. Top puts them above the plot, Bottom below it, and any other value,
        /// including Default, puts them 10 pixels below each tick.
        /// </summary>
        public AxisMarkLabePosition XAxisMarkLablePos
        {
            get { return xAxisMarkLablePos; }
            set { xAxisMarkLablePos = value; }
        }

        /// <summary>
        /// Y坐标轴标识位置
        /// </summary>
        private AxisMarkLabePosition yAxisMarkLablePos = AxisMarkLabePosition.Default;
        /// <summary>
        /// Where Y labels go. Left aligns them against the plot's left edge, Right starts them just
        /// past its right edge, and any other value places them left of each tick using the same
        /// width estimate.
        /// </summary>
        public AxisMarkLabePosition YAxisMarkLablePos
        {
            get { return yAxisMarkLablePos; }
            set { yAxisMarkLablePos = value; }
        }

        /// <summary>
        /// 是否显示坐标轴
        /// </summary>
        private bool isShowAxis;
        /// <summary>
        /// The display flags are read by the UpdateCoordinateUI calls. Setting them through these
        /// properties changes nothing on screen until such a call or a resize.
        /// </summary>
        public bool IsShowAxis
        {
            get { return isShowAxis; }
            set { isShowAxis = value; }
        }

        /// <summary>
        /// 是否显示坐标轴刻度
        /// </summary>
        private bool isShowAxisMark;
        /// <summary>
        /// Read by UpdateAxisMarkUI and UpdateAxisMarkLabelUI. When false, marks that labels need
        /// are still created but made transparent.
        /// </summary>
        public bool IsShowAxisMark
        {
            get { return isShowAxisMark; }
            set { isShowAxisMark = value; }
        }

        /// <summary>
        /// 是否显示坐标轴刻度标签
        /// </summary>
        private bool isShowAxisMarkLabel;
        /// <summary>
        /// Read by UpdateAxisMarkLabelUI and shown as the check state of the value-labels menu
        /// entry.
        /// </summary>
        public bool IsShowAxisMarkLabel
        {
            get { return isShowAxisMarkLabel; }
            set { isShowAxisMarkLabel = value; }
        }

        /// <summary>
        /// 是否显示界面边框
        /// </summary>
        private bool isShowBorder;
        public bool IsShowBorder
        {
            get { return isShowBorder; }
            set { isShowBorder = value; }
        }

        /// <summary>
        /// 允许创建新曲线
        /// </summary>
        private bool isAllowAddCurve;
        /// <summary>
        /// Together with MaxSplineNumber, decides whether UpdateContextMenu offers the new-curve
        /// entry. Curves added through code are not affected.
        /// </summary>
        public bool IsAllowAddCurve
        {
            get { return isAllowAddCurve; }
            set { isAllowAddCurve = value; }
        }

        /// <summary>
        /// 是否显示曲线列表
        /// </summary>
        private bool isEnableSplineList;

        /// <summary>
        /// When true, the context menu lists every committed curve, and hovering an entry selects
        /// that curve.
        /// </summary>
        public bool IsEnableSplineList
        {
            get { return isEnableSplineList; }
            set { isEnableSplineList = value; }
        }

        /// <summary>
        /// When false, the curve list entries get a read-only suffix and no click handler, so the
        /// data dialog cannot be opened from them.
        /// </summary>
        private bool isEnableSplineDataEditor;
        /// <summary>
        /// 是否可以编辑生成的数据
        /// </summary>
        public bool IsEnableSplineDataEditor
        {
            get { return isEnableSplineDataEditor; }
            set { isEnableSplineDataEditor = value; }
        }

        /// <summary>
        /// 坐标轴标记边框样式
        /// </summary>
        private Thickness editorBorderThickness = new Thickness(1);
        public Thickness EditorBorderThickness
        {
            get { return editorBorderThickness; }
            set { editorBorderThickness = value; }
        }

        /// <summary>
        /// 坐标轴边框颜色
        /// </summary>
        private Brush editorBorderBrush = Brushes.Blue;
        public Brush EditorBorderBrush
        {
            get { return editorBorderBrush; }
            set { editorBorderBrush = value; }
        }

        /// <summary>
        /// 坐标轴GridLine颜色
        /// </summary>
        private Brush gridLineBorderBrush = Brushes.Gray;
        /// <summary>
        /// Stroke for grid lines. Lines already drawn keep the brush they were created with until
        /// AddGridLine runs again.
        /// </summary>
        public Brush GridLineBorderBrush
        {
            get { return gridLineBorderBrush; }
            set { gridLineBorderBrush = value; }
        }

        /// <summary>
        /// 编辑器状态
        /// </summary>
        private EditorState editorState;
        /// <summary>
        /// 坐标轴缩放比例
        /// </summary>
        private SplinePoint axasScale;
        /// <summary>
        /// 编辑区域画布
        /// </summary>
        private Canvas editorCanvas = null;
        /// <summary>
        /// 坐标区域画布
        /// </summary>
        private Canvas coordinateCanvas = null;

        /// <summary>
        /// X轴
        /// </summary>
        private Line xAxis = new Line();
        /// <summary>
        /// Y轴
        /// </summary>
        private Line yAxis = new Line();
        /// <summary>
        /// 当前曲线 
        /// </summary>
        private Path currentPath = null;
        /// <summary>
        /// 坐标轴刻度
        /// </summary>
        private ObservableCollection<Line> axisMarks = new ObservableCollection<Line>();
        /// <summary>
        /// 坐标轴刻度文字
        /// </summary>
        private ObservableCollection<TextBlock> axisMarkLabels = new ObservableCollection<TextBlock>();

        /// <summary>
        /// Default None. UpdateCoordinate and the resize handler redraw the grid from it, and
        /// csGridStyle_Click changes it through the menu.
        /// </summary>
        private GridLineType gridlineType;
        public GridLineType GridlineType
        {
            get { return gridlineType; }
            set { gridlineType = value; }
        }
        /// <summary>
        /// 背景线
        /// </summary>
        private ObservableCollection<Line> gridLines = new ObservableCollection<Line>();

        /// <summary>
        /// 所有的编辑点
        /// </summary>
        private ObservableCollection<EditPointThumbControl> editorPoints = new ObservableCollection<EditPointThumbControl>();

        /// <summary>
        /// 当前的所有的样条曲线集合
        /// </summary>
        private SplineCollection CurveItems = new SplineCollection();

        /// <summary>
        /// 样条曲线周围的墨块
        /// </summary>
        private Rectangle curveBorder = new Rectangle();

        /// <summary>
        /// 曲线坐标显示
        /// </summary>
        private TextBlock editorPointToolTip = null;

        /// <summary>
        /// Paths of committed curves, in the order they were added. Lookups between Items and
        /// CurveItems go only by Name, and GetPath and GetBackgroundCurve return the first match,
        /// so each curve name has to be unique.
        /// </summary>
        private ObservableCollection<Path> paths;
        private ObservableCollection<Path> Items
        {
            get { return paths; }
            set { paths = value; }
        }
        #endregion

        #region 公共属性

        /// <summary>
        /// 样条曲线集合
        /// </summary>
        public SplineCollection Splines
        {
            // Returns CurveItems itself, the same collection GetCurvesWithKeyPointOnly returns.
            // Its points are user coordinates, not pixels.
            get { return CurveItems; }
        }
        /// <summary>
        /// XmlIgnore keeps XmlSerializer from reading or writing this property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double[, ,] Curves2D
        {
            // Built from the stored key points, not from the drawn Path geometry.
            get { return CurveItems.To2DObjectArrayFixTail(); }
            set
            {
                // A null array is ignored, leaving the current curves and initialSplines as they
                // are.
                if (value != null)
                {
                    // Kept so that the Loaded handler can draw it when the control is not loaded
                    // yet, and so that ShowDefaultCurves can reload it later.
                    initialSplines = value;
                    if (this.IsLoaded)
                    {
                        // ClearAllCurves empties CurveItems again right after this Load, so what
                        // is drawn comes from the Load inside ShowDefaultCurves. Unlike Curves3D,
                        // this setter does not refit the axis maxima.
                        CurveItems.Load(initialSplines);
                        ClearAllCurves();
                        ShowDefaultCurves();
                    }
                }
            }
        }
        /// <summary>
        /// Serialized by the Value getter. Like Curves2D, it is read from the stored key points.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double[, ,] Curves3D
        {
            get { return CurveItems.To3DObjectArrayFixTail(); }
            set
            {
                if (value != null)
                {
                    // Stored for the same reasons as in Curves2D.
                    initialSplines = value;
                    if (this.IsLoaded)
                    {
                        // CurveItems is cleared by ClearAllCurves, so it is loaded after that call
                        // to keep the new data.
                        ClearAllCurves();
                        CurveItems.Load(initialSplines);
                        if (CurveItems.Count != 0)
                        {
                            // The axis maxima are refit to the loaded data before drawing, and
                            // only when there is something to fit.
                            RefactorAxisValue(CurveItems);
                        }
                        ShowDefaultCurves();
                    }
                }
            }
        }
        /// <summary>
        /// Last array given to Curves2D or Curves3D. ShowDefaultCurves reloads CurveItems from it
        /// every time it runs, and the Value setter resets it to null before parsing.
        /// </summary>
        private double[, ,] initialSplines;
        #endregion

        #region 构造函数

        /// <summary>
        /// Sets field defaults only. The canvases do not exist until OnApplyTemplate, so methods
        /// that touch them must not run before the template is applied.
        /// </summary>
        public SplineEditor()
        {
            xAxisMarkCount = 5;
            yAxisMarkCount = 5;
            maxSplineNumber = int.MaxValue;
            editPointSize = 10;
            maxPoint = new SplinePoint(240, 240);
            xAxisMarkLablePos = AxisMarkLabePosition.Default;
            yAxisMarkLablePos = AxisMarkLabePosition.Default;
            // CanNotAddPoint is the idle state, in which clicks select or deselect curves.
            // NewCurve_Click switches to CanAddPoint and ContinueDrawCurve_Click to
            // ContinueAddPoint, and CommitEditing returns to this state.
            editorState = EditorState.CanNotAddPoint; ;
            // A placeholder scale of one pixel per unit, used until InitCanvasData computes the
            // real one.
            axasScale = new SplinePoint(1, 1);
            isShowAxis = true;
            isShowAxisMark = true;
            isShowAxisMarkLabel = true;
            isAllowAddCurve = true;
            isShowBorder = false;
            isEnableSplineList = false;
            isEnableSplineDataEditor = true;
            gridlineType = GridLineType.None;
            // One TextBlock is shared by every thumb. It is moved onto and off the coordinate
            // canvas as the pointer enters and leaves thumbs.
            editorPointToolTip = new TextBlock();
            editorPointToolTip.Foreground = Brushes.Blue;
            Items = new ObservableCollection<Path>();
            InnerPadding = new Thickness(50);
        }

        /// <summary>
        /// Both template parts must be Canvases with these names, since coordinateCanvas is used
        /// right away to attach the click handlers. Because Loaded and SizeChanged are attached
        /// here, they run only after the canvases have been found.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            editorCanvas = Template.FindName("PART_EditorCanvas", this) as Canvas;
            coordinateCanvas = Template.FindName("PART_CoordinateCanvas", this) as Canvas;
            // Left clicks add points while drawing and clear the selection otherwise. Right clicks
            // commit a drawing or build the context menu.
            coordinateCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(coordinateCanvas_MouseLeftButtonDown);
            coordinateCanvas.MouseRightButtonDown += new MouseButtonEventHandler(coordinateCanvas_MouseRightButtonDown);
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(UserControl_SizeChanged);
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 使用名称检查一条曲线是否存在，如存在则返回该曲线
        /// </summary>
        /// <param name="pathName">曲线名称</param>
        /// <returns></returns>
        public Path GetPath(string pathName)
        {
            // Linear search over committed paths only. A curve still being drawn is not in Items,
            // so it is not found.
            Path path = null;
            foreach (Path p in Items)
            {
                if (p.Name == pathName)
                {
                    path = p;
                    break;
                }
            }
            return path;
        }
        /// <summary>
        /// 设置曲线是否高亮
        /// </summary>
        /// <param name="path">曲线对象</param>
        /// <param name="strokeThickness">曲线宽度</param>
        public void SetPathHilight(Path path, int strokeThickness)
        {
            // Matches by Name, so a different Path object with the same name gets the highlight.
            // Every other path is reset to the normal look, and currentPath is not changed.
            if (path == null) return;
            foreach (Path p in Items)
            {
                if (p.Name == path.Name)
                {
                    p.StrokeThickness = strokeThickness;
                    p.Stroke = Brushes.Red;
                }
                else
                {
                    p.StrokeThickness = 1;
                    p.Stroke = Brushes.Black;
                }
            }
        }
        /// <summary>
        /// 设置曲线是否高亮
        /// </summary>
        /// <param name="CurveName">曲线名称</param>
        /// <param name="Width">曲线宽度</param>
        public void SetCurveHilight(string CurveName, int Width)
        {
            // Unknown names are ignored.
            Path path = GetPath(CurveName);
            if (path != null)
            {
                SetPathHilight(path, Width);
            }
        }
        /// <summary>
        /// 取消曲线的高亮
        /// </summary>
        /// <param name="CurveName"></param>
        public void CancelCurveHilight(string CurveName)
        {
            // Besides restoring the stroke, CancelPathHilight removes all thumbs and the frame,
            // whichever curve they belong to.
            Path path = GetPath(CurveName);
            if (path != null)
            {
                CancelPathHilight(path);
            }
        }


        /// <summary>
        /// Each Path must hold a PathGeometry whose first figure has a PolyLineSegment as its first
        /// segment, the layout NewCurve_Click creates. Passed through ScreenToCoordinate, the
        /// result gives the largest user X and Y on screen, which the maximum-value boxes use as a
        /// lower limit.
        /// </summary>
        public SplinePoint GetScreenMaxPoint()
        {
            // Screen Y grows downward, so the highest point on screen is the smallest Y. The seed
            // is (MinValue, MaxValue). With no paths that seed is returned unchanged.
            SplinePoint MaxPoint = new SplinePoint(double.MinValue, double.MaxValue);
            foreach (Path path in Items)
            {
                PathGeometry pg = path.Data as PathGeometry;
                PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;

                if (pg.Figures[0].StartPoint.X > MaxPoint.X) MaxPoint.X = pg.Figures[0].StartPoint.X;
                if (pg.Figures[0].StartPoint.Y < MaxPoint.Y) MaxPoint.Y = pg.Figures[0].StartPoint.Y;
                foreach (Point p in pls.Points)
                {
                    if (p.X > MaxPoint.X) MaxPoint.X = p.X;
                    if (p.Y < MaxPoint.Y) MaxPoint.Y = p.Y;
                }

            }
            return MaxPoint;
        }
        /// <summary>
        /// Passed through ScreenToCoordinate, this gives the smallest user X and Y on screen, and
        /// the switches to LeftCenter test its X. With no paths the seed (MaxValue, MinValue) is
        /// returned.
        /// </summary>
        public SplinePoint GetScreenMinPoint()
        {
            // This mirrors GetScreenMaxPoint: the lowest point on screen has the largest Y.
            SplinePoint MinPoint = new SplinePoint(double.MaxValue, double.MinValue);
            foreach (Path path in Items)
            {
                PathGeometry pg = path.Data as PathGeometry;
                PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
                if (pg.Figures[0].StartPoint.X < MinPoint.X) MinPoint.X = pg.Figures[0].StartPoint.X;
                if (pg.Figures[0].StartPoint.Y > MinPoint.Y) MinPoint.Y = pg.Figures[0].StartPoint.Y;
                foreach (Point p in pls.Points)
                {
                    if (p.X < MinPoint.X) MinPoint.X = p.X;
                    if (p.Y > MinPoint.Y) MinPoint.Y = p.Y;
                }
            }
            return MinPoint;
        }

        /// <summary>
        /// Reads the stored user points rather than pixels, so it also covers a curve still being
        /// drawn. With no splines it returns (MinValue, MinValue).
        /// </summary>
        public SplinePoint GetUserMaxPoint()
        {
            SplinePoint MaxPoint = new SplinePoint(double.MinValue, double.MinValue);
            foreach (Spline items in CurveItems)
            {
                double x = items.GetMaxXValue();
                double y = items.GetMaxYValue();
                if (x > MaxPoint.X) MaxPoint.X = x;
                if (y > MaxPoint.Y) MaxPoint.Y = y;
            }
            return MaxPoint;
        }
        /// <summary>
        /// With no splines it returns (MaxValue, MaxValue), so the non-negative checks in the
        /// origin switches pass on an empty editor.
        /// </summary>
        public SplinePoint GetUserMinPoint()
        {
            SplinePoint MinPoint = new SplinePoint(double.MaxValue, double.MaxValue);
            foreach (Spline items in CurveItems)
            {
                double x = items.GetMinXValue();
                double y = items.GetMinYValue();
                if (x < MinPoint.X) MinPoint.X = x;
                if (y < MinPoint.Y) MinPoint.Y = y;
            }
            return MinPoint;
        }

        /// <summary>
        /// 获取曲线最大的屏幕坐标
        /// </summary>
        /// <param name="CurveName">曲线名称</param>
        /// <returns></returns>
        public SplinePoint GetCurveMaxScreenPoint(string CurveName)
        {
            // An unknown name returns this (MinValue, MinValue) seed rather than null.
            SplinePoint MaxPoint = new SplinePoint(double.MinValue, double.MinValue);
            Path path = GetPath(CurveName);
            if (path == null) return MaxPoint;
            return GetCurveMaxScreenPoint(path);
        }
        /// <summary>
        /// 获取曲线最小的屏幕坐标
        /// </summary>
        /// <param name="CurveName">曲线名称</param>
        /// <returns></returns>
        public SplinePoint GetCurveMinScreenPoint(string CurveName)
        {
            // An unknown name returns (MaxValue, MaxValue).
            SplinePoint MinPoint = new SplinePoint(double.MaxValue, double.MaxValue);
            Path path = GetPath(CurveName);
            if (path != null)
            {
                return GetCurveMinScreenPoint(path);
            }
            return MinPoint;
        }


        /// <summary>
        /// 将身临的屏幕坐标转换为用户坐标系下的坐标
        /// </summary>
        /// <param name="screenPoint">屏幕坐标</param>
        /// <returns></returns>
        public SplinePoint ScreenToCoordinate(SplinePoint screenPoint)
        {
            // Canvas Y grows downward while user Y grows upward, so every branch flips Y around
            // the origin row. Results are rounded to 2 decimals, so a round trip through
            // CoordinateToScreen can shift a point by up to 0.005 user units.
            SplinePoint point = new SplinePoint();
            // The canvas Width and Height read here are the values InitCanvasData assigns, and
            // axasScale must come from that same call. Otherwise the result uses a stale layout.
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
                // Example: canvas height 300 and maxPoint.Y 240 give axasScale.Y 1.25, so screen Y
                // 50 becomes (300 - 50) / 1.25 = 200.
                SplinePoint originPoint = new SplinePoint(0, coordinateCanvas.Height);
                point.X = Math.Round((screenPoint.X / axasScale.X), 2);
                point.Y = Math.Round((originPoint.Y - screenPoint.Y) / axasScale.Y, 2);
            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                // Each quadrant branch yields the same signed value as (screen - origin) / scale.
                // Example: a 600 x 300 plot with maxPoint (240, 240) gives axasScale.X = 600 / 480
                // = 1.25. Screen X 150 lies left of origin 300, so X = -(300 - 150) / 1.25 = -120.
                SplinePoint originPoint = new SplinePoint(coordinateCanvas.Width / 2, coordinateCanvas.Height / 2);
                if (screenPoint.X >= originPoint.X && screenPoint.Y <= originPoint.Y)
                {
                    point.X = Math.Round((screenPoint.X - originPoint.X) / axasScale.X, 2);
                    point.Y = Math.Round((originPoint.Y - screenPoint.Y) / axasScale.Y, 2);
                }
                else if (screenPoint.X < originPoint.X && screenPoint.Y <= originPoint.Y)
                {
                    point.X = -Math.Round((originPoint.X - screenPoint.X) / axasScale.X, 2);
                    point.Y = Math.Round((originPoint.Y - screenPoint.Y) / axasScale.Y, 2);
                }
                else if (screenPoint.X < originPoint.X && screenPoint.Y > originPoint.Y)
                {
                    point.X = -Math.Round((originPoint.X - screenPoint.X) / axasScale.X, 2);
                    point.Y = -Math.Round((screenPoint.Y - originPoint.Y) / axasScale.Y, 2);
                }
                else if (screenPoint.X >= originPoint.X && screenPoint.Y > originPoint.Y)
                {
                    point.X = Math.Round((screenPoint.X - originPoint.X) / axasScale.X, 2);
                    point.Y = -Math.Round((screenPoint.Y - originPoint.Y) / axasScale.Y, 2);
                }

            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                // Only the right half-plane is mapped here. A screen point left of the origin
                // matches no branch and comes back as (0, 0).
                SplinePoint originPoint = new SplinePoint(0, coordinateCanvas.Height / 2);
                if (screenPoint.X >= originPoint.X && screenPoint.Y <= originPoint.Y)
                {
                    point.X = Math.Round((screenPoint.X - originPoint.X) / axasScale.X, 2);
                    point.Y = Math.Round((originPoint.Y - screenPoint.Y) / axasScale.Y, 2);
                }
                else if (screenPoint.X >= originPoint.X && screenPoint.Y > originPoint.Y)
                {
                    point.X = Math.Round((screenPoint.X - originPoint.X) / axasScale.X, 2);
                    point.Y = -Math.Round((screenPoint.Y - originPoint.Y) / axasScale.Y, 2);
                }
            }

            return point;
        }
        /// <summary>
        /// 将一点的坐标系下的坐标转换为屏幕坐标
        /// </summary>
        /// <param name="coordinatePoint"></param>
        /// <returns></returns>
        public SplinePoint CoordinateToScreen(SplinePoint coordinatePoint)
        {
            SplinePoint point = new SplinePoint();
            // This is the inverse of ScreenToCoordinate without the rounding. The scale comes from
            // InitCanvasData, so that must run first for the result to match the current canvas
            // size.
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
                // Example: with axasScale (2.5, 1.25) on a 300 high plot, user (48, 120) maps to
                // (120, 300 - 150) = (120, 150).
                SplinePoint originPoint = new SplinePoint(0, coordinateCanvas.Height);
                point.X = coordinatePoint.X * axasScale.X;
                point.Y = originPoint.Y - coordinatePoint.Y * axasScale.Y;
            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                // For points inside the plot, the value inside Math.Abs is never negative, so Abs
                // does not change it. Example: with origin (300, 150), X scale 1.25 and Y scale
                // 300 / 480 = 0.625, user (-120, 60) maps to X = 300 - 150 = 150 and Y = 150 -
                // 37.5 = 112.5.
                SplinePoint originPoint = new SplinePoint(coordinateCanvas.Width / 2, coordinateCanvas.Height / 2);
                if (coordinatePoint.X >= 0 && coordinatePoint.Y >= 0)
                {
                    point.X = Math.Abs(originPoint.X + Math.Abs(coordinatePoint.X) * axasScale.X);
                    point.Y = Math.Abs(originPoint.Y - Math.Abs(coordinatePoint.Y) * axasScale.Y);
                }
                else if (coordinatePoint.X < 0 && coordinatePoint.Y >= 0)
                {
                    point.X = Math.Abs(originPoint.X - Math.Abs(coordinatePoint.X) * axasScale.X);
                    point.Y = Math.Abs(originPoint.Y - Math.Abs(coordinatePoint.Y) * axasScale.Y);
                }
                else if (coordinatePoint.X < 0 && coordinatePoint.Y < 0)
                {
                    point.X = Math.Abs(originPoint.X - Math.Abs(coordinatePoint.X) * axasScale.X);
                    point.Y = Math.Abs(originPoint.Y + Math.Abs(coordinatePoint.Y) * axasScale.Y);
                }
                else if (coordinatePoint.X >= 0 && coordinatePoint.Y < 0)
                {
                    point.X = Math.Abs(originPoint.X + Math.Abs(coordinatePoint.X) * axasScale.X);
                    point.Y = Math.Abs(originPoint.Y + Math.Abs(coordinatePoint.Y) * axasScale.Y);
                }

            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                // Only X >= 0 is handled. A negative X matches no branch and returns the point as
                // new SplinePoint() created it.
                SplinePoint originPoint = new SplinePoint(0, coordinateCanvas.Height / 2);
                if (coordinatePoint.X >= 0 && coordinatePoint.Y >= 0)
                {
                    point.X = Math.Abs(originPoint.X + Math.Abs(coordinatePoint.X) * axasScale.X);
                    point.Y = Math.Abs(originPoint.Y - Math.Abs(coordinatePoint.Y) * axasScale.Y);
                }
                else if (coordinatePoint.X >= 0 && coordinatePoint.Y < 0)
                {
                    point.X = Math.Abs(originPoint.X + Math.Abs(coordinatePoint.X) * axasScale.X);
                    point.Y = Math.Abs(originPoint.Y + Math.Abs(coordinatePoint.Y) * axasScale.Y);
                }
            }
            return point;
        }

        /// <summary>
        /// 隐藏编辑点
        /// </summary>
        public void HidePathEditPoint()
        {
            // Takes every thumb in editorPoints off the canvas and forgets it. It does not touch
            // the frame or the tooltip.
            foreach (EditPointThumbControl control in editorPoints)
            {
                coordinateCanvas.Children.Remove(control);
            }
            editorPoints.Clear();
        }

        /// <summary>
        /// 隐藏曲线所有曲线点
        /// </summary>
        public void HideCurveEditPoint()
        {
            // Delegates to HidePathEditPoint, so every thumb is removed, whichever curve it
            // belongs to.
            HidePathEditPoint();
        }

        /// <summary>
        /// 显示曲线所有曲线点
        /// </summary>
        /// <param name="WelvarixLineName"></param>
        public void ShowCurveEditPoint(string WelvarixLineName)
        {
            // Thumbs are built from the stored user points, so they sit on the key points rather
            // than on the drawn curve. Clearing editorPoints forgets old thumbs without taking
            // them off the canvas, so HidePathEditPoint must run before this. An unknown name
            // leaves no thumbs.
            editorPoints.Clear();
            Spline EditorCurve = CurveItems.GetSpline(WelvarixLineName);
            if (EditorCurve == null) return;

            for (int i = 0; i < EditorCurve.Count; i++)
            {
                EditPointThumbControl editPoint = new EditPointThumbControl();
                editPoint.Width = EditPointSize;
                editPoint.Height = EditPointSize;
                // Tag holds the point's index in the spline, which the drag, hover and right-click
                // handlers read back with Convert.ToInt32. The Name only has to be a valid element
                // name.
                editPoint.Name = "SplinePoint" + i.ToString();
                editPoint.Tag = i;
                // These handlers look the spline up through currentPath, so the curve shown here
                // has to be currentPath when the user touches a thumb.
                editPoint.DragDelta += new DragDeltaEventHandler(editorPoint_DragDelta);
                editPoint.MouseEnter += new MouseEventHandler(editorPoint_MouseEnter);
                editPoint.MouseLeave += new MouseEventHandler(editorPoint_MouseLeave);
                editPoint.MouseRightButtonDown += new MouseButtonEventHandler(editorPoint_MouseRightButtonDown);
                coordinateCanvas.Children.Add(editPoint);
                // Each thumb is centred on its point by shifting it up and left by half its size.
                // The drag handler adds the same half back to recover the centre.
                SplinePoint point = CoordinateToScreen(EditorCurve[i]);
                Canvas.SetLeft(editPoint, point.X - editPoint.Width / 2);
                Canvas.SetTop(editPoint, point.Y - editPoint.Height / 2);
                editorPoints.Add(editPoint);
            }
        }

        /// <summary>
        /// 在屏幕坐标下显示一个编辑点
        /// </summary>
        /// <param name="point"></param>
        private void ShowPointEditPoint(SplinePoint point, string pointName)
        {
            EditPointThumbControl editPoint = new EditPointThumbControl();
            editPoint.Width = EditPointSize;
            editPoint.Height = EditPointSize;
            editPoint.Name = "SplinePoint" + pointName;
            editPoint.DragDelta += new DragDeltaEventHandler(editorPoint_DragDelta);
            editPoint.MouseEnter += new MouseEventHandler(editorPoint_MouseEnter);
            editPoint.MouseLeave += new MouseEventHandler(editorPoint_MouseLeave);
            coordinateCanvas.Children.Add(editPoint);
            Canvas.SetLeft(editPoint, point.X - editPoint.Width / 2);
            Canvas.SetTop(editPoint, point.Y - editPoint.Height / 2);
            editorPoints.Add(editPoint);
        }

        /// <summary>
        /// 在屏幕坐标下显示一个对象点
        /// </summary>
        /// <param name="point"></param>
        public void CreateEditPoint(SplinePoint point)
        {
            // Used while drawing. The point is already in screen pixels, and its Index becomes the
            // Tag. No right-click handler is attached, so these thumbs get the point menu only
            // after ShowCurveEditPoint rebuilds them.
            EditPointThumbControl editPoint = new EditPointThumbControl();
            editPoint.Width = EditPointSize;
            editPoint.Height = EditPointSize;
            editPoint.DragDelta += new DragDeltaEventHandler(editorPoint_DragDelta);
            editPoint.MouseEnter += new MouseEventHandler(editorPoint_MouseEnter);
            editPoint.MouseLeave += new MouseEventHandler(editorPoint_MouseLeave);
            editPoint.Tag = point.Index;
            coordinateCanvas.Children.Add(editPoint);
            Canvas.SetLeft(editPoint, point.X - editPoint.Width / 2);
            Canvas.SetTop(editPoint, point.Y - editPoint.Height / 2);
            editorPoints.Add(editPoint);
        }

        /// <summary>
        /// 隐藏拖拽墨块
        /// </summary>
        public void HideCurveMoveMark()
        {
            // The frame is one reused Rectangle, so removing it is all that hiding needs.
            coordinateCanvas.Children.Remove(curveBorder);
        }
        /// <summary>
        /// 显示当前曲线的编辑点
        /// </summary>
        /// <param name="CurveName">曲线名称</param>
        public void ShowCurveMoveMark(string CurveName)
        {
            // Shows the named curve's thumbs through ShowCurveEditPoint; the rounded frame itself
            // is drawn by the Path overload. Unknown names do nothing.
            Path path = GetPath(CurveName);
            if (path != null)
            {
                ShowCurveEditPoint(path.Name);
            }
        }

        /// <summary>
        /// 隐藏坐标系
        /// </summary>
        public void ClearAxis()
        {
            // Removes the two reused axis lines from the editor canvas. The Line objects are kept
            // for AddAxis.
            editorCanvas.Children.Remove(xAxis);
            editorCanvas.Children.Remove(yAxis);
        }

        /// <summary>
        /// 添加坐标系
        /// </summary>
        public void AddAxis()
        {
            // The same two Line instances are reused, and a WPF element can have only one parent,
            // so they are taken off before being added again.
            ClearAxis();
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
                // Axes live on the editor canvas, so their coordinates include the plot's
                // Canvas.Left and Canvas.Top from InitCanvasData. Example for LeftBottom with
                // padding 50 and a 600 x 300 plot: the X axis runs from 50 to 670 at y 351, and
                // the Y axis runs from 351 up to 30.
                xAxis.X1 = Canvas.GetLeft(coordinateCanvas);
                xAxis.X2 = xAxis.X1 + coordinateCanvas.Width + scaleUnit * 2;
                // The X axis sits 1 pixel below the plot so that its stroke does not cover the
                // bottom row.
                xAxis.Y1 = xAxis.Y2 = Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + 1;
                xAxis.StrokeThickness = 2;
                xAxis.Stroke = Brushes.Black;
                yAxis.X2 = yAxis.X1 = xAxis.X1;
                yAxis.Y1 = xAxis.Y1;
                yAxis.Y2 = Canvas.GetTop(coordinateCanvas) - scaleUnit * 2;
                yAxis.StrokeThickness = 2;
                yAxis.Stroke = Brushes.Black;
            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                // For a centred origin, both axes extend 20 pixels past every edge of the plot and
                // cross at its middle.
                xAxis.X1 = Canvas.GetLeft(coordinateCanvas) - scaleUnit * 2;
                xAxis.X2 = xAxis.X1 + coordinateCanvas.Width + scaleUnit * 4;
                xAxis.Y1 = xAxis.Y2 = Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height / 2;
                xAxis.StrokeThickness = 2;
                xAxis.Stroke = Brushes.Black;
                yAxis.X2 = yAxis.X1 = Canvas.GetLeft(coordinateCanvas) + coordinateCanvas.Width / 2;
                yAxis.Y1 = Canvas.GetTop(coordinateCanvas) - scaleUnit * 2;
                yAxis.Y2 = Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + scaleUnit * 2;
                yAxis.StrokeThickness = 2;
                yAxis.Stroke = Brushes.Black;
            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                // The X axis crosses the vertical middle of the plot. The Y axis runs along its
                // left edge and extends 20 pixels past the top and the bottom.
                xAxis.X1 = Canvas.GetLeft(coordinateCanvas);
                xAxis.X2 = xAxis.X1 + coordinateCanvas.Width + scaleUnit * 2;
                xAxis.Y1 = xAxis.Y2 = Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height / 2;
                xAxis.StrokeThickness = 2;
                xAxis.Stroke = Brushes.Black;
                yAxis.X2 = yAxis.X1 = xAxis.X1;
                yAxis.Y1 = Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + scaleUnit * 2;
                yAxis.Y2 = Canvas.GetTop(coordinateCanvas) - scaleUnit * 2;
                yAxis.StrokeThickness = 2;
                yAxis.Stroke = Brushes.Black;
            }

            editorCanvas.Children.Add(xAxis);
            editorCanvas.Children.Add(yAxis);
        }

        /// <summary>
        /// 隐藏坐标轴刻度
        /// </summary>
        public void ClearAxisMark()
        {
            // Removes the tick lines from the editor canvas and empties axisMarks, which must be
            // rebuilt before any labels are read from it.
            foreach (Line line in axisMarks)
            {
                editorCanvas.Children.Remove(line);
            }
            axisMarks.Clear();
        }

        /// <summary>
        /// 添加坐标轴刻度
        /// </summary>
        public void AddAxisMark()
        {
            // Marks are appended in a fixed order that AddAxisMarkLabel indexes into. LeftBottom:
            // X then Y. Center: +X, -X, +Y, -Y. LeftCenter: X, +Y, -Y. Changing this order
            // mislabels ticks.
            ClearAxisMark();
            // Ticks are 5 pixel lines drawn up from the X axis and right from the Y axis. The
            // LeftBottom branch measures from the axis lines, so AddAxis must have run for the
            // current layout. The other branches measure from GetOriginPointInEditor.
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
                for (int i = 1; i <= xAxisMarkCount; i++)
                {
                    Line line = new Line();
                    // The axis line is 2 * scaleUnit longer than the plot, so that overhang is
                    // removed before dividing. Example: a 600 wide plot with 5 marks puts a tick
                    // every 120 pixels.
                    line.X1 = line.X2 = xAxis.X1 + ((xAxis.X2 - xAxis.X1 - scaleUnit * 2) / xAxisMarkCount) * i;
                    line.Y1 = xAxis.Y1;
                    line.Y2 = line.Y1 - 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
                for (int i = 1; i <= yAxisMarkCount; i++)
                {
                    Line line = new Line();
                    // The Y span is the axis length minus its 20 pixel overhang. With a 300 high
                    // plot that is 321 - 20 = 301 pixels, the extra one coming from the X axis
                    // offset, so 5 ticks sit 60.2 apart.
                    line.Y1 = line.Y2 = yAxis.Y1 - ((yAxis.Y1 - yAxis.Y2 - scaleUnit * 2) / yAxisMarkCount) * i;
                    line.X1 = yAxis.X1;
                    line.X2 = line.X1 + 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                // The origin in editor coordinates: the plot middle shifted by InnerPadding.
                SplinePoint originPoint = GetOriginPointInEditor();
                for (int i = 1; i <= xAxisMarkCount; i++)
                {
                    Line line = new Line();
                    // On a centered origin each half-axis spans half the plot. Example: 600 wide
                    // with 5 marks gives ticks every 60 pixels on each side.
                    line.X1 = line.X2 = originPoint.X + coordinateCanvas.Width / 2 / xAxisMarkCount * i;
                    line.Y1 = originPoint.Y;
                    line.Y2 = originPoint.Y - 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
                // Negative X ticks are appended after all positive ones, which is the order
                // AddAxisMarkLabel expects.
                for (int i = 1; i <= xAxisMarkCount; i++)
                {
                    Line line = new Line();
                    line.X1 = line.X2 = originPoint.X - coordinateCanvas.Width / 2 / xAxisMarkCount * i;
                    line.Y1 = originPoint.Y;
                    line.Y2 = originPoint.Y - 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
                for (int i = 1; i <= yAxisMarkCount; i++)
                {
                    Line line = new Line();
                    // Positive Y ticks go up from the origin, and each half of the height holds
                    // yAxisMarkCount ticks.
                    line.Y1 = line.Y2 = originPoint.Y - coordinateCanvas.Height / 2 / yAxisMarkCount * i;
                    line.X1 = originPoint.X;
                    line.X2 = originPoint.X + 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
                // Negative Y ticks follow, going down from the origin.
                for (int i = 1; i <= yAxisMarkCount; i++)
                {
                    Line line = new Line();
                    line.Y1 = line.Y2 = originPoint.Y + coordinateCanvas.Height / 2 / yAxisMarkCount * i;
                    line.X1 = originPoint.X;
                    line.X2 = originPoint.X + 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                SplinePoint originPoint = GetOriginPointInEditor();
                for (int i = 1; i <= xAxisMarkCount; i++)
                {
                    Line line = new Line();
                    // With the origin on the left edge, the X ticks span the full width, as in
                    // LeftBottom.
                    line.X1 = line.X2 = originPoint.X + coordinateCanvas.Width / xAxisMarkCount * i;
                    line.Y1 = originPoint.Y;
                    line.Y2 = originPoint.Y - 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
                // Upper half first, then lower half, each with yAxisMarkCount ticks.
                for (int i = 1; i <= yAxisMarkCount; i++)
                {
                    Line line = new Line();
                    line.Y1 = line.Y2 = originPoint.Y - coordinateCanvas.Height / 2 / yAxisMarkCount * i;
                    line.X1 = originPoint.X;
                    line.X2 = originPoint.X + 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
                for (int i = 1; i <= yAxisMarkCount; i++)
                {
                    Line line = new Line();
                    line.Y1 = line.Y2 = originPoint.Y + coordinateCanvas.Height / 2 / yAxisMarkCount * i;
                    line.X1 = originPoint.X;
                    line.X2 = originPoint.X + 5;
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    editorCanvas.Children.Add(line);
                    axisMarks.Add(line);
                }
            }
        }

        /// <summary>
        /// 隐藏坐标轴文字
        /// </summary>
        public void ClearAxisMarkLabel()
        {
            // Removes every label TextBlock from the editor canvas and empties axisMarkLabels.
            foreach (TextBlock tbTemp in axisMarkLabels)
            {
                editorCanvas.Children.Remove(tbTemp);
            }
            axisMarkLabels.Clear();
        }
        /// <summary>
        /// 添加坐标轴文字
        /// </summary>
        public void AddAxisMarkLabel()
        {
            // This reads axisMarks by position, so AddAxisMark must have run with the same counts
            // and origin. Otherwise the indices can run past the list.
            ClearAxisMarkLabel();
            // Labels show evenly spaced fractions of maxPoint. They are placed with width
            // estimates from FontSize and character count rather than measured sizes.
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {

                for (int i = 0; i < xAxisMarkCount; ++i)
                {
                    // Label i belongs to the i-th X tick, which is in the first block of
                    // axisMarks.
                    Line line = axisMarks[i];
                    TextBlock text = new TextBlock();
                    // Label i is maxPoint.X / count * (i + 1). Example: max 240 with 5 marks gives
                    // 48, 96, 144, 192, 240.
                    text.Text = Math.Round((maxPoint.X / xAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    if (XAxisMarkLablePos == AxisMarkLabePosition.Top)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) - 15);
                        // The label is centered roughly on the tick by assuming each character is
                        // about half a FontSize wide.
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else if (XAxisMarkLablePos == AxisMarkLabePosition.Bottom)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else
                    {
                        Canvas.SetTop(text, line.Y1 + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }

                    axisMarkLabels.Add(text);
                }
                for (int i = 0; i < yAxisMarkCount; ++i)
                {
                    // Y labels use the marks that follow the X ones.
                    Line line = axisMarks[xAxisMarkCount + i];
                    TextBlock text = new TextBlock();
                    // Example: maxPoint.Y of 240 with 5 marks gives 48, 96, 144, 192 and 240,
                    // rounded to 2 decimals.
                    text.Text = Math.Round((maxPoint.Y / yAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    // Shifting up by half the font size centres the text vertically on its tick.
                    Canvas.SetTop(text, line.Y1 - text.FontSize / 2);
                    if (YAxisMarkLablePos == AxisMarkLabePosition.Left)
                    {
                        // Left labels end roughly at the plot edge, assuming each character is
                        // about two thirds of FontSize wide.
                        Canvas.SetLeft(text, Canvas.GetLeft(coordinateCanvas) - (text.FontSize * text.Text.Length / 1.5));
                    }
                    else if (YAxisMarkLablePos == AxisMarkLabePosition.Right)
                    {
                        // Right labels start at the plot's right edge.
                        Canvas.SetLeft(text, (Canvas.GetLeft(coordinateCanvas) + coordinateCanvas.Width));
                    }
                    else
                    {
                        // The default places the label left of its tick, using the same width
                        // estimate.
                        Canvas.SetLeft(text, line.X1 - (text.FontSize * text.Text.Length / 1.5));
                    }
                    axisMarkLabels.Add(text);
                }

            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                // Center layout: axisMarks holds positive X, negative X, positive Y and negative
                // Y, each block as long as its count.
                for (int i = 0; i < xAxisMarkCount; ++i)
                {
                    Line line = axisMarks[i];
                    TextBlock text = new TextBlock();
                    text.Text = Math.Round((maxPoint.X / xAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    if (XAxisMarkLablePos == AxisMarkLabePosition.Top)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) - 15);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else if (XAxisMarkLablePos == AxisMarkLabePosition.Bottom)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else
                    {
                        Canvas.SetTop(text, line.Y1 + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }

                    axisMarkLabels.Add(text);
                }
                for (int i = 0; i < xAxisMarkCount; ++i)
                {
                    // Negative X labels read the second block, starting at index xAxisMarkCount.
                    Line line = axisMarks[xAxisMarkCount + i];
                    TextBlock text = new TextBlock();
                    // The left-hand ticks carry negative values that mirror the right-hand ones.
                    text.Text = Math.Round((-maxPoint.X / xAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    if (XAxisMarkLablePos == AxisMarkLabePosition.Top)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) - 15);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else if (XAxisMarkLablePos == AxisMarkLabePosition.Bottom)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else
                    {
                        Canvas.SetTop(text, line.Y1 + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }

                    axisMarkLabels.Add(text);
                }
                for (int i = 0; i < yAxisMarkCount; ++i)
                {
                    // Positive Y labels start after both X blocks.
                    Line line = axisMarks[xAxisMarkCount * 2 + i];
                    TextBlock text = new TextBlock();
                    text.Text = Math.Round((maxPoint.Y / yAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    Canvas.SetTop(text, line.Y1 - text.FontSize / 2);
                    if (YAxisMarkLablePos == AxisMarkLabePosition.Left)
                    {
                        Canvas.SetLeft(text, Canvas.GetLeft(coordinateCanvas) - (text.FontSize * text.Text.Length / 1.5));
                    }
                    else if (YAxisMarkLablePos == AxisMarkLabePosition.Right)
                    {
                        Canvas.SetLeft(text, (Canvas.GetLeft(coordinateCanvas) + coordinateCanvas.Width));
                    }
                    else
                    {
                        Canvas.SetLeft(text, line.X1 - (text.FontSize * text.Text.Length / 1.5));
                    }
                    axisMarkLabels.Add(text);
                }
                for (int i = 0; i < yAxisMarkCount; ++i)
                {
                    // Negative Y labels read the last block.
                    Line line = axisMarks[xAxisMarkCount * 2 + yAxisMarkCount + i];
                    TextBlock text = new TextBlock();
                    // These labels mirror the positive ones with a minus sign, for example -48 to
                    // -240 for a maximum of 240 and 5 marks.
                    text.Text = Math.Round((-maxPoint.Y / yAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    Canvas.SetTop(text, line.Y1 - text.FontSize / 2);
                    if (YAxisMarkLablePos == AxisMarkLabePosition.Left)
                    {
                        Canvas.SetLeft(text, Canvas.GetLeft(coordinateCanvas) - (text.FontSize * text.Text.Length / 1.5));
                    }
                    else if (YAxisMarkLablePos == AxisMarkLabePosition.Right)
                    {
                        Canvas.SetLeft(text, (Canvas.GetLeft(coordinateCanvas) + coordinateCanvas.Width));
                    }
                    else
                    {
                        Canvas.SetLeft(text, line.X1 - (text.FontSize * text.Text.Length / 1.5));
                    }
                    axisMarkLabels.Add(text);
                }
            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                // LeftCenter layout: the X block, then positive Y, then negative Y.
                for (int i = 0; i < xAxisMarkCount; ++i)
                {
                    Line line = axisMarks[i];
                    TextBlock text = new TextBlock();
                    text.Text = Math.Round((maxPoint.X / xAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    if (XAxisMarkLablePos == AxisMarkLabePosition.Top)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) - 15);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else if (XAxisMarkLablePos == AxisMarkLabePosition.Bottom)
                    {
                        Canvas.SetTop(text, Canvas.GetTop(coordinateCanvas) + coordinateCanvas.Height + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }
                    else
                    {
                        Canvas.SetTop(text, line.Y1 + 10);
                        Canvas.SetLeft(text, line.X1 - text.FontSize * text.Text.Length / 4);
                    }

                    axisMarkLabels.Add(text);
                }
                for (int i = 0; i < yAxisMarkCount; ++i)
                {
                    Line line = axisMarks[xAxisMarkCount + i];
                    TextBlock text = new TextBlock();
                    text.Text = Math.Round((maxPoint.Y / yAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    Canvas.SetTop(text, line.Y1 - text.FontSize / 2);
                    if (YAxisMarkLablePos == AxisMarkLabePosition.Left)
                    {
                        Canvas.SetLeft(text, Canvas.GetLeft(coordinateCanvas) - (text.FontSize * text.Text.Length / 1.5));
                    }
                    else if (YAxisMarkLablePos == AxisMarkLabePosition.Right)
                    {
                        Canvas.SetLeft(text, (Canvas.GetLeft(coordinateCanvas) + coordinateCanvas.Width));
                    }
                    else
                    {
                        Canvas.SetLeft(text, line.X1 - (text.FontSize * text.Text.Length / 1.5));
                    }
                    axisMarkLabels.Add(text);
                }

                for (int i = 0; i < yAxisMarkCount; ++i)
                {
                    Line line = axisMarks[xAxisMarkCount + yAxisMarkCount + i];
                    TextBlock text = new TextBlock();
                    text.Text = Math.Round((-maxPoint.Y / yAxisMarkCount) * (i + 1), 2).ToString();
                    editorCanvas.Children.Add(text);
                    Canvas.SetTop(text, line.Y1 - text.FontSize / 2);
                    if (YAxisMarkLablePos == AxisMarkLabePosition.Left)
                    {
                        Canvas.SetLeft(text, Canvas.GetLeft(coordinateCanvas) - (text.FontSize * text.Text.Length / 1.5));
                    }
                    else if (YAxisMarkLablePos == AxisMarkLabePosition.Right)
                    {
                        Canvas.SetLeft(text, (Canvas.GetLeft(coordinateCanvas) + coordinateCanvas.Width));
                    }
                    else
                    {
                        Canvas.SetLeft(text, line.X1 - (text.FontSize * text.Text.Length / 1.5));
                    }
                    axisMarkLabels.Add(text);
                }
            }
        }
        /// <summary>
        /// 隐藏外框
        /// </summary>
        public void ClearBorder()
        {

        }

        /// <summary>
        /// Whether the axes show follows the IsShowAxis property.
        /// </summary>
        public void UpdateAxisUI(bool isShowAxis)
        {
            if (IsShowAxis)
            {
                AddAxis();
                // Opacity is restored because the mark and label updates may have added the axes
                // transparently, only so that their ticks could be positioned.
                xAxis.Opacity = 100;
                yAxis.Opacity = 100;
            }
            else
            {
                ClearAxis();
            }
        }
        /// <summary>
        /// Whether the marks show follows IsShowAxisMark. In LeftBottom the marks are measured from
        /// the axis lines, so hidden axes are still added, only transparent.
        /// </summary>
        public void UpdateAxisMarkUI(bool isShowAxisMark)
        {
            if (IsShowAxisMark)
            {
                // 如果Axis不显示，要先把坐标系添加上再把Axis隐藏
                if (!IsShowAxis)
                {
                    AddAxis();
                    xAxis.Opacity = 0;
                    yAxis.Opacity = 0;
                }
                // Opacity is reset because UpdateAxisMarkLabelUI may have made the marks
                // transparent earlier.
                AddAxisMark();
                foreach (Line line in axisMarks)
                {
                    line.Opacity = 100;
                }
            }
            else
            {
                ClearAxisMark();
            }
        }

        /// <summary>
        /// Whether the labels show follows IsShowAxisMarkLabel. Labels are positioned from the
        /// marks, and in LeftBottom the marks from the axes, so missing layers are created
        /// transparent beneath them.
        /// </summary>
        public void UpdateAxisMarkLabelUI(bool isShowAxisMarkLabel)
        {
            if (IsShowAxisMarkLabel)
            {
                // 如果AxisMark不显示
                if (!IsShowAxis)
                {
                    AddAxis();
                    xAxis.Opacity = 0;
                    yAxis.Opacity = 0;
                }
                if (!IsShowAxisMark)
                {
                    AddAxisMark();
                    foreach (Line line in axisMarks)
                    {
                        line.Opacity = 0;
                    }
                }
                // Labels are rebuilt even if already present, since AddAxisMarkLabel clears the
                // old ones first.
                AddAxisMarkLabel();
                foreach (TextBlock text in axisMarkLabels)
                {
                    text.Opacity = 100;
                }
            }
            else
            {
                ClearAxisMarkLabel();
            }
        }

        public void UpdateBoderUI(bool isShowBorder)
        {
            if (isShowBorder)
                AddBorder();
            else
                ClearBorder();
        }

        /// <summary>
        /// Redraws the grid for the given type without storing the type in GridlineType.
        /// </summary>
        public void UpdateGridLineUI(GridLineType gridLineType)
        {
            AddGridLine(gridLineType);
        }

        /// <summary>
        /// Refreshes only the axes; marks and labels keep whatever state they had.
        /// </summary>
        public void UpdateCoordinateUI(bool isShowAxis)
        {
            UpdateAxisUI(isShowAxis);
        }

        public void UpdateCoordinateUI(bool isShowAxis, bool isShowAxisMark)
        {
            UpdateAxisUI(isShowAxis);
            UpdateAxisMarkUI(isShowAxisMark);
        }

        /// <summary>
        /// Each overload updates one more layer, in the order axes, marks, labels, border, grid, so
        /// each layer's prerequisites exist before it is built.
        /// </summary>
        public void UpdateCoordinateUI(bool isShowAxis, bool isShowAxisMark, bool isShowAxisMarkLabel)
        {
            UpdateAxisUI(isShowAxis);
            UpdateAxisMarkUI(isShowAxisMark);
            UpdateAxisMarkLabelUI(isShowAxisMarkLabel);
        }

        public void UpdateCoordinateUI(bool isShowAxis, bool isShowAxisMark, bool isShowAxisMarkLabel, bool isShowBorder)
        {
            UpdateAxisUI(isShowAxis);
            UpdateAxisMarkUI(isShowAxisMark);
            UpdateAxisMarkLabelUI(isShowAxisMarkLabel);
            UpdateBoderUI(isShowBorder);
        }

        /// <summary>
        /// The full refresh used by UpdateCoordinate and the mark-count boxes.
        /// </summary>
        public void UpdateCoordinateUI(bool isShowAxis, bool isShowAxisMark, bool isShowAxisMarkLabel, bool isShowBorder, GridLineType gridLineType)
        {
            UpdateAxisUI(isShowAxis);
            UpdateAxisMarkUI(isShowAxisMark);
            UpdateAxisMarkLabelUI(isShowAxisMarkLabel);
            UpdateBoderUI(isShowBorder);
            UpdateGridLineUI(gridLineType);
        }
        /// <summary>
        /// 增加外框
        /// </summary>
        public void AddBorder()
        {

        }
        /// <summary>
        /// 隐藏背景线
        /// </summary>
        public void ClearGridLine()
        {
            // Grid lines live on the coordinate canvas in plot coordinates, unlike the axes, marks
            // and labels on the editor canvas.
            foreach (Line line in gridLines)
            {
                coordinateCanvas.Children.Remove(line);
            }
            gridLines.Clear();
        }
        /// <summary>
        /// 增加背景线
        /// </summary>
        /// <param name="gridLineType">背景线类型</param>
        public void AddGridLine(GridLineType gridLineType)
        {
            // The old grid is always cleared first, so None leaves no lines and repeated calls do
            // not pile lines up.
            ClearGridLine();
            if (gridLineType == GridLineType.Horizontal)
            {
                // 绘制横向GridLine
                AddHorizontalGridLine();
            }
            else if (gridLineType == GridLineType.Vertical)
            {
                // 绘制纵向GridLine
                AddVerticalGridLine();
            }
            else if (gridLineType == GridLineType.Both)
            {
                AddHorizontalGridLine();
                AddVerticalGridLine();
            }
        }

        /// <summary>
        /// 增加横向背景线
        /// </summary>
        public void AddHorizontalGridLine()
        {
            // Lines span the full plot width. Example: height 300 with 5 marks in LeftBottom gives
            // 6 lines at 0, 60, ..., 300. Center or LeftCenter doubles this to 10 intervals of 30.
            int tempLineNum = yAxisMarkCount;
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
                tempLineNum = yAxisMarkCount;
            }
            else if (OriginPointPos == OriginPointPosition.Center || OriginPointPos == OriginPointPosition.LeftCenter)
            {
                tempLineNum = yAxisMarkCount * 2;
            }
            // The loop draws count + 1 lines so that both plot edges get a line. A centered Y
            // origin doubles the count so each half keeps the tick spacing.
            for (int i = 0; i <= tempLineNum; ++i)
            {
                Line line = new Line();
                line.X1 = 0;
                line.X2 = coordinateCanvas.Width;
                line.Y1 = line.Y2 = coordinateCanvas.Height / tempLineNum * i;
                line.Stroke = gridLineBorderBrush;
                line.StrokeThickness = 1;
                gridLines.Add(line);
                coordinateCanvas.Children.Add(line);
            }

        }
        /// <summary>
        /// 增加纵向背景线
        /// </summary>
        public void AddVerticalGridLine()
        {
            int tempLineNum = xAxisMarkCount;
            if (OriginPointPos == OriginPointPosition.LeftBottom || OriginPointPos == OriginPointPosition.LeftCenter)
            {
                tempLineNum = xAxisMarkCount;
            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                tempLineNum = xAxisMarkCount * 2;
            }
            // The loop draws count + 1 vertical lines including both edges. Only the Center origin
            // has a negative X half, so only it doubles the count.
            for (int i = 0; i <= tempLineNum; ++i)
            {
                Line line = new Line();
                line.X1 = line.X2 = coordinateCanvas.Width / tempLineNum * i;
                line.Y1 = 0;
                line.Y2 = coordinateCanvas.Height;
                line.Stroke = gridLineBorderBrush;
                line.StrokeThickness = 1;
                gridLines.Add(line);
                coordinateCanvas.Children.Add(line);
            }
        }

        /// <summary>
        /// 更新坐标系（包括位置、刻度、刻度标签）
        /// </summary>
        public void UpdateCoordinate()
        {
            // Curve geometry is stored in screen pixels. It is converted to user values with the
            // old scale, the scale is rebuilt, and then it is converted back. Reordering these
            // steps distorts every curve.
            ConvertAllPathToCoordinateValue();
            InitCanvasData();
            UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel, isShowBorder, gridlineType);
            ConvertAllPathToScreenValue();
            // Thumbs and the frame sit at the old pixel positions, so they are removed and rebuilt
            // for currentPath. With no current curve, the frame call returns at once.
            HidePathEditPoint();
            HideCurveMoveMark();
            if (currentPath != null) ShowCurveEditPoint(currentPath.Name);
            ShowCurveMoveMark(currentPath);
        }

        /// <summary>
        /// Converts a drawn Path back into a Spline in user coordinates. The points come from
        /// Path.Data, which UpdateSplineCurve sets from CanonicalSplineHelper, so they follow the
        /// drawn geometry; GetCurveWithKeyPointOnly returns the stored spline instead. A null path
        /// gives an empty Spline.
        /// </summary>
        public Spline PathToSpline(Path path)
        {
            Spline curve = new Spline();
            if (path == null) return curve;
            curve.Name = path.Name;
            curve.OriginName = path.Name;
            // Only the name, enabled state and tag are copied. Coefficient, IsClosed and the point
            // flags are not carried over.
            curve.IsEnabled = path.IsEnabled;
            if (path.Tag != null)
                curve.Tag = path.Tag.ToString();
            PathGeometry pg = path.Data as PathGeometry;
            PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
            curve.Add(ScreenToCoordinate(pg.Figures[0].StartPoint.ToSplinePoint()));
            foreach (Point p in pls.Points)
            {
                curve.Add(ScreenToCoordinate(p.ToSplinePoint()));
            }
            return curve;
        }
        /// <summary>
        /// 依据曲线名返回一条曲线
        /// </summary>
        /// <param name="CurveName">曲线名</param>
        /// <returns></returns>
        public Spline GetCurve(string CurveName)
        {
            // Null when no committed path has that name.
            Path path = GetPath(CurveName);
            if (path == null) return null;
            return PathToSpline(path);
        }
        /// <summary>
        /// 依据曲线名返回一条曲线
        /// </summary>
        /// <param name="curveName"></param>
        /// <returns></returns>
        public Spline GetCurveWithKeyPointOnly(string curveName)
        {
            // Returns the stored spline found by name, whose points are the user-space key points,
            // or null.
            return GetBackgroundCurve(curveName);
        }
        /// <summary>
        /// 从容器中取所有曲线
        /// </summary>
        /// <returns></returns>
        public SplineCollection GetCurvesWithKeyPointOnly()
        {
            // Returns CurveItems itself, including the spline of a curve still being drawn.
            return CurveItems;
        }
        /// <summary>
        /// 返回当前Editor的所有曲线
        /// </summary>
        /// <returns></returns>
        public SplineCollection GetCurves()
        {
            // One Spline per committed path, built by PathToSpline in Items order.
            SplineCollection curves = new SplineCollection();
            foreach (Path path in Items)
            {
                curves.Add(PathToSpline(path));
            }
            return curves;
        }

        /// <summary>
        /// 显示一条曲线的拖动提示框
        /// </summary>
        /// <param name="curve"></param>
        public void ShowCurveMoveMark(Path curve)
        {
            // Null is ignored, so callers can pass currentPath without checking it. The frame is a
            // single reused Rectangle, removed first so it is never added twice. Example: a curve
            // box from (100, 40) to (300, 200) gives a 210 x 170 frame at (95, 35).
            if (curve == null) return;
            HideCurveMoveMark();
            SplinePoint MaxPoint = GetCurveMaxScreenPoint(curve);
            SplinePoint MinPoint = GetCurveMinScreenPoint(curve);
            // The frame is padded by 5 pixels on every side, so it is 10 larger than the curve's
            // box and offset by -5.
            curveBorder.Width = Math.Abs((MaxPoint.X - MinPoint.X) + 10);
            curveBorder.Height = Math.Abs((MaxPoint.Y - MinPoint.Y) + 10);
            curveBorder.Stroke = Brushes.Blue;
            curveBorder.StrokeThickness = 1;
            curveBorder.RadiusX = 10; curveBorder.RadiusY = 10;
            coordinateCanvas.Children.Add(curveBorder);
            Canvas.SetLeft(curveBorder, MinPoint.X - 5);
            Canvas.SetTop(curveBorder, MinPoint.Y - 5);
        }

        /// <summary>
        /// 获取坐标原点在编辑器中的位置
        /// </summary>
        /// <returns></returns>
        public SplinePoint GetOriginPointInEditor()
        {
            // Only Center and LeftCenter are computed. For LeftBottom the point stays as new
            // SplinePoint() made it; AddAxisMark's LeftBottom branch does not use it. Example:
            // padding 50 and a 600 x 300 plot put the Center origin at (350, 200).
            SplinePoint point = new SplinePoint();
            if (OriginPointPos == OriginPointPosition.Center)
            {
                point.X = coordinateCanvas.Width / 2 + InnerPadding.Left;
                point.Y = coordinateCanvas.Height / 2 + InnerPadding.Top;
            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                point.X = InnerPadding.Left;
                point.Y = coordinateCanvas.Height / 2 + InnerPadding.Top;
            }
            return point;
        }

        /// <summary>
        /// 获取曲线的屏幕坐标系下的最大点
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public SplinePoint GetCurveMaxScreenPoint(Path path)
        {
            // Unlike GetScreenMaxPoint, this takes the largest screen Y, giving the bottom-right
            // corner of the curve's pixel bounding box. ShowCurveMoveMark relies on that.
            SplinePoint MaxPoint = new SplinePoint(double.MinValue, double.MinValue);
            PathGeometry pg = path.Data as PathGeometry;
            PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
            if (pg.Figures[0].StartPoint.X > MaxPoint.X) MaxPoint.X = pg.Figures[0].StartPoint.X;
            if (pg.Figures[0].StartPoint.Y > MaxPoint.Y) MaxPoint.Y = pg.Figures[0].StartPoint.Y;
            foreach (Point p in pls.Points)
            {
                if (p.X > MaxPoint.X) MaxPoint.X = p.X;
                if (p.Y > MaxPoint.Y) MaxPoint.Y = p.Y;
            }
            return MaxPoint;
        }
        /// <summary>
        /// 获取曲线屏幕坐标中的最小点
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public SplinePoint GetCurveMinScreenPoint(Path path)
        {
            // The smallest pixel X and Y give the top-left corner of the curve's box. Together
            // with GetCurveMaxScreenPoint, this bounds the frame.
            SplinePoint MinPoint = new SplinePoint(double.MaxValue, double.MaxValue);
            PathGeometry pg = path.Data as PathGeometry;
            PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
            if (pg.Figures[0].StartPoint.X < MinPoint.X) MinPoint.X = pg.Figures[0].StartPoint.X;
            if (pg.Figures[0].StartPoint.Y < MinPoint.Y) MinPoint.Y = pg.Figures[0].StartPoint.Y;
            foreach (Point p in pls.Points)
            {
                if (p.X < MinPoint.X) MinPoint.X = p.X;
                if (p.Y < MinPoint.Y) MinPoint.Y = p.Y;
            }
            return MinPoint;
        }

        /// <summary>
        /// 显示曲线编辑点集合
        /// </summary>
        /// <param name="path"></param>
        public void ShowPathEditPoint(Path path)
        {
            // Unlike ShowCurveEditPoint, the thumbs sit on the points of the drawn geometry, and
            // the start thumb is named Start. The curve must have a stored spline, or nothing is
            // shown.
            if (path == null) return;
            Spline BackgroundCurve = GetBackgroundCurve(path.Name);
            if (BackgroundCurve == null) return;
            PathGeometry pg = path.Data as PathGeometry;
            PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
            Point pStart = pg.Figures[0].StartPoint;
            EditPointThumbControl starting = new EditPointThumbControl();
            starting.Width = EditPointSize;
            starting.Height = EditPointSize;
            starting.Name = "Start";
            starting.DragDelta += new DragDeltaEventHandler(editorPoint_DragDelta);
            starting.MouseEnter += new MouseEventHandler(editorPoint_MouseEnter);
            starting.MouseLeave += new MouseEventHandler(editorPoint_MouseLeave);
            coordinateCanvas.Children.Add(starting);
            // These thumbs are offset by 2 pixels rather than half their size, and they carry no
            // Tag index.
            Canvas.SetLeft(starting, pStart.X - 2);
            Canvas.SetTop(starting, pStart.Y - 2);
            editorPoints.Add(starting);
            for (int i = 0; i < pls.Points.Count; i++)
            {
                EditPointThumbControl editPoint = new EditPointThumbControl();
                editPoint.Width = EditPointSize;
                editPoint.Height = EditPointSize;
                editPoint.Name = "SplinePoint" + i.ToString();
                editPoint.DragDelta += new DragDeltaEventHandler(editorPoint_DragDelta);
                editPoint.MouseEnter += new MouseEventHandler(editorPoint_MouseEnter);
                editPoint.MouseLeave += new MouseEventHandler(editorPoint_MouseLeave);
                coordinateCanvas.Children.Add(editPoint);
                Canvas.SetLeft(editPoint, pls.Points[i].X - 2);
                Canvas.SetTop(editPoint, pls.Points[i].Y - 2);
                editorPoints.Add(editPoint);
            }
        }

        /// <summary>
        /// 取消曲线高亮
        /// </summary>
        /// <param name="path"></param>
        public void CancelPathHilight(Path path)
        {
            // Restores the normal stroke and removes all thumbs and the frame. currentPath keeps
            // its value, so callers set it to null themselves when deselecting.
            if (path != null)
            {
                path.StrokeThickness = 1;
                path.Stroke = Brushes.Black;
                HidePathEditPoint();
                HideCurveMoveMark();
            }
        }

        /// <summary>
        /// 重置坐标视觉图
        /// </summary>
        public void InitCanvasData()
        {
            // The editor canvas is kept at least 250 wide. A control under 250 high gets a 150
            // high canvas, and the coordinate canvas is then held at its 100 minimum.
            if (newControlSize.Width < 250)
            {
                // newControlSize is (0, 0) until the first SizeChanged. That gives a 250 x 150
                // editor canvas and, with the default padding, a 150 x 100 plot.
                editorCanvas.Width = 250;
            }
            else
            {
                editorCanvas.Width = newControlSize.Width;
            }
            if (newControlSize.Height < 250)
            {
                editorCanvas.Height = 150;
            }
            else
            {
                editorCanvas.Height = newControlSize.Height;
            }
            // The plot area is the editor canvas minus InnerPadding, but never smaller than 150 x
            // 100. Example: width 700 with the default padding of 50 gives a 600 wide plot.
            if (editorCanvas.Width - InnerPadding.Left - InnerPadding.Right < 150)
            {
                coordinateCanvas.Width = 150;
            }
            else
            {
                coordinateCanvas.Width = editorCanvas.Width - InnerPadding.Left - InnerPadding.Right;
            }
            if (editorCanvas.Height - InnerPadding.Top - InnerPadding.Bottom < 100)
            {
                coordinateCanvas.Height = 100;
            }
            else
            {
                coordinateCanvas.Height = editorCanvas.Height - InnerPadding.Top - InnerPadding.Bottom;
            }
            // The plot's Canvas.Left and Canvas.Top are what AddAxis and the tick and label code
            // read back to place items on the editor canvas.
            Canvas.SetTop(coordinateCanvas, InnerPadding.Top);
            Canvas.SetLeft(coordinateCanvas, InnerPadding.Left);
            // axasScale is pixels per user unit. Example: a 600 wide plot with maxPoint.X 240
            // gives 2.5. The Center origin spreads -max..max over the same width, so it gives half
            // that. A maxPoint of zero would divide by zero, which is why the max-value setters
            // reject 0.
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
                axasScale.X = coordinateCanvas.Width / maxPoint.X;
                axasScale.Y = coordinateCanvas.Height / maxPoint.Y;
            }
            else if (OriginPointPos == OriginPointPosition.Center)
            {
                axasScale.X = coordinateCanvas.Width / (maxPoint.X * 2);
                axasScale.Y = coordinateCanvas.Height / (maxPoint.Y * 2);
            }
            else if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
                // LeftCenter keeps the full width for positive X but splits the height between
                // positive and negative Y.
                axasScale.X = coordinateCanvas.Width / maxPoint.X;
                axasScale.Y = coordinateCanvas.Height / (maxPoint.Y * 2);
            }
        }

        /// <summary>
        /// 更新右键菜单
        /// </summary>
        public void UpdateContextMenu()
        {
            // Builds a fresh menu on each call and assigns it to the editor canvas at the end.
            // CommitEditing calls it on a right click in the idle state. Entries that act on a
            // curve use currentPath.
            ContextMenu cm = new ContextMenu();
            // The new-curve entry appears only while adding is allowed and the MaxSplineNumber
            // limit has not been reached.
            if (isAllowAddCurve && Items.Count < MaxSplineNumber)
            {
                MenuItem newCurve = new MenuItem();
                newCurve.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_NewCurveContexMenu_Header");
                newCurve.Click += new RoutedEventHandler(NewCurve_Click);
                cm.Items.Add(newCurve);
            }
            // Always created, but added only when the selected curve's spline allows continuing.
            MenuItem continueDrawCurve = new MenuItem();
            continueDrawCurve.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ContinueDrawCurveContexMenu_Header");
            continueDrawCurve.Click += new RoutedEventHandler(ContinueDrawCurve_Click);
            if (currentPath != null)
            {
                Spline curve = GetBackgroundCurve(currentPath.Name);
                if (curve != null && curve.ContinueDrawPoint)
                    cm.Items.Add(continueDrawCurve);
            }
            if (currentPath != null)
            {
                Spline bkCurve = GetBackgroundCurve(currentPath.Name);
                if (bkCurve != null)
                {
                    MenuItem menuClosed = new MenuItem();
                    menuClosed.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_CloseCurveContexMenu_Header");
                    menuClosed.Name = "menuClosed";
                    menuClosed.IsChecked = bkCurve.IsClosed;
                    // bkCurve is captured when the menu is built, while currentPath is read when
                    // the entry is clicked. With IsEnableAutoCloseSpline on, UpdateSplineCurve
                    // closes the curve whatever IsClosed says.
                    menuClosed.Click += new RoutedEventHandler((object s, RoutedEventArgs e) =>
                    {
                        bkCurve.IsClosed = !bkCurve.IsClosed;
                        UpdateSplineCurve(currentPath);
                        ShowCurveMoveMark(currentPath);
                    });
                    cm.Items.Add(menuClosed);
                }
            }
            MenuItem refactorCoordinate = new MenuItem();//重定义坐标系
            refactorCoordinate.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_RefactorCoordinateContexMenu_Header");
            cm.Items.Add(refactorCoordinate);


            MenuItem xAxisMaxvalue = new MenuItem();//X轴最大数值
            StackPanel xAxisMaxvaluePanel = new StackPanel();
            xAxisMaxvaluePanel.Orientation = Orientation.Horizontal;
            TextBlock xAxisMaxvalueBlock = new TextBlock();
            xAxisMaxvalueBlock.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_XAsisMaxvalueBlock_Text");
            xAxisMaxvalueBlock.VerticalAlignment = VerticalAlignment.Center;
            // A typed value takes effect on LostKeyboardFocus, through
            // XAsisMaxvalueTextBox_LostKeyboardFocus.
            TextBox xAxisMaxvalueTextBox = new TextBox();
            xAxisMaxvalueTextBox.Width = 50;
            xAxisMaxvalueTextBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            xAxisMaxvalueTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(XAsisMaxvalueTextBox_LostKeyboardFocus);
            // The box starts with the current value, so leaving it unchanged makes the handler
            // return early.
            xAxisMaxvalueTextBox.Text = maxPoint.X.ToString();
            xAxisMaxvaluePanel.Children.Add(xAxisMaxvalueBlock);
            xAxisMaxvaluePanel.Children.Add(xAxisMaxvalueTextBox);
            xAxisMaxvalue.Header = xAxisMaxvaluePanel;
            refactorCoordinate.Items.Add(xAxisMaxvalue);

            MenuItem yAxisMaxvalue = new MenuItem();//Y轴最大数值
            StackPanel yAxisMaxvaluePanel = new StackPanel();
            yAxisMaxvaluePanel.Orientation = Orientation.Horizontal;
            TextBlock yAxisMaxvalueBlock = new TextBlock();
            yAxisMaxvalueBlock.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_YAsisMaxvalueBlock_Text");
            yAxisMaxvalueBlock.VerticalAlignment = VerticalAlignment.Center;
            TextBox yAxisMaxvalueTextBox = new TextBox();
            yAxisMaxvalueTextBox.Width = 50;
            yAxisMaxvalueTextBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            yAxisMaxvalueTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(YAsisMaxvalueTextBox_LostKeyboardFocus);
            yAxisMaxvalueTextBox.Text = maxPoint.Y.ToString();
            yAxisMaxvaluePanel.Children.Add(yAxisMaxvalueBlock);
            yAxisMaxvaluePanel.Children.Add(yAxisMaxvalueTextBox);
            yAxisMaxvalue.Header = yAxisMaxvaluePanel;
            refactorCoordinate.Items.Add(yAxisMaxvalue);

            MenuItem xAxisMarkNum = new MenuItem();//X轴刻度数目
            StackPanel xAxisMarkNumPanel = new StackPanel();
            xAxisMarkNumPanel.Orientation = Orientation.Horizontal;
            TextBlock xAxisMarkNumBlock = new TextBlock();
            xAxisMarkNumBlock.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_XAsisTickNum_Text");
            xAxisMarkNumBlock.VerticalAlignment = VerticalAlignment.Center;
            TextBox xAxisMarkNumTextBox = new TextBox();
            xAxisMarkNumTextBox.Width = 50;
            xAxisMarkNumTextBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            xAxisMarkNumTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(XAsisMarkNumTextBox_LostKeyboardFocus);
            xAxisMarkNumTextBox.Text = xAxisMarkCount.ToString();
            xAxisMarkNumPanel.Children.Add(xAxisMarkNumBlock);
            xAxisMarkNumPanel.Children.Add(xAxisMarkNumTextBox);
            xAxisMarkNum.Header = xAxisMarkNumPanel;
            refactorCoordinate.Items.Add(xAxisMarkNum);

            MenuItem yAxisMarkNum = new MenuItem();//Y轴刻度数目
            StackPanel yAxisMarkNumPanel = new StackPanel();
            yAxisMarkNumPanel.Orientation = Orientation.Horizontal;
            TextBlock yAxisMarkNumBlock = new TextBlock();
            yAxisMarkNumBlock.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_YAsisTickNum_Text");
            yAxisMarkNumBlock.VerticalAlignment = VerticalAlignment.Center;
            TextBox yAxisMarkNumTextBox = new TextBox();
            yAxisMarkNumTextBox.Width = 50;
            yAxisMarkNumTextBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            yAxisMarkNumTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(YAsisMarkNumTextBox_LostKeyboardFocus);
            yAxisMarkNumTextBox.Text = yAxisMarkCount.ToString();
            yAxisMarkNumPanel.Children.Add(yAxisMarkNumBlock);
            yAxisMarkNumPanel.Children.Add(yAxisMarkNumTextBox);
            yAxisMarkNum.Header = yAxisMarkNumPanel;
            refactorCoordinate.Items.Add(yAxisMarkNum);



            MenuItem coordinateOrigin = new MenuItem();//坐标原点
            coordinateOrigin.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_CoordinateOriginContexMenu_Header");
            cm.Items.Add(coordinateOrigin);

            MenuItem originPosAtLeftBottomMenuItem = new MenuItem();
            originPosAtLeftBottomMenuItem.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ButtonLeftContexMenu_Header");
            originPosAtLeftBottomMenuItem.Click += new RoutedEventHandler(originPosAtLeftBottomMenuItem_Click);
            coordinateOrigin.Items.Add(originPosAtLeftBottomMenuItem);
            // The check mark only reflects the current origin; the click handlers do the
            // switching.
            if (OriginPointPos == OriginPointPosition.LeftBottom) originPosAtLeftBottomMenuItem.IsChecked = true;

            MenuItem originPosAtCenterMenuItem = new MenuItem();
            originPosAtCenterMenuItem.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_CenterContexMenu_Header");
            originPosAtCenterMenuItem.Click += new RoutedEventHandler(originPosAtCenterMenuItem_Click);
            coordinateOrigin.Items.Add(originPosAtCenterMenuItem);
            if (OriginPointPos == OriginPointPosition.Center) originPosAtCenterMenuItem.IsChecked = true;

            MenuItem originPosAtLeftCenterMenuItem = new MenuItem();
            originPosAtLeftCenterMenuItem.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_CenterOfLeftContexMenu_Header");
            originPosAtLeftCenterMenuItem.Click += new RoutedEventHandler(originPosAtLeftCenterMenuItem_Click);
            coordinateOrigin.Items.Add(originPosAtLeftCenterMenuItem);
            if (OriginPointPos == OriginPointPosition.LeftCenter) originPosAtLeftCenterMenuItem.IsChecked = true;

            // Only committed paths are listed.
            if (IsEnableSplineList)
            {
                MenuItem currentCurveState = new MenuItem();
                currentCurveState.Header = "曲线列表";
                foreach (Path path in Items)
                {
                    MenuItem SetCurrentCurveMenu = new MenuItem();

                    SetCurrentCurveMenu.Header = path.Name;
                    if (IsEnableSplineDataEditor && path.IsEnabled)
                    {
                        // Only editable curves in an editor that allows data editing open the data
                        // dialog. Its handler reads the header as the curve name, and these
                        // headers carry no suffix.
                        SetCurrentCurveMenu.Click += new RoutedEventHandler(EditCurrentCurveDataMenu_Click);
                    }
                    else
                    {
                        SetCurrentCurveMenu.Header = path.Name + "(不可编辑)";
                    }
                    // Hovering an entry selects that curve, whether it is editable or not.
                    SetCurrentCurveMenu.MouseEnter += new MouseEventHandler(SetCurrentCurveMenu_MouseEnter);
                    currentCurveState.Items.Add(SetCurrentCurveMenu);
                }
                if (currentCurveState.Items.Count > 0) cm.Items.Add(currentCurveState);

            }

            MenuItem edUIElements = new MenuItem();//显示UI元素
            edUIElements.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_UIElementsContexMenu_Header");
            MenuItem edAxsi = new MenuItem();
            edAxsi.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_AxisContexMenu_Header");
            edAxsi.Click += new RoutedEventHandler(edAxis_Click);
            // These items are not checkable, so clicking leaves IsChecked at the value set here.
            // The handlers negate it to get the new state.
            edAxsi.IsChecked = isShowAxis;
            edUIElements.Items.Add(edAxsi);
            MenuItem edMark = new MenuItem();
            edMark.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_TicksContexMenu_Header");
            edMark.Click += new RoutedEventHandler(edMark_Click);
            edMark.IsChecked = isShowAxisMark;
            edUIElements.Items.Add(edMark);
            MenuItem edLabel = new MenuItem();
            edLabel.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ValueLabelsContexMenu_Header");
            edLabel.Click += new RoutedEventHandler(edLabel_Click);
            edLabel.IsChecked = isShowAxisMarkLabel;
            edUIElements.Items.Add(edLabel);
            MenuItem edBorder = new MenuItem();
            edBorder.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_BorderContexMenu_Header");
            edBorder.Click += new RoutedEventHandler(edBorder_Click);
            edBorder.IsChecked = isShowBorder;
            MenuItem edGridStyle = new MenuItem();
            edGridStyle.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_GridLineContexMenu_Header");
            // One entry per enum name. The name is kept in Tag and parsed back in
            // csGridStyle_Click.
            foreach (string s in Enum.GetNames(typeof(GridLineType)))
            {
                GridLineType type = (GridLineType)Enum.Parse(typeof(GridLineType), s);
                MenuItem edCurGStyle = new MenuItem();
                if (type == GridLineType.Horizontal)
                {
                    edCurGStyle.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_GridLineStyle_Horizontal");
                }
                else if (type == GridLineType.Vertical)
                {
                    edCurGStyle.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_GridLineStyle_Vertical");
                }
                else if (type == GridLineType.Both)
                {
                    edCurGStyle.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_GridLineStyle_Both");
                }
                else if (type == GridLineType.None)
                {
                    edCurGStyle.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_GridLineStyle_None");
                }
                edCurGStyle.Tag = s;
                edCurGStyle.Click += new RoutedEventHandler(csGridStyle_Click);
                if (GridlineType == type) edCurGStyle.IsChecked = true;
                edGridStyle.Items.Add(edCurGStyle);
            }
            edUIElements.Items.Add(edGridStyle);
            if (edUIElements.Items.Count > 0) cm.Items.Add(edUIElements);

            // 配置
            MenuItem editorConfiguration = new MenuItem();
            editorConfiguration.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ConfigurationContexMenu_Header");
            editorConfiguration.Name = "submenuConfig";

            MenuItem printCurrentSplineCoefficient = new MenuItem();//打印当前样条曲线的曲度
            StackPanel spPrintCurrentSplineCoefficient = new StackPanel();
            spPrintCurrentSplineCoefficient.Orientation = Orientation.Horizontal;
            TextBlock printCurrentSplineCoefficientText = new TextBlock();
            // With no selection, the coefficient box applies to all curves; with a selection, it
            // applies to that curve only.
            if (currentPath == null)
            {
                printCurrentSplineCoefficientText.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_AllCurvatureBlock_Text");
            }
            else
            {
                printCurrentSplineCoefficientText.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_SelectedCurvatureBlock_Text");
            }
            printCurrentSplineCoefficientText.VerticalAlignment = VerticalAlignment.Center;
            TextBox textSplineCoefficientValue = new TextBox();
            textSplineCoefficientValue.Width = 50;
            textSplineCoefficientValue.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            textSplineCoefficientValue.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(textSplineCoefficientValue_LostKeyboardFocus);
            if (currentPath == null)
            {
                // No single value stands for all curves, so the box starts empty.
                textSplineCoefficientValue.Text = string.Empty;
            }
            else
            {
                Spline curve = GetBackgroundCurve(currentPath.Name);
                // With a selected curve missing from CurveItems, the menu is not rebuilt and the
                // previous one stays in place.
                if (curve == null) return;
                textSplineCoefficientValue.Text = curve.Coefficient.ToString();
            }
            spPrintCurrentSplineCoefficient.Children.Add(printCurrentSplineCoefficientText);
            spPrintCurrentSplineCoefficient.Children.Add(textSplineCoefficientValue);
            printCurrentSplineCoefficient.Header = spPrintCurrentSplineCoefficient;
            editorConfiguration.Items.Add(printCurrentSplineCoefficient);


            MenuItem setDefaultSplineCoefficient = new MenuItem();//打印默认样条曲线的曲度
            StackPanel defaultCoefficientPanel = new StackPanel();
            defaultCoefficientPanel.Orientation = Orientation.Horizontal;
            TextBlock defaultCoefficientBlock = new TextBlock();
            defaultCoefficientBlock.Text = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_SetDefaultCurvatureBlock_Text");
            defaultCoefficientBlock.VerticalAlignment = VerticalAlignment.Center;
            TextBox defaultCoefficientTextBox = new TextBox();
            defaultCoefficientTextBox.Width = 50;
            defaultCoefficientTextBox.Text = DefaultCoefficient.ToString();
            defaultCoefficientTextBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            defaultCoefficientTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler((object s, KeyboardFocusChangedEventArgs e) =>
            {
                TextBox textBox = s as TextBox;
                double coefficient = 0;
                try
                {
                    coefficient = Convert.ToDouble(textBox.Text);
                }
                catch
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_NumberRange"));
                    return;
                }
                // A coefficient is accepted only in the range 0..1. Anything outside that, or any
                // unparsable text, is rejected with a message.
                if (coefficient < 0 || coefficient > 1)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_NumberRange"));
                    return;
                }
                // Setting the property runs its change callback, which redraws once the control is
                // loaded.
                DefaultCoefficient = coefficient;
            });
            defaultCoefficientPanel.Children.Add(defaultCoefficientBlock);
            defaultCoefficientPanel.Children.Add(defaultCoefficientTextBox);
            setDefaultSplineCoefficient.Header = defaultCoefficientPanel;
            editorConfiguration.Items.Add(setDefaultSplineCoefficient);

            MenuItem autoCloseSpline = new MenuItem();
            autoCloseSpline.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_AutoCloseCurveContexMenu_Header");
            autoCloseSpline.Name = "menuAutoCloseSpline";
            autoCloseSpline.IsChecked = IsEnableAutoCloseSpline;
            autoCloseSpline.Click += new RoutedEventHandler((object s, RoutedEventArgs e) =>
            {
                // Toggling the property runs its change callback, which redraws every committed
                // curve.
                IsEnableAutoCloseSpline = !IsEnableAutoCloseSpline;
            });
            editorConfiguration.Items.Add(autoCloseSpline);

            MenuItem editorData = new MenuItem();
            editorData.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_DataContexMenu_Header");
            MenuItem exportBackData = new MenuItem();//导出全部数据
            exportBackData.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ExportKeyPointContexMenu_Header");
            exportBackData.Name = "menuExportKeyDataPoint";
            exportBackData.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                // Exports the stored key points of every curve, as ExportKeyDataPoint does.
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Title = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ExportKeyPointContexMenu_Header");
                dlg.AddExtension = true;
                dlg.DefaultExt = "xls";
                dlg.Filter = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_FileDialog_Filter");
                if (dlg.ShowDialog() == true)
                {
                    string strPath = dlg.FileName;
                    // The file is exported only when the name ends in "xls", in any case.
                    if (strPath.Substring(strPath.Length - 3).ToLower() == "xls")
                    {
                        try
                        {
                            ExportKeyDataPoint(strPath);
                        }
                        catch
                        {
                            WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_WriteFileFail"));
                            return;
                        }
                        // Success is reported when the target file exists after the export
                        // returns.
                        if (System.IO.File.Exists(strPath))
                        {
                            WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_ExportSuccess"));
                        }
                        else
                        {
                            WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_ExportFail"));
                        }
                    }
                }
            });
            editorData.Items.Add(exportBackData);


            MenuItem ImportKeyData = new MenuItem();//导入全部关键点数据
            ImportKeyData.Header = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ImportKeyPointContexMenu_Header");
            ImportKeyData.Name = "menuImportKeyDataPoint";
            ImportKeyData.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                // An import replaces every curve, so existing curves require confirmation first.
                if (Items.Count > 0)
                {
                    if (WelvarixMessageBoxResult.No == WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_ClearAllCurves"), "Welvarix", WelvarixMessageBoxButton.YesNo))
                    {
                        return;
                    }
                }
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Title = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_ImportKeyPointContexMenu_Header");
                dlg.DefaultExt = "xls";
                dlg.Filter = LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_FileDialog_Filter");
                if (dlg.ShowDialog() == true)
                {
                    string strPath = dlg.FileName;
                    if (strPath.Substring(strPath.Length - 3).ToLower() == "xls")
                    {
                        try
                        {
                            // ImportKeyDataPoint replaces every curve through LoadCurves. The
                            // error message shown on failure includes the exception text.
                            ImportKeyDataPoint(strPath);
                        }
                        catch (Exception E)
                        {
                            WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "SplineEditor_Messages_ReadFileFail") + Environment.NewLine + E.Message);
                            return;
                        }
                    }
                }
            });
            editorData.Items.Add(ImportKeyData);
            cm.Items.Add(editorData);
            editorCanvas.ContextMenu = cm;
        }

        /// <summary>
        /// 导出关键点数据
        /// </summary>
        /// <param name="path"></param>
        public void ExportKeyDataPoint(string path)
        {
            // Writes CurveItems, the user-space key points, through
            // SplineCollection.ExportToExcelFile. Errors propagate to the caller.
            CurveItems.ExportToExcelFile(path);
        }

        /// <summary>
        /// 导入并覆盖所有的关键数据点
        /// </summary>
        /// <param name="path"></param>
        public void ImportKeyDataPoint(string path)
        {
            // Errors from reading propagate before LoadCurves runs, so the current curves stay in
            // place.
            SplineCollection collection = SplineCollection.ImportFormExcelFile(path);
            LoadCurves(collection);
        }



        /// <summary>
        /// 设置全部曲线的适应性因子
        /// </summary>
        /// <param name="coefficient"></param>
        /// <returns></returns>
        public bool SetAndUpdateAllSplineCoefficient(double coefficient)
        {
            // The per-spline results are not combined. The method returns true after visiting each
            // spline, and an out-of-range value leaves every spline as it was.
            foreach (Spline spline in CurveItems)
            {
                SetAndUpdateSplineCoefficient(spline.Name, coefficient);
            }
            return true;
        }

        /// <summary>
        /// 设置一条曲线的适应性因子
        /// </summary>
        /// <param name="splineName"></param>
        /// <param name="coefficient"></param>
        /// <returns></returns>
        public bool SetAndUpdateSplineCoefficient(string splineName, double coefficient)
        {
            // Returns false for an unknown name or a value outside 0..1. Otherwise it stores the
            // value and redraws the curve.
            Spline spline = GetBackgroundCurve(splineName);
            if (spline == null) return false;
            // Out-of-range coefficients are refused and reported as false, and the spline is left
            // unchanged.
            if (coefficient < 0 || coefficient > 1)
            {
                return false;
            }
            spline.Coefficient = coefficient;
            UpdateSplineCoefficient(splineName);
            return true;
        }

        /// <summary>
        /// 更新曲线的曲度
        /// </summary>
        /// <param name="splineName"></param>
        public void UpdateSplineCoefficient(string splineName)
        {
            // GetPath finds committed paths only, and UpdateSplineCurve ignores null, so a curve
            // still being drawn is not redrawn here.
            Path path = GetPath(splineName);
            UpdateSplineCurve(path);
        }

        /// <summary>
        /// 更新所有曲线的曲度
        /// </summary>
        public void UpdateAllSplineCoefficient()
        {
            // Rebuilds every committed Path's geometry from its stored spline with the current
            // scale, origin and closing rule. The coefficients themselves are not changed.
            foreach (Path path in Items)
            {
                UpdateSplineCurve(path);
            }
        }

        /// <summary>
        /// 将屏幕坐标转换为用户坐标系下坐标
        /// </summary>
        public void ConvertAllPathToCoordinateValue()
        {
            // Rewrites the geometry of each committed Path in place, from pixels to user values
            // rounded to 2 decimals. The paths draw wrongly until ConvertAllPathToScreenValue or
            // UpdateSplineCurve restores pixels, so these calls must bracket any scale or origin
            // change.
            foreach (Path path in Items)
            {
                PathGeometry pg = path.Data as PathGeometry;
                PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
                pg.Figures[0].StartPoint = ScreenToCoordinate(pg.Figures[0].StartPoint.ToSplinePoint()).ToPoint();
                for (int i = 0; i < pls.Points.Count; i++)
                {
                    pls.Points[i] = ScreenToCoordinate(pls.Points[i].ToSplinePoint()).ToPoint();
                }
            }
        }
        /// <summary>
        /// 将用户坐标转换为屏幕坐标
        /// </summary>
        public void ConvertAllPathToScreenValue()
        {
            // Inverse of ConvertAllPathToCoordinateValue, using the scale and origin current at
            // the time of the call.
            foreach (Path path in Items)
            {
                PathGeometry pg = path.Data as PathGeometry;
                PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
                pg.Figures[0].StartPoint = CoordinateToScreen(pg.Figures[0].StartPoint.ToSplinePoint()).ToPoint();
                for (int i = 0; i < pls.Points.Count; i++)
                {
                    pls.Points[i] = CoordinateToScreen(pls.Points[i].ToSplinePoint()).ToPoint();
                }
            }
        }

        /// <summary>
        /// 添加一个曲线点
        /// </summary>
        /// <param name="point"></param>
        public void AddPoint(SplinePoint point)
        {
            // The point arrives in screen pixels and is stored in user coordinates. PointAdded is
            // raised before storing, with the pixel point. The Path is not redrawn here; the click
            // handler calls UpdateSplineCurve afterwards.
            if (currentPath == null)
            {
                WelvarixMessageBoxs.Show("请先选中一条曲线。");
            }
            else
            {
                Spline curve = GetBackgroundCurve(currentPath.Name);
                if (curve == null) return;
                if (PointAdded != null)
                {
                    PointAdded(currentPath, point);
                }
                curve.Add(ScreenToCoordinate(point));
            }
        }

        /// <summary>
        /// 增加一条曲线
        /// </summary>
        /// <param name="DataCurve"></param>
        public void AddCurve(Spline DataCurve)
        {
            // A spline with no points is ignored. The current highlight is cancelled, but
            // currentPath keeps its value. A new path gets the hover and click handlers and joins
            // Items before UpdateCurveFromSpline registers the spline and builds the geometry.
            if (DataCurve.Count == 0) return;
            if (currentPath != null)
                CancelPathHilight(currentPath);
            // A curve whose OriginName or Name matches an existing path replaces that path's data
            // instead of adding a second path.
            Path pathOrigin = GetPath(DataCurve.OriginName) ?? GetPath(DataCurve.Name);
            if (pathOrigin != null)
            {
                UpdateCurveFromSpline(pathOrigin, DataCurve);
            }
            else
            {
                Path newPath = new Path();
                newPath.Stroke = Brushes.Black;
                newPath.StrokeThickness = 1;
                newPath.MouseEnter += new MouseEventHandler(newPath_MouseEnter);
                newPath.MouseLeave += new MouseEventHandler(newPath_MouseLeave);
                newPath.MouseLeftButtonDown += new MouseButtonEventHandler(newPath_MouseLeftButtonDown);
                newPath.IsEnabled = DataCurve.IsEnabled;
                // Path.Name must be a valid WPF element name, so a non-empty spline name is
                // limited to letters, digits and underscores and must not start with a digit.
                newPath.Name = DataCurve.Name;
                Items.Add(newPath);
                UpdateCurveFromSpline(newPath, DataCurve);
                // Added to the canvas once its geometry exists.
                coordinateCanvas.Children.Add(newPath);
            }

        }
        /// <summary>
        /// 增加数据曲线
        /// </summary>
        /// <param name="data"></param>
        public void AddCurve(object[,] data)
        {
            // Spline.Load fills the spline from the array, and the other overload ignores a result
            // with no points.
            Spline spline = new Spline();
            spline.Load(data);
            AddCurve(spline);
        }
        /// <summary>
        /// 删除一条曲线
        /// </summary>
        /// <param name="CurveName"></param>
        public void DeleteCurve(string CurveName)
        {
            // Does nothing for an unknown name, a curve not marked IsDeletable, or a spline
            // without a committed path. Otherwise the curve leaves the canvas, Items and
            // CurveItems, and the selection is cleared when it was the current curve.
            Spline deleteCurve = GetBackgroundCurve(CurveName);
            if (deleteCurve == null)
                return;
            if (!deleteCurve.IsDeletable) return;
            Path pathcurve = GetPath(CurveName);
            if (pathcurve == null) return;
            coordinateCanvas.Children.Remove(pathcurve);
            Items.Remove(pathcurve);
            CurveItems.Remove(deleteCurve);
            if (currentPath == pathcurve)
            {
                CancelPathHilight(currentPath);
                HidePathEditPoint();
                HideCurveMoveMark();
                currentPath = null;
            }
        }
        /// <summary>
        /// 清除所有曲线
        /// </summary>
        public void ClearAllCurves()
        {
            // Only committed paths are taken off the canvas. Thumbs, the frame and currentPath are
            // left as they are.
            foreach (Path path in Items)
            {
                coordinateCanvas.Children.Remove(path);
            }
            CurveItems.Clear();
            Items.Clear();
        }
        /// <summary>
        /// 从设定中取一条曲线
        /// </summary>
        /// <param name="curveName"></param>
        /// <returns></returns>
        public Spline GetBackgroundCurve(string curveName)
        {
            // The first spline with an equal name, or null. Each lookup walks the whole
            // collection.
            foreach (Spline curve in CurveItems)
            {
                if (curve.Name == curveName) return curve;
            }
            return null;
        }
        /// <summary>
        /// 使用一个样条对象更新曲线的显示
        /// </summary>
        /// <param name="Curve"></param>
        /// <param name="DataCurve"></param>
        public void UpdateCurveFromSpline(Path Curve, Spline DataCurve)
        {
            // Makes DataCurve the stored spline for the Path, at the old spline's position when
            // there is one, otherwise appended. Names are then synced so that Path and spline
            // match for later lookups, and the geometry is rebuilt.
            if (Curve == null || DataCurve == null) return;
            Spline backgroundCurve = GetBackgroundCurve(Curve.Name);
            if (backgroundCurve != null)
            {
                // Replacing at the same index keeps the curve order seen by export and by
                // Curves3D.
                if (!ReferenceEquals(backgroundCurve, DataCurve)) CurveItems[CurveItems.IndexOf(backgroundCurve)] = DataCurve;
                backgroundCurve = DataCurve;
            }
            else
            {
                backgroundCurve = DataCurve;
                CurveItems.Add(backgroundCurve);
            }

            // A spline with an empty name gets a generated name of the form "Curve" followed by 32
            // hex digits. The Path and the spline share it, because all lookups go by name.
            if (DataCurve.Name == string.Empty)
            {
                Curve.Name = backgroundCurve.Name = "Curve" + Guid.NewGuid().ToString().Replace("-", "");
            }
            else
            {
                Curve.Name = backgroundCurve.Name = DataCurve.Name;
            }
            // An empty tag defaults to "XY", matching the tag that new curves get in
            // NewCurve_Click.
            if (DataCurve.Tag == string.Empty)
            {
                backgroundCurve.Tag = "XY";
            }
            else
            {
                backgroundCurve.Tag = DataCurve.Tag;
            }
            Curve.IsEnabled = DataCurve.IsEnabled;
            UpdateSplineCurve(Curve);
        }
        /// <summary>
        /// 改变坐标原点位置
        /// </summary>
        /// <param name="Pos"></param>
        public void ChangeOriginPointPos(OriginPointPosition Pos)
        {
            // Refuses a switch that would hide existing points. Otherwise it converts the paths to
            // user values, switches the origin, rescales, redraws axes and curves, and rebuilds
            // the selection's thumbs and frame. Assigning OriginPointPos also runs its change
            // callback once loaded, and switching to the current origin does nothing.
            SplinePoint pUserMin;
            if (Pos == OriginPointPosition.LeftBottom)
            {
                if (OriginPointPos == OriginPointPosition.LeftBottom)
                {
                    return;
                }
                if (OriginPointPos == OriginPointPosition.Center)
                {
                    pUserMin = GetUserMinPoint();
                    // The bottom-left origin shows only the first quadrant, so any negative user
                    // coordinate blocks the switch.
                    if (pUserMin.X < 0 || pUserMin.Y < 0)
                    {
                        WelvarixMessageBoxs.Show("不能执行该操作，请确保所有点都在第一象限内。");
                        return;
                    }
                }
                else if (OriginPointPos == OriginPointPosition.LeftCenter)
                {
                    pUserMin = GetUserMinPoint();
                    if (pUserMin.X < 0 || pUserMin.Y < 0)
                    {
                        WelvarixMessageBoxs.Show("不能执行该操作，请确保所有点都在第一象限内。");
                        return;
                    }
                }
            }
            else if (Pos == OriginPointPosition.Center)
            {
                if (OriginPointPos == OriginPointPosition.Center)
                {
                    return;
                }
            }
            else if (Pos == OriginPointPosition.LeftCenter)
            {
                if (OriginPointPos == OriginPointPosition.LeftCenter)
                {
                    return;
                }
                if (OriginPointPos == OriginPointPosition.Center)
                {
                    // For this switch, the extent is read from the drawn geometry and converted
                    // with the Center mapping still in force.
                    pUserMin = GetScreenMinPoint();
                    pUserMin = ScreenToCoordinate(pUserMin);
                    // The left-centered origin has no negative X side, so negative X blocks the
                    // switch while negative Y is allowed.
                    if (pUserMin.X < 0)
                    {
                        WelvarixMessageBoxs.Show("不能执行该操作，请确保所有点都在第一、三象限内。");
                        return;
                    }
                }
            }
            // 转化坐标值为用户坐标系下的值
            ConvertAllPathToCoordinateValue();
            OriginPointPos = Pos;
            InitCanvasData();
            UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel);
            // Every Path is then regenerated from its stored user points, so the final drawing
            // does not depend on the converted pixels.
            UpdateAllSplineCoefficient();
            HidePathEditPoint();
            HideCurveMoveMark();
            if (currentPath != null)
            {
                ShowCurveEditPoint(currentPath.Name);
                ShowCurveMoveMark(currentPath);
            }

        }

        /// <summary>
        /// 插入一个管理点
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="insPoint"></param>
        public void InsertPoint(Path curve, SplinePoint insPoint)
        {
            // insPoint is in screen pixels. When no segment's box contains it, nothing is
            // inserted.
            Spline BackgroundCurve = GetBackgroundCurve(curve.Name);
            if (BackgroundCurve == null) return;
            // The insert position is found in user coordinates, since the spline stores user
            // values.
            var PosTemp = FindInsertPos(curve, ScreenToCoordinate(insPoint));
            if (PosTemp == null) return;
            var PosNum = PosTemp.Value;
            // Inserting at i + 1 places the point between the two key points whose box matched.
            BackgroundCurve.Insert(PosNum, ScreenToCoordinate(insPoint));
            UpdateSplineCurve(curve);
        }
        /// <summary>
        /// 移除一个点
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="index"></param>
        public void RemovePoint(Path curve, int index)
        {
            // Negative indexes and unknown curves are ignored.
            Spline BackgroundCurve = GetBackgroundCurve(curve.Name);
            if (BackgroundCurve == null) return;
            if (index < 0) return;
            // A spline must keep at least one point. Removing the last one deletes the whole
            // curve, but only after the user confirms.
            if (BackgroundCurve.Count == 1)
            {
                // DeleteCurve still applies IsDeletable, so after confirmation the last point of a
                // protected curve stays.
                if (WelvarixMessageBoxResult.Yes == WelvarixMessageBoxs.Show("移除曲线最后一点意味着将删除该曲线，是否继续？", "提示", WelvarixMessageBoxButton.YesNo))
                    DeleteCurve(curve.Name);
            }
            else
            {
                // Removal shifts later indexes, so callers rebuild the thumbs to make their Tag
                // values match again.
                BackgroundCurve.RemoveAt(index);
                UpdateSplineCurve(curve);
            }

        }
        /// <summary>
        /// 确定插入位置
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="insPoint"></param>
        /// <returns></returns>
        public int? FindInsertPos(Path curve, SplinePoint insPoint)
        {
            // A null curve or one without a stored spline gives null.
            if (curve == null) return null;
            Spline DataCurve = CurveItems.GetSpline(curve.Name);
            if (DataCurve == null) return null;
            int? PosNum = null;
            PathGeometry pg = curve.Data as PathGeometry;
            PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
            // Returns the index after the first segment whose endpoints' box holds the point,
            // which inserts the point between i and i + 1. It returns null when no segment matches
            // or the curve has fewer than 2 points.
            for (int i = 0; i < DataCurve.Count - 1; i++)
            {
                // Example: key points (0, 0), (10, 10), (20, 0) and a click at user (15, 6). The
                // first box spans -1..11 in X and misses. The second spans 9..21 in X and -1..11
                // in Y and contains the click, so 2 is returned.
                if (PointInRect(insPoint, DataCurve[i], DataCurve[i + 1]))
                {
                    PosNum = (i + 1);
                    return PosNum;
                }
            }
            return PosNum;
        }
        /// <summary>
        /// 判断一点是否位于某个矩形内部
        /// </summary>
        /// <param name="point">测试点</param>
        /// <param name="rectLeftUp">矩形左上角</param>
        /// <param name="rectRightBottom">矩形右下角</param>
        /// <returns></returns>
        public static bool PointInRect(SplinePoint point, SplinePoint rectLeftUp, SplinePoint rectRightBottom)
        {
            // Despite the parameter names, any two opposite corners work, because Min and Max
            // order them. The bounds are inclusive.
            SplinePoint pLeftRect = new SplinePoint();
            // The box is widened by 1 user unit on each side. Example: a segment from (0, 5) to
            // (10, 5) still matches y = 5.8, so horizontal and vertical segments remain hittable.
            pLeftRect.X = Math.Min(rectLeftUp.X, rectRightBottom.X) - 1;
            pLeftRect.Y = Math.Min(rectLeftUp.Y, rectRightBottom.Y) - 1;
            SplinePoint pRightRect = new SplinePoint();
            pRightRect.X = Math.Max(rectLeftUp.X, rectRightBottom.X) + 1;
            pRightRect.Y = Math.Max(rectLeftUp.Y, rectRightBottom.Y) + 1;
            if (point.X >= pLeftRect.X && point.X <= pRightRect.X && point.Y >= pLeftRect.Y && point.Y <= pRightRect.Y)
                return true;
            return false;
        }
        /// <summary>
        /// 调整坐标系以适应界面
        /// </summary>
        /// <param name="minData"></param>
        public void SizeToContent(SplinePoint minData)
        {
            // A minimum of 0 counts as non-negative here and keeps the bottom-left origin.
            if (minData.X >= 0 && minData.Y >= 0)
            {
                // ChangeOriginPointPos makes its own checks and may refuse with a message, in
                // which case the origin stays as it was.
                ChangeOriginPointPos(OriginPointPosition.LeftBottom);
            }
            else if (minData.X >= 0 && minData.Y < 0)
            {
                ChangeOriginPointPos(OriginPointPosition.LeftCenter);
            }
            else if (minData.X < 0 || minData.Y < 0)
            {
                ChangeOriginPointPos(OriginPointPosition.Center);
            }
            // After refitting, the selection is cleared because its thumbs were placed for the old
            // layout.
            CancelPathHilight(currentPath);
            HidePathEditPoint();
            HideCurveMoveMark();
            currentPath = null;
        }

        /// <summary>
        /// 显示预设的数据
        /// </summary>
        public void ShowDefaultCurves()
        {
            // Loads CurveItems from initialSplines and adds a Path for each spline. For a uniquely
            // named spline, UpdateCurveFromSpline finds the same object and leaves CurveItems
            // unchanged.
            CurveItems.Load(initialSplines);
            foreach (Spline points in CurveItems)
            {
                AddCurve(points);
            }
            UpdateGridLineUI(GridlineType);
        }

        /// <summary>
        /// 加载曲线，会清除当前存在曲线
        /// </summary>
        /// <param name="curves"></param>
        public void LoadCurves(SplineCollection curves)
        {
            // Clearing first makes the import replace the curves rather than add to them. The axes
            // and origin are then fitted to the imported extent.
            ClearAllCurves();
            AddCurves(curves);
            double maxX = curves.GetMaxXValue();
            double maxY = curves.GetMaxYValue();
            double minX = curves.GetMinXValue();
            double minY = curves.GetMinYValue();
            RefactorXAsisMaxValue(maxX);
            RefactorYAsisMaxValue(maxY);
            AdjustOrigionPos(minX, minY);
        }

        /// <summary>
        /// 增加多条曲线
        /// </summary>
        /// <param name="curves"></param>
        public void AddCurves(SplineCollection curves)
        {
            foreach (Spline curve in curves)
            {
                AddCurve(curve);
            }
        }

        /// <summary>
        /// 根据控制点集合为界面重新绘制曲线
        /// </summary>
        /// <param name="lines"></param>
        public void RefactorAxisValue(SplineCollection lines)
        {
            // double.MinValue is treated as "no points", which leaves the axis unchanged.
            if (lines.GetMaxXValue() != double.MinValue)
                RefactorXAsisMaxValue(lines.GetMaxXValue());
            if (lines.GetMaxYValue() != double.MinValue)
                RefactorYAsisMaxValue(lines.GetMaxYValue());
        }
        /// <summary>
        /// 根据数据为界面重新绘制曲线
        /// </summary>
        /// <param name="curves"></param>
        public void RefactorAxisValue(double[, ,] curves)
        {
            // A temporary collection is used, so CurveItems is left untouched. A null array does
            // nothing.
            if (curves != null)
            {
                SplineCollection tempCurves = new SplineCollection();
                tempCurves.Load(curves);
                RefactorAxisValue(tempCurves);
            }
        }
        #endregion

        /// <summary>
        /// 使用当前信息绘制一条样条
        /// </summary>
        /// <param name="Curve"></param>
        public void UpdateSplineCurve(Path Curve)
        {
            // Curves without a stored spline are left as drawn. The new geometry replaces
            // Path.Data as a whole, so any earlier pixel conversion done on the old geometry is
            // discarded.
            if (Curve == null) return;
            Spline spline = CurveItems.GetSpline(Curve.Name);
            if (spline == null)
                return;
            // The shape is rebuilt from the spline's user points, using its own Coefficient as
            // tension, closing it when it or IsEnableAutoCloseSpline says so, and a tolerance of 0.25.
            PathGeometry pg = CreateSpline(spline, spline.Coefficient, null, spline.IsClosed || IsEnableAutoCloseSpline, false, 0.25);
            Curve.Data = pg;
        }
        /// <summary>
        /// 将样条点转换为屏幕坐标并生成样条几何
        /// </summary>
        /// <param name="points"></param>
        /// <param name="tension"></param>
        /// <param name="tensions"></param>
        /// <param name="isClosed"></param>
        /// <param name="isFilled"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public PathGeometry CreateSpline(Spline points, double tension, DoubleCollection tensions, bool isClosed, bool isFilled, double tolerance)
        {
            // The points are mapped to pixels at build time, so the geometry always reflects the
            // current scale and origin.
            PointCollection pc = new PointCollection();
            foreach (SplinePoint p in points)
            {
                pc.Add(CoordinateToScreen(p).ToPoint());
            }
            // tensions is passed to CanonicalSplineHelper as given, and UpdateSplineCurve passes
            // null for it.
            return CanonicalSplineHelper.CreateSpline(pc, tension, tensions, isClosed, isFilled, tolerance);
        }

        /// <summary>
        /// 坐标原点设置为坐标中心
        /// </summary>
        public void SetOrigionPosToCenter()
        {
            // Center shows all four quadrants, so no check is needed. Paths are converted to user
            // values before the origin changes, then regenerated from their splines.
            if (OriginPointPos == OriginPointPosition.Center)
            {
            }
            else
            {
                // Converted before OriginPointPos changes so that the old origin interprets the
                // existing pixels.
                ConvertAllPathToCoordinateValue();
                OriginPointPos = OriginPointPosition.Center;
                InitCanvasData();
                UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel, isShowBorder, gridlineType);
                UpdateAllSplineCoefficient();
                HidePathEditPoint();
                HideCurveMoveMark();
                if (currentPath != null)
                {
                    ShowCurveEditPoint(currentPath.Name);
                    ShowCurveMoveMark(currentPath);
                }
            }
        }
        /// <summary>
        /// 坐标原点设置为坐标左下角
        /// </summary>
        public void SetOrigionPosToLeftBottom()
        {
            // Center and LeftCenter can hold negative points that LeftBottom cannot show, so the
            // stored minimum is checked first.
            if (OriginPointPos == OriginPointPosition.LeftBottom)
            {
            }
            else
            {
                if (OriginPointPos == OriginPointPosition.Center || OriginPointPos == OriginPointPosition.LeftCenter)
                {
                    SplinePoint temp = GetUserMinPoint();
                    if (temp.X < 0 || temp.Y < 0)
                    {
                        WelvarixMessageBoxs.Show("不能执行该操作，请确保所有点都在第一象限内。");
                        return;
                    }
                }
                ConvertAllPathToCoordinateValue();
                OriginPointPos = OriginPointPosition.LeftBottom;
                InitCanvasData();
                UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel, isShowBorder, gridlineType);
                UpdateAllSplineCoefficient();
                HidePathEditPoint();
                HideCurveMoveMark();
                if (currentPath != null)
                {
                    ShowCurveEditPoint(currentPath.Name);
                    ShowCurveMoveMark(currentPath);
                }
            }
        }

        /// <summary>
        /// 坐标原点设置为中心偏左
        /// </summary>
        public void SetOrigionPosToLeftCenter()
        {
            // From LeftBottom no check is made. From Center, only negative X blocks the switch,
            // since LeftCenter shows negative Y.
            if (OriginPointPos == OriginPointPosition.LeftCenter)
            {
            }
            else
            {
                if (OriginPointPos == OriginPointPosition.Center)
                {
                    SplinePoint temp = GetScreenMinPoint();
                    temp = ScreenToCoordinate(temp);
                    if (temp.X < 0)
                    {
                        WelvarixMessageBoxs.Show("不能执行该操作，请确保所有点都在第一、三象限内。");
                        return;
                    }
                }
                ConvertAllPathToCoordinateValue();
                OriginPointPos = OriginPointPosition.LeftCenter;
                InitCanvasData();
                UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel, isShowBorder, gridlineType);
                UpdateAllSplineCoefficient();
                HidePathEditPoint();
                HideCurveMoveMark();
                if (currentPath != null)
                {
                    ShowCurveEditPoint(currentPath.Name);
                    ShowCurveMoveMark(currentPath);
                }
            }
        }
        /// <summary>
        /// 调整界面以适应曲线
        /// </summary>
        /// <param name="curves"></param>
        public void AdjustOrigionPos(SplineCollection curves)
        {
            // Reads the minima of the given collection, not of CurveItems.
            double minX = curves.GetMinXValue();
            double minY = curves.GetMinYValue();
            AdjustOrigionPos(minX, minY);
        }
        /// <summary>
        /// 调整界面以适应曲线
        /// </summary>
        /// <param name="minX"></param>
        /// <param name="minY"></param>
        public void AdjustOrigionPos(double minX, double minY)
        {
            // The tests are strict, so a minimum of exactly 0 selects the centered or
            // left-centered origin. SizeToContent uses >= instead.
            if (minX > 0)
            {
                if (minY > 0)
                {
                    SetOrigionPosToLeftBottom();
                }
                else
                {
                    SetOrigionPosToLeftCenter();
                }
            }
            else
            {
                SetOrigionPosToCenter();
            }

        }
        #region 右键事件

        /// <summary>
        /// 设置背景线样式（是否显示、显示方式）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void csGridStyle_Click(object sender, RoutedEventArgs e)
        {
            // Stores the chosen type and redraws the grid. Handled stops the click from bubbling
            // to the parent menu items.
            MenuItem menuItem = sender as MenuItem;
            GridlineType = (GridLineType)Enum.Parse(typeof(GridLineType), menuItem.Tag.ToString());
            UpdateGridLineUI(gridlineType);
            e.Handled = true;
        }

        /// <summary>
        /// 设置边框是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void edBorder_Click(object sender, RoutedEventArgs e)
        {
            // The item is not checkable, so its IsChecked still shows the old state, and its
            // negation is the new one.
            MenuItem menu = sender as MenuItem;
            isShowBorder = !menu.IsChecked;
            UpdateBoderUI(isShowBorder);
            e.Handled = true;
        }

        /// <summary>
        /// 设置坐标轴刻度标签是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void edLabel_Click(object sender, RoutedEventArgs e)
        {
            // Same negation as the other display toggles. The labels then rebuild whatever layers
            // they need beneath them.
            MenuItem menu = sender as MenuItem;
            isShowAxisMarkLabel = !menu.IsChecked;
            UpdateAxisMarkLabelUI(isShowAxisMarkLabel);
            e.Handled = true;
        }

        /// <summary>
        /// 设置坐标轴刻度是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void edMark_Click(object sender, RoutedEventArgs e)
        {
            // The negated check state becomes the new mark flag, and the marks are rebuilt or
            // removed.
            MenuItem menu = sender as MenuItem;
            isShowAxisMark = !menu.IsChecked;
            UpdateAxisMarkUI(isShowAxisMark);
            e.Handled = true;
        }

        /// <summary>
        /// 设置坐标轴是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void edAxis_Click(object sender, RoutedEventArgs e)
        {
            // Only the axes are refreshed; marks and labels stay as they are.
            MenuItem menu = sender as MenuItem;
            isShowAxis = !menu.IsChecked;
            UpdateCoordinateUI(isShowAxis);
            e.Handled = true;
        }

        /// <summary>
        /// 设置坐标原点在坐标中心
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void originPosAtCenterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Each origin entry delegates to the matching SetOrigionPos method, which makes its
            // own checks.
            SetOrigionPosToCenter();
        }

        /// <summary>
        /// 设置坐标原点在坐标左下角
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void originPosAtLeftBottomMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetOrigionPosToLeftBottom();
        }
        /// <summary>
        /// 设置坐标原点在坐标左侧中心线上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void originPosAtLeftCenterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetOrigionPosToLeftCenter();
        }

        /// <summary>
        /// 设置y轴标记数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YAsisMarkNumTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Text that is not a whole number, such as 2.5, makes Convert.ToInt32 throw and is
            // ignored without a message. Unlike RefactorYAsisMarkNum, a valid count here redraws
            // every layer, including the grid.
            TextBox textBox = sender as TextBox;
            int temp = 0;
            try
            {
                temp = Convert.ToInt32(textBox.Text.Trim());
            }
            catch
            {
                return;
            }
            if (temp == yAxisMarkCount)
            {
                return;
            }
            if (temp < 1)
            {
                WelvarixMessageBoxs.Show("Y轴最大数值不得小于1");
                return;
            }
            yAxisMarkCount = temp;
            UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel, isShowBorder, gridlineType);
        }


        /// <summary>
        /// 设置x轴标记数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XAsisMarkNumTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same rules as the Y box, for the X tick count.
            TextBox textBox = sender as TextBox;
            int temp = 0;
            try
            {
                temp = Convert.ToInt32(textBox.Text.Trim());
            }
            catch
            {
                return;
            }
            if (temp == xAxisMarkCount)
            {
                return;
            }
            if (temp < 1)
            {
                WelvarixMessageBoxs.Show("X轴最大数值不得小于1");
                return;
            }
            xAxisMarkCount = temp;
            UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel, isShowBorder, gridlineType);
        }


        /// <summary>
        /// 设置y轴最大数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YAsisMaxvalueTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Unparsable text is ignored without a message. A new value is applied through
            // UpdateCoordinate.
            TextBox textBox = sender as TextBox;
            double temp = double.NaN;
            try
            {
                temp = Convert.ToDouble(textBox.Text.Trim());
            }
            catch
            {
                return;
            }
            SplinePoint pScreenMax = GetScreenMaxPoint();
            pScreenMax = ScreenToCoordinate(pScreenMax);
            if (temp == maxPoint.Y)
            {
                return;
            }
            // The new maximum may not cut off plotted data. The limit is the largest user Y
            // currently on screen.
            if (temp < pScreenMax.Y)
            {
                WelvarixMessageBoxs.Show("Y轴最大数值不得小于" + pScreenMax.Y);
                return;
            }
            maxPoint.Y = temp;
            UpdateCoordinate();
        }

        /// <summary>
        /// 设置x轴最大数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XAsisMaxvalueTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same checks as the Y box, using the largest user X on screen as the lower limit.
            TextBox textBox = sender as TextBox;
            double temp = double.NaN;
            try
            {
                temp = Convert.ToDouble(textBox.Text.Trim());
            }
            catch
            {
                return;
            }
            SplinePoint pScreenMax = GetScreenMaxPoint();
            pScreenMax = ScreenToCoordinate(pScreenMax);
            if (temp == maxPoint.X)
            {
                return;
            }
            if (temp < pScreenMax.X)
            {
                WelvarixMessageBoxs.Show("X轴最大数值不得小于" + pScreenMax.X);
                return;
            }
            maxPoint.X = temp;
            UpdateCoordinate();
        }

        /// <summary>
        /// 捕获鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            // The box takes focus on hover so it can be typed into inside the menu. Leaving it
            // fires LostKeyboardFocus, which applies the value.
            tBox.Focus();
        }

        /// <summary>
        /// 继续绘制事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContinueDrawCurve_Click(object sender, RoutedEventArgs e)
        {
            // Appends to currentPath. Later left clicks add points to it, and a right click ends
            // through the ContinueAddPoint branch of CommitEditing.
            editorState = EditorState.ContinueAddPoint;
            HideCurveMoveMark();
        }
        /// <summary>
        /// 设置曲线显示发生事
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetCurrentCurveMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering a list entry selects the curve and rebuilds its thumbs and frame, without
            // any click.
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                // Header text is the curve name, with the read-only suffix stripped before the
                // lookup.
                Path path = GetPath(menuItem.Header.ToString().Replace("(不可编辑)", ""));
                if (path != null)
                {
                    currentPath = path;
                    SetPathHilight(currentPath, 2);
                    HidePathEditPoint();
                    HideCurveMoveMark();
                    ShowCurveEditPoint(currentPath.Name);
                    ShowCurveMoveMark(currentPath);
                }
            }
        }

        /// <summary>
        /// 新增一条曲线事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewCurve_Click(object sender, RoutedEventArgs e)
        {
            if (currentPath != null) CancelPathHilight(currentPath);
            editorState = EditorState.CanAddPoint;
            // The new path goes onto the canvas now but joins Items only in CommitEditing. Its
            // spline is registered in CurveItems immediately.
            currentPath = new Path();

            PathGeometry pg = new PathGeometry();
            PathFigureCollection pfc = new PathFigureCollection();
            PathFigure pcc = new PathFigure();
            PathSegmentCollection psc = new PathSegmentCollection();
            PolyLineSegment plc = new PolyLineSegment();
            psc.Add(plc);
            pcc.Segments = psc;
            // A NaN start point marks a curve that has no points yet. CommitEditing tests for it
            // to discard empty curves.
            pcc.StartPoint = new Point(double.NaN, double.NaN);
            pfc.Add(pcc);
            pg.Figures = pfc;
            string name = Guid.NewGuid().ToString();
            // The hyphens are removed because the Guid text becomes part of Path.Name, which must
            // be a valid element name. The Curve prefix also keeps the name from starting with a
            // digit.
            name = name.Replace("-", "");
            currentPath.Name = "Curve" + name;
            // The XY tag matches the default that UpdateCurveFromSpline gives an empty tag.
            currentPath.Tag = "XY";
            currentPath.StrokeThickness = 2;
            currentPath.Stroke = Brushes.Red;
            currentPath.Data = pg;
            coordinateCanvas.Children.Add(currentPath);
            Spline spline = new Spline();
            spline.Name = currentPath.Name;
            // A new curve takes DefaultCoefficient as its tension.
            spline.Coefficient = DefaultCoefficient;
            CurveItems.Add(spline);
        }

        /// <summary>
        /// 依据标记新增一个点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the already selected curve inserts a point there. A click on any other
            // curve only selects it.
            if (currentPath == e.OriginalSource as Path)
            {
                // The position relative to the plot canvas, the same pixel space as the geometry.
                Point pp = e.GetPosition(coordinateCanvas);
                InsertPoint(currentPath, pp.ToSplinePoint());
                if (PointAdded != null)
                {
                    // PointAdded is raised even when InsertPoint found no segment to insert into.
                    PointAdded(currentPath, pp.ToSplinePoint());
                }
                HidePathEditPoint();
                ShowCurveEditPoint(currentPath.Name);
                ShowCurveMoveMark(currentPath);
                // Marking the event handled keeps it from reaching the coordinate canvas, whose
                // handler would otherwise clear the selection or add a point.
                e.Handled = true;
            }
            else
            {
                currentPath = e.OriginalSource as Path;
                if (currentPath != null)
                {
                    SetPathHilight(currentPath, 2);
                    HidePathEditPoint();
                    ShowCurveEditPoint(currentPath.Name);
                    ShowCurveMoveMark(currentPath);
                }
                e.Handled = true;
            }
        }


        /// <summary>
        /// 修改全部或者当前曲线的适度控制因子
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textSplineCoefficientValue_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            double coefficient = 0;
            try
            {
                coefficient = Convert.ToDouble(textBox.Text);
            }
            catch
            {
                WelvarixMessageBoxs.Show("请输入0到1之间的数字。");
                return;
            }
            // Unlike SetAndUpdateSplineCoefficient, out-of-range input here is reported with a
            // message.
            if (coefficient < 0 || coefficient > 1)
            {
                WelvarixMessageBoxs.Show("请输入0到1之间的数字。");
            }
            else
            {
                // With no curve selected, the value applies to every spline.
                if (currentPath == null)
                {
                    foreach (Spline spline in CurveItems)
                    {
                        spline.Coefficient = coefficient;
                    }
                    UpdateAllSplineCoefficient();
                }
                else
                {
                    SetAndUpdateSplineCoefficient(currentPath.Name, coefficient);
                }
            }
        }

        /// <summary>
        /// 曲线鼠标离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newPath_MouseLeave(object sender, MouseEventArgs e)
        {
            // The current curve keeps its highlight when the pointer leaves it.
            Path path = e.OriginalSource as Path;
            if (path != null && path != currentPath)
            {
                path.Stroke = Brushes.Black;
                path.StrokeThickness = 1;
            }
        }

        /// <summary>
        /// 曲线鼠标进入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newPath_MouseEnter(object sender, MouseEventArgs e)
        {
            // Any path under the pointer turns red and thick. MouseLeave restores it unless it is
            // the current curve.
            Path path = e.OriginalSource as Path;
            if (path != null)
            {
                path.Stroke = Brushes.Red;
                path.StrokeThickness = 2;
            }
        }

        /// <summary>
        /// 编辑曲线集合点的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCurrentCurveDataMenu_Click(object sender, RoutedEventArgs e)
        {
            // Opens SplineDataEditor on copies of all committed curves. On OK, each returned curve
            // is applied through AddCurve, which matches it by OriginName or Name, and each name
            // in DeletedCurves is deleted. The origin is then refit to the dialog's extent and the
            // selection is cleared.
            MenuItem MenuCurrent = sender as MenuItem;
            SplineDataEditor spDataEditor = new SplineDataEditor();
            // The header is the plain curve name, since only editable entries get this handler.
            spDataEditor.CurrentCurveName = MenuCurrent.Header.ToString();
            foreach (Path _p in Items)
            {
                // The dialog edits copies of the curves' own points, so Cancel leaves them unchanged.
                Spline bk = GetBackgroundCurve(_p.Name);
                Spline copy = new Spline { Name = bk.Name, OriginName = _p.Name, Tag = bk.Tag, IsEnabled = bk.IsEnabled, IsMoveable = bk.IsMoveable, IsDeletable = bk.IsDeletable,
                    ContinueDrawPoint = bk.ContinueDrawPoint, IsClosed = bk.IsClosed, NormalColor = bk.NormalColor, HilightColor = bk.HilightColor, Coefficient = bk.Coefficient };
                foreach (SplinePoint p in bk)
                    copy.Add(new SplinePoint(p.X, p.Y, p.Z, p.IsDeletable, p.IsEditable) { IsLocked = p.IsLocked, DragPolicy = p.DragPolicy });
                spDataEditor.Curves.Add(copy);
            }
            if (spDataEditor.ShowDialog() == true)
            {
                spDataEditor.UpdateCurrentCurveData();
                foreach (var line in spDataEditor.Curves)
                {
                    AddCurve(line);

                }
                foreach (var line in spDataEditor.DeletedCurves)
                {
                    DeleteCurve(line);
                }
            }
            SplinePoint maxPoint = spDataEditor.GetMaxPoint();
            SplinePoint minPoint = spDataEditor.GetMinPoint();
            if (minPoint.X >= 0 && minPoint.Y >= 0)
            {
                ChangeOriginPointPos(OriginPointPosition.LeftBottom);
            }
            else if (minPoint.X >= 0 && minPoint.Y < 0)
            {
                ChangeOriginPointPos(OriginPointPosition.LeftCenter);
            }
            else if (minPoint.X < 0 || minPoint.Y < 0)
            {
                ChangeOriginPointPos(OriginPointPosition.Center);
            }
            CancelPathHilight(currentPath);
            HidePathEditPoint();
            HideCurveMoveMark();
            currentPath = null;
        }

        /// <summary>
        /// 滑动鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editorPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            // Takes the shared tooltip off the canvas.
            coordinateCanvas.Children.Remove(editorPointToolTip);
        }

        /// <summary>
        /// 进入鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editorPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            EditPointThumbControl editPoint = sender as EditPointThumbControl;
            // Tooltips and drags assume a selected curve, since the spline is looked up through
            // currentPath.
            Spline curve = CurveItems.GetSpline(currentPath.Name);
            if (curve == null) return;
            // Tag is the spline index set when the thumb was built.
            SplinePoint tempPoint = curve[Convert.ToInt32(editPoint.Tag)];
            editorPointToolTip.Text = tempPoint.X.ToString() + ", " + tempPoint.Y.ToString();
            coordinateCanvas.Children.Add(editorPointToolTip);

            SplinePoint editPos = new SplinePoint(Canvas.GetLeft(editPoint), Canvas.GetTop(editPoint));
            double textWidth = editorPointToolTip.ActualWidth;
            Canvas.SetLeft(editorPointToolTip, editPos.X - textWidth / 2);
            Canvas.SetTop(editorPointToolTip, editPos.Y - 20);
        }

        /// <summary>
        /// 拖动控制点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editorPoint_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Spline BackgroundCurve = GetBackgroundCurve(currentPath.Name);
            if (BackgroundCurve == null) return;
            EditPointThumbControl editPoint = sender as EditPointThumbControl;
            // The thumb's Tag is its index into the spline, so indices stay valid only while the
            // thumbs are rebuilt after each insert or remove.
            int i = Convert.ToInt32(editPoint.Tag);
            // currentPoint keeps the stored flags while the spline entry is replaced below.
            SplinePoint currentPoint = BackgroundCurve[i];
            if (BackgroundCurve[i].IsLocked)
            {
                WelvarixMessageBoxs.Show("该点已被锁定。");
                return;
            }
            // The proposed thumb position must stay within roughly -2 .. size - 2.5 of the plot.
            // Otherwise the whole step is ignored and nothing moves.
            if (Canvas.GetLeft(editPoint) + e.HorizontalChange < -2 || Canvas.GetLeft(editPoint) + e.HorizontalChange > coordinateCanvas.Width - 2.5
                || Canvas.GetTop(editPoint) + e.VerticalChange < -2 || Canvas.GetTop(editPoint) + e.VerticalChange > coordinateCanvas.Height - 2.5)
            {
                return;
            }
            SplinePoint tempPoint = new SplinePoint(Canvas.GetLeft(editPoint) + editPoint.Width / 2, Canvas.GetTop(editPoint) + editPoint.Height / 2);

            // DragPolicy limits movement. XAxis keeps the thumb's Y, YAxis keeps its X, and Fixed
            // refuses the drag with a message.
            if (currentPoint.DragPolicy == DragPolicy.XAxis)
            {
                Canvas.SetLeft(editPoint, Canvas.GetLeft(editPoint) + e.HorizontalChange);
                // The centre is the thumb's top-left corner plus half its size. Example: Left 95,
                // width 10 and a horizontal change of 4 move the left edge to 99, so the centre is
                // at 104, which is user X 41.6 at 2.5 pixels per unit in LeftBottom.
                tempPoint = new SplinePoint(Canvas.GetLeft(editPoint) + editPoint.Width / 2, Canvas.GetTop(editPoint) + editPoint.Height / 2);
                SplinePoint point2 = ScreenToCoordinate(tempPoint);
                // ScreenToCoordinate returns a fresh point, so Z and DragPolicy are copied over to
                // keep them through the drag.
                point2.Z = BackgroundCurve[i].Z;
                point2.DragPolicy = currentPoint.DragPolicy;
                BackgroundCurve[i] = point2;
            }
            else if (currentPoint.DragPolicy == DragPolicy.YAxis)
            {
                Canvas.SetTop(editPoint, Canvas.GetTop(editPoint) + e.VerticalChange);
                tempPoint = new SplinePoint(Canvas.GetLeft(editPoint) + editPoint.Width / 2, Canvas.GetTop(editPoint) + editPoint.Height / 2);
                SplinePoint point2 = ScreenToCoordinate(tempPoint);
                point2.Z = BackgroundCurve[i].Z;
                point2.DragPolicy = currentPoint.DragPolicy;
                BackgroundCurve[i] = point2;
            }
            else if (currentPoint.DragPolicy == DragPolicy.XYAxis)
            {
                Canvas.SetLeft(editPoint, Canvas.GetLeft(editPoint) + e.HorizontalChange);
                Canvas.SetTop(editPoint, Canvas.GetTop(editPoint) + e.VerticalChange);
                tempPoint = new SplinePoint(Canvas.GetLeft(editPoint) + editPoint.Width / 2, Canvas.GetTop(editPoint) + editPoint.Height / 2);
                SplinePoint point2 = ScreenToCoordinate(tempPoint); ;
                point2.Z = BackgroundCurve[i].Z;
                point2.DragPolicy = currentPoint.DragPolicy;
                BackgroundCurve[i] = point2;
            }
            else if (currentPoint.DragPolicy == DragPolicy.Fixed)
            {
                WelvarixMessageBoxs.Show("这个点不允许被移动！");
                return;
            }
            else
            {
                WelvarixMessageBoxs.Show("内部错误！");
                return;
            }

            // EditPointDragDelta receives the updated point in user coordinates.
            if (EditPointDragDelta != null)
            {
                EditPointDragDelta(currentPath, BackgroundCurve[i]);
            }
            UpdateSplineCurve(currentPath);

            //从屏幕坐标转换为数据坐标
            SplinePoint temppoint = ScreenToCoordinate(tempPoint);
            editorPointToolTip.Text = (temppoint.X.ToString() + ", " + temppoint.Y.ToString());
            SplinePoint editPos = new SplinePoint(Canvas.GetLeft(editPoint), Canvas.GetTop(editPoint));
            double textWidth = editorPointToolTip.ActualWidth;
            Canvas.SetLeft(editorPointToolTip, editPos.X - textWidth / 2);
            Canvas.SetTop(editorPointToolTip, editPos.Y - 20);
            // The frame is refreshed only outside drawing mode, because drawing hides it.
            if (editorState == EditorState.CanNotAddPoint)
                ShowCurveMoveMark(currentPath);
        }

        #endregion

        #region 事件
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Axis maxima come from existing curves and from preset data before the curves are
            // drawn, so the first draw already uses the fitted scale.
            if (CurveItems.Count != 0) RefactorAxisValue(CurveItems);
            if (initialSplines != null)
            {
                RefactorAxisValue(initialSplines);
            }
            // ClearAllCurves also empties CurveItems, so what is drawn afterwards comes from
            // initialSplines through ShowDefaultCurves.
            ClearAllCurves();
            ShowDefaultCurves();

            // UpdateCoordinate computes the scale from newControlSize, and the next call rebuilds
            // every Path from its spline at that scale.
            UpdateCoordinate();
            UpdateAllSplineCoefficient();
        }

        /// <summary>
        /// 鼠标左键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void coordinateCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In a drawing state, a click appends a point: a thumb appears at once, the point is
            // stored in user coordinates, and the Path is rebuilt. In the idle state, a click
            // reaching here clears the selection, since clicks on curves are marked handled before
            // they arrive.
            if (editorState == EditorState.CanAddPoint || editorState == EditorState.ContinueAddPoint)
            {
                SplinePoint pos = e.GetPosition(coordinateCanvas).ToSplinePoint();
                // currentPath must be set in a drawing state, and its spline is found by name.
                Spline s = CurveItems.GetSpline(currentPath.Name);
                if (s == null) return;
                // The index is set to the point's position once appended, so the thumb's Tag
                // matches the spline index that the drag and menu handlers read.
                pos.Index = s.Count;
                CreateEditPoint(pos);
                AddPoint(pos);
                UpdateSplineCurve(currentPath);
            }
            else
            {
                CancelPathHilight(currentPath);
                HidePathEditPoint();
                HideCurveMoveMark();
                currentPath = null;
            }
        }

        /// <summary>
        /// 鼠标右键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void coordinateCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every right click on the plot goes through CommitEditing, which either ends a
            // drawing or builds the context menu.
            CommitEditing();
        }

        /// <summary>
        /// 确认编辑
        /// </summary>
        public void CommitEditing()
        {
            // Ends the current drawing or, when idle, refreshes the context menu. It is called by
            // the right-click handler and can also be called from outside.
            if (editorState == EditorState.CanAddPoint)
            {
                // The NaN start point set by NewCurve_Click remains only until UpdateSplineCurve
                // replaces Data after the first click.
                PathGeometry pg = currentPath.Data as PathGeometry;
                // The curve got no points, so its path is dropped from the canvas and the state is
                // reset.
                if ((double.IsNaN(pg.Figures[0].StartPoint.X) && double.IsNaN(pg.Figures[0].StartPoint.Y)))
                {
                    coordinateCanvas.Children.Remove(currentPath);
                    currentPath = null;
                    editorState = EditorState.CanNotAddPoint;
                    // Rebuilt at once, so the menu reflects that no curve is selected.
                    UpdateContextMenu();
                }
                else
                {
                    // Clearing the editor canvas menu drops the one built before drawing. The next
                    // right click in the idle state builds a new one through UpdateContextMenu.
                    editorCanvas.ContextMenu = null;
                    editorState = EditorState.CanNotAddPoint;
                    // Mouse handlers are attached only here. An uncommitted curve therefore cannot
                    // be selected or have points inserted by clicking.
                    Items.Add(currentPath);
                    currentPath.Stroke = Brushes.Black;
                    currentPath.StrokeThickness = 1;
                    currentPath.MouseEnter += new MouseEventHandler(newPath_MouseEnter);
                    currentPath.MouseLeave += new MouseEventHandler(newPath_MouseLeave);
                    currentPath.MouseLeftButtonDown += new MouseButtonEventHandler(newPath_MouseLeftButtonDown);
                    Spline curve = GetBackgroundCurve(currentPath.Name);
                    if (curve != null)
                    {
                        // The finished curve takes the auto-close flag as its own IsClosed.
                        curve.IsClosed = IsEnableAutoCloseSpline;
                        UpdateSplineCurve(currentPath);
                    }
                    HidePathEditPoint();
                    currentPath = null;
                }
            }
            else if (editorState == EditorState.ContinueAddPoint)
            {
                // Continuing a committed curve needs no Items or handler changes, only the state
                // reset and a redraw.
                editorCanvas.ContextMenu = null;
                editorState = EditorState.CanNotAddPoint;
                currentPath.Stroke = Brushes.Black;
                currentPath.StrokeThickness = 1;
                Spline curve = GetBackgroundCurve(currentPath.Name);
                if (curve != null)
                {
                    curve.IsClosed = IsEnableAutoCloseSpline;
                    UpdateSplineCurve(currentPath);
                }
                HidePathEditPoint();
                currentPath = null;
            }
            else
            {
                UpdateContextMenu();
            }
        }

        private void curveMoveMark_MoveMarkDragCompleted(object sender, EventArgs e)
        {

        }

        private void curveMoveMark_MoveMarkDragStarted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 当拖动鼠标时
        /// </summary>
        /// <param name="MoveMarkThumb"></param>
        /// <param name="e"></param>
        private void curveMoveMark_MoveMarkDragDlta(Thumb MoveMarkThumb, DragDeltaEventArgs e)
        {
            bool allowDrag = true;
            PathGeometry pg = currentPath.Data as PathGeometry;
            PolyLineSegment pls = pg.Figures[0].Segments[0] as PolyLineSegment;
            Point pStart = pg.Figures[0].StartPoint;
            // The whole curve moves only when every point stays more than 2.5 pixels inside the
            // plot, so the shape is never clipped.
            if (pStart.X + e.HorizontalChange <= 2.5 || pStart.X + e.HorizontalChange >= coordinateCanvas.Width - 2.5
                || pStart.Y + e.VerticalChange <= 2.5 || pStart.Y + e.VerticalChange >= coordinateCanvas.Height - 2.5)
            {
                allowDrag = false;
            }
            for (int i = 0; i < pls.Points.Count; i++)
            {
                if ((pls.Points[i].X + e.HorizontalChange <= 2.5 || pls.Points[i].X + e.HorizontalChange >= coordinateCanvas.Width - 2.5
                    || pls.Points[i].Y + e.VerticalChange <= 2.5 || pls.Points[i].Y + e.VerticalChange >= coordinateCanvas.Height - 2.5))
                {
                    allowDrag = false;
                }
            }
            if (allowDrag == false) return;
            pStart.X += e.HorizontalChange; pStart.Y += e.VerticalChange;
            pg.Figures[0].StartPoint = pStart;
            for (int i = 0; i < pls.Points.Count; i++)
            {
                SplinePoint splinePoint = new SplinePoint();
                splinePoint.X = pls.Points[i].X + e.HorizontalChange;
                splinePoint.Y = pls.Points[i].Y + e.VerticalChange;
                pls.Points[i] = splinePoint.ToPoint();
            }
            HidePathEditPoint();
            coordinateCanvas.Children.Remove(curveBorder);
            ShowCurveEditPoint(currentPath.Name);
            ShowCurveMoveMark(currentPath);
        }

        /// <summary>
        /// The last size reported by SizeChanged. It is zero until the first resize event, and only
        /// InitCanvasData reads it.
        /// </summary>
        private Size newControlSize = new Size();
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The selection is dropped on resize because thumbs and the frame sit at pixel
            // positions that become stale; a curve being drawn stays current for the next click.
            CancelPathHilight(currentPath);
            HidePathEditPoint();
            HideCurveMoveMark();
            if (editorState == EditorState.CanNotAddPoint) currentPath = null;
            newControlSize = e.NewSize;
            // Same ordering as UpdateCoordinate: convert to user values before InitCanvasData
            // changes the scale, then convert back with the new scale.
            ConvertAllPathToCoordinateValue();
            InitCanvasData();
            ConvertAllPathToScreenValue();
            // Grid lines are redrawn separately on the next line, so the three-flag overload is
            // enough here.
            UpdateCoordinateUI(isShowAxis, isShowAxisMark, isShowAxisMarkLabel);
            UpdateGridLineUI(GridlineType);
            if (isShowBorder) AddBorder();
        }

        /// <summary>
        /// 鼠标右键点击编辑点的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editorPoint_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Builds a new point menu on the thumb at every right-button press. Each item keeps
            // the point index in Tag, and the item handlers look the spline up through currentPath
            // when clicked.
            Spline BackgroundCurve = CurveItems.GetSpline(currentPath.Name);

            if (BackgroundCurve == null) return;
            EditPointThumbControl ept = sender as EditPointThumbControl;
            int index = Convert.ToInt32(ept.Tag);
            ContextMenu editorPointMenu = new ContextMenu();
            MenuItem removePoint = new MenuItem();
            removePoint.Header = "移除";
            removePoint.Name = "menuRemovePoint";
            removePoint.Click += new RoutedEventHandler(menuRemovePoint_Click);
            removePoint.Tag = ept.Tag;
            editorPointMenu.Items.Add(removePoint);
            ept.ContextMenu = editorPointMenu;

            MenuItem locked = new MenuItem();
            locked.Header = "锁定该点";
            locked.Name = "menuLocked";
            locked.Tag = ept.Tag;
            // The check marks show the point's current lock state and drag policy.
            locked.IsChecked = BackgroundCurve[index].IsLocked;
            locked.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                MenuItem it = s as MenuItem;
                int tindex = Convert.ToInt32(it.Tag);
                Spline tBackgroundCurve = GetBackgroundCurve(currentPath.Name);
                if (tBackgroundCurve == null) return;
                // Toggles the lock on the stored point. Locked points refuse both dragging and
                // removal.
                tBackgroundCurve[tindex].IsLocked = !tBackgroundCurve[tindex].IsLocked;
            });
            editorPointMenu.Items.Add(locked);

            MenuItem dragSubMenu = new MenuItem();
            dragSubMenu.Header = "拖拽策略";
            dragSubMenu.Name = "submenuDragPolicy";

            MenuItem dragXAxis = new MenuItem();
            dragXAxis.Header = "X方向";
            dragXAxis.Name = "menuDragXAxis";
            dragXAxis.Tag = ept.Tag;
            if (BackgroundCurve[index].DragPolicy == DragPolicy.XAxis)
            {
                dragXAxis.IsChecked = true;
            }
            dragXAxis.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                MenuItem mTem = s as MenuItem;
                int tindex = Convert.ToInt32(mTem.Tag);
                Spline tBackgroundCurve = GetBackgroundCurve(currentPath.Name);
                if (tBackgroundCurve == null) return;
                tBackgroundCurve[tindex].DragPolicy = DragPolicy.XAxis;
            });

            MenuItem dragYAxis = new MenuItem();
            dragYAxis.Header = "Y方向";
            dragYAxis.Name = "menuDragYAxis";
            dragYAxis.Tag = ept.Tag;
            if (BackgroundCurve[index].DragPolicy == DragPolicy.YAxis)
            {
                dragYAxis.IsChecked = true;
            }
            dragYAxis.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                MenuItem mTem = s as MenuItem;
                int tindex = Convert.ToInt32(mTem.Tag);
                Spline tBackgroundCurve = GetBackgroundCurve(currentPath.Name);
                if (tBackgroundCurve == null) return;
                tBackgroundCurve[tindex].DragPolicy = DragPolicy.YAxis;
            });

            MenuItem dragXYAxis = new MenuItem();
            dragXYAxis.Header = "XY方向";
            dragXYAxis.Name = "menuDragXYAxis";
            dragXYAxis.Tag = ept.Tag;
            if (BackgroundCurve[index].DragPolicy == DragPolicy.XYAxis)
            {
                dragXYAxis.IsChecked = true;
            }
            dragXYAxis.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                MenuItem mTem = s as MenuItem;
                int tindex = Convert.ToInt32(mTem.Tag);
                Spline tBackgroundCurve = GetBackgroundCurve(currentPath.Name);
                if (tBackgroundCurve == null) return;
                tBackgroundCurve[tindex].DragPolicy = DragPolicy.XYAxis;
            });

            MenuItem dragFix = new MenuItem();
            dragFix.Header = "固定";
            dragFix.Name = "menuDragFix";
            dragFix.Tag = ept.Tag;
            if (BackgroundCurve[index].DragPolicy == DragPolicy.Fixed)
            {
                dragFix.IsChecked = true;
            }
            dragFix.Click += new RoutedEventHandler((object s, RoutedEventArgs arg) =>
            {
                MenuItem mTem = s as MenuItem;
                int tindex = Convert.ToInt32(mTem.Tag);
                Spline tBackgroundCurve = GetBackgroundCurve(currentPath.Name);
                if (tBackgroundCurve == null) return;
                tBackgroundCurve[tindex].DragPolicy = DragPolicy.Fixed;
            });
            dragSubMenu.Items.Add(dragXAxis);
            dragSubMenu.Items.Add(dragYAxis);
            dragSubMenu.Items.Add(dragXYAxis);
            dragSubMenu.Items.Add(dragFix);

            editorPointMenu.Items.Add(dragSubMenu);
        }

        /// <summary>
        /// 编辑点移除操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuRemovePoint_Click(object sender, RoutedEventArgs e)
        {
            // After a removal, later indexes shift, so the thumbs are rebuilt to get matching Tag
            // values. If removing the last point deleted the curve, currentPath is null and
            // nothing is rebuilt.
            Spline BackgroundCurve = GetBackgroundCurve(currentPath.Name);
            if (BackgroundCurve == null) return;
            int index = Convert.ToInt32((sender as MenuItem).Tag);
            // A locked point cannot be removed, just as it cannot be dragged.
            if (BackgroundCurve[index].IsLocked)
            {
                WelvarixMessageBoxs.Show("该点已被锁定。");
                return;
            }
            RemovePoint(currentPath, index);
            if (currentPath != null)
            {
                HidePathEditPoint();
                ShowCurveEditPoint(currentPath.Name);
                ShowCurveMoveMark(currentPath);
            }

        }
        #endregion



        #region IUIBindingData Members


        /// <summary>
        /// A fixed name; the setter ignores assignments.
        /// </summary>
        public string UIParameterName
        {
            get
            {
                return "SplineEditor";
            }
            set
            {
            }
        }

        /// <summary>
        /// The setter stores the Guid itself in Tag. The getter parses Tag's text, which
        /// round-trips for a Guid.
        /// </summary>
        public Guid UITagID
        {
            get
            {
                // Tag must hold the string form of a Guid. Any other value makes Guid.Parse throw.
                return Guid.Parse(this.Tag.ToString());
            }
            set
            {
                this.Tag = value;
            }
        }

        /// <summary>
        /// Setting the default replaces the current curves through Value, and reading it returns
        /// the current curves.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
            }
        }

        public object Value
        {
            get
            {
                // This serializes the same array that Curves3D returns.
                return DataConvert.ToString(Curves3D, DataTypes.Double3DArray);
            }
            set
            {
                // Every curve and canvas child is dropped before parsing. If parsing fails, the
                // editor is left empty.
                editorState = EditorState.CanNotAddPoint;
                initialSplines = null;
                CurveItems.Clear();
                Items.Clear();
                if (coordinateCanvas != null) coordinateCanvas.Children.Clear();
                if (value != null && !string.IsNullOrEmpty(value.ToString()))
                {
                    try
                    {
                        // Going through Curves3D stores the array for the Loaded handler when the
                        // control is not loaded yet. Otherwise it redraws at once with fitted
                        // axes.
                        Curves3D = Welvarix.FrameBase.Service.DataConvert.StringToDouble3Darray(value.ToString());
                    }
                    catch (Exception E)
                    {
                        initialSplines = null;
                        WelvarixMessageBoxs.Show(E.Message);
                    }
                }
            }
        }


        /// <summary>
        /// A fixed type; the setter ignores assignments.
        /// </summary>
        public DataTypes DataTypes
        {
            get
            {
                return DataTypes.Double3DArray;
            }
            set
            {
            }
        }

        #endregion
    }
}
