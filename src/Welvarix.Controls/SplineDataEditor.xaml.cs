/*
 * A dialog for editing the curves of a SplineCollection. curveCombo lists the curve names plus a
 * trailing "添加曲线..." entry. Picking a curve copies its points into currentCurvePoints, and the
 * points list shows that copy through a CollectionViewSource. Edits reach the real Spline only
 * when UpdateCurrentCurveData copies them back, which happens on switching curves, renaming, or
 * OK. Deleted curves leave their OriginName in DeletedCurves. Callers fill Curves and may set
 * CurrentCurveName before the window loads, so that Window_Loaded can build the combo and
 * preselect that name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvarix.Controls
{
    /// <summary>
    /// SplineDataEditor.xaml 的交互逻辑
    /// </summary>
    public partial class SplineDataEditor : Window
    {
        #region 公开属性
        public SplineCollection Curves { get; set; }
        public string CurrentCurveName { get; set; }
        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<string> DeletedCurves { get { return deletedCurves; } }
        #endregion
        #region  私有变量
        CollectionViewSource pointsView = null;
        Spline currentCurvePoints = new Spline();
        /// <summary>
        /// Skips the first write-back. At the first selection currentCurvePoints is still empty,
        /// and copying it back would wipe the curve being opened.
        /// </summary>
        bool isFirstUpdateCurrentCurveData = true;
        List<string> deletedCurves= new List<string>();
        #endregion


        #region 构造函数
        public SplineDataEditor()
        {
            InitializeComponent();
            Curves = new SplineCollection();
            pointsView = new CollectionViewSource();
            CurrentCurveName = string.Empty;

            // The binding targets a view over the single currentCurvePoints instance. That field
            // is only cleared and refilled, never replaced, so the binding stays valid.
            Binding pointsViewBinding = new Binding();
            pointsView.Source = currentCurvePoints;
            pointsViewBinding.Source = pointsView;
            pointsList.SetBinding(ItemsControl.ItemsSourceProperty, pointsViewBinding);
        }
        #endregion

        #region 公开函数
        public Spline GetCurve(string name)
        {
            return Curves.GetSpline(name);
        }
        public void UpdateCurrentCurvePoints(Spline Curve)
        {
            // Only X and Y are copied, so Z and the point flags fall back to SplinePoint defaults
            // in the working copy.
            currentCurvePoints.Clear();
            foreach (SplinePoint p in Curve)
            {
                currentCurvePoints.Add(new SplinePoint(p.X, p.Y));
            }

            curveNameText.Text = Curve.Name;
            // Tag is tested in the order XY, XZ, YZ. If none matches, planeCombo keeps whatever it
            // showed before.
            if (Curve.Tag.Contains("XY")) planeCombo.SelectedIndex = 0;
            else if (Curve.Tag.Contains("XZ")) planeCombo.SelectedIndex = 1;
            else if (Curve.Tag.Contains("YZ")) planeCombo.SelectedIndex = 2;
        }
        public void UpdateCurrentCurvePoints(string CurveName)
        {
            var curve = GetCurve(CurveName);
            if (curve == null) return;
            UpdateCurrentCurvePoints(curve);
        }

        /// <summary>
        /// Replaces the named curve's points with fresh X/Y copies of the working list.
        /// </summary>
        public void UpdateCurrentCurveData()
        {
            if (isFirstUpdateCurrentCurveData)
            {
                isFirstUpdateCurrentCurveData = false;
                return;
            }
            var curve = GetCurve(CurrentCurveName);
            if (curve == null) return;
            curve.Clear();
            foreach (SplinePoint p in currentCurvePoints)
            {
                curve.Add(new SplinePoint(p.X, p.Y));
            }
        }

        /// <summary>
        /// The new curve starts with one point at (0,0). Its name goes just before the last combo
        /// item so the add entry stays last. Selecting it fires curveCombo_SelectionChanged, which
        /// saves the previous curve and loads this one.
        /// </summary>
        public void AddCurve()
        {
            var curve = new Spline();
            curve.Add(new SplinePoint());
            Curves.Add(curve);
            curveCombo.Items.Insert(curveCombo.Items.Count - 1, curve.Name);
            curveCombo.SelectedItem = curve.Name;
        }
        public void DeleteCurve(string CurveName)
        {
            var curve = GetCurve(CurveName);
            if (curve == null)
            {
                WelvarixMessageBoxs.Show("曲线不存在！");
                return;
            }
            // The OriginName is recorded before removal so callers can learn which curves went
            // away.
            deletedCurves.Add(curve.OriginName);
            curveCombo.Items.Remove(curve.Name);
            Curves.Remove(curve);
            currentCurvePoints.Clear();
            curveNameText.Text = string.Empty;
        }
        /// <summary>
        /// X and Y are tracked separately, so the result need not be an actual point: (1,5) and
        /// (3,2) give (3,5). With no points at all, the seed value is returned.
        /// </summary>
        public SplinePoint GetMaxPoint()
        {
            SplinePoint maxPoint = new SplinePoint(-1.79769313486232e+307, -1.79769313486232e+307); 
            foreach (Spline curve in Curves)
            {
                foreach (SplinePoint point in curve)
                {
                    if (point.X > maxPoint.X) maxPoint.X = point.X;
                    if (point.Y > maxPoint.Y) maxPoint.Y = point.Y;
                }
            }
            return maxPoint;
        }
        public SplinePoint GetMinPoint()
        {
            SplinePoint minPoint= new SplinePoint(1.79769313486232e+307, 1.79769313486232e+307);
            foreach (Spline curve in Curves)
            {
                foreach (SplinePoint point in curve)
                {
                    if (point.X < minPoint.X) minPoint.X = point.X;
                    if (point.Y < minPoint.Y) minPoint.Y = point.Y;
                }
            }
            return minPoint;
        }
        #endregion

        #region 私有方法
        #endregion

        #region  窗体事件
        private void deletePoint_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's SplinePoint, so its index locates the
            // row to remove.
            int index = currentCurvePoints.IndexOf((SplinePoint)((FrameworkElement)sender).DataContext);
            if (index > -1)
            {
                // Deleting the last remaining point instead asks whether to delete the whole
                // curve, so this path never leaves a curve with zero points.
                if (currentCurvePoints.Count == 1)
                {
                    if (WelvarixMessageBoxResult.Yes == WelvarixMessageBoxs.Show("是否删除曲线：" + CurrentCurveName + "？", "确认", WelvarixMessageBoxButton.YesNo))
                    {
                        DeleteCurve(CurrentCurveName);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    currentCurvePoints.RemoveAt(index);
                }
            }
        }
        private void pointsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void insertPoint_Click(object sender, RoutedEventArgs e)
        {
            int index = currentCurvePoints.IndexOf((SplinePoint)((FrameworkElement)sender).DataContext);
            if (index > -1)
            {
                // The new (0,0) point goes at the clicked row's index, pushing that row down, or
                // one past it when the direction combo's text contains "向后".
                int insertIndex = index;
                if (insertDirectCombo.SelectedItem.ToString().Contains("向后"))
                {
                    insertIndex++;
                }
                currentCurvePoints.Insert(insertIndex, new SplinePoint());
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            foreach (Spline curve in Curves)
            {
                curveCombo.Items.Add(curve.Name);
            }
            // The add entry is appended after all curve names; AddCurve relies on it being last.
            curveCombo.Items.Add("添加曲线...");
            if (CurrentCurveName != string.Empty && curveCombo.Items.Count > 0)
            {
                curveCombo.SelectedItem = CurrentCurveName;
            }
        }

        private void curveCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (curveCombo.SelectedItem == null) return;
            // Choosing the add entry creates a curve instead of switching to it.
            if (curveCombo.SelectedItem.ToString().Contains("添加曲线"))
            {
                AddCurve();
            }
            else
            {
                // The order matters: the old curve is saved while CurrentCurveName still names it,
                // and only then does the name switch and the new curve load. Swapping the steps
                // would write the old points into the new curve.
                UpdateCurrentCurveData();
                CurrentCurveName = curveCombo.SelectedItem.ToString();
                UpdateCurrentCurvePoints(CurrentCurveName);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // Only the curve on screen needs saving here, because every other curve was saved when
            // the user switched away from it.
            UpdateCurrentCurveData();
            this.Close();
        }
        private void planeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var curve = GetCurve(CurrentCurveName);
            if (curve == null) return;
            // The value stored in Tag is what UpdateCurrentCurvePoints later matches with Contains
            // to restore the plane.
            curve.Tag = planeCombo.SelectedValue.ToString();
        }

        private void btnAddCurve_Click(object sender, RoutedEventArgs e)
        {
            this.AddCurve();
        }

        private void btnDeleteCurve_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteCurve(this.CurrentCurveName);
        }

        private void curveNameText_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var curveOld = GetCurve(CurrentCurveName);
            var curveNew = GetCurve(curveNameText.Text.Trim());
            // Assigning the text to a WPF Path's Name checks that it is a valid element name. An
            // invalid name throws and is reported.
            Path curve;
            try
            {
                curve = new Path();
                curve.Name = curveNameText.Text.Trim();
            }
            catch
            {
                WelvarixMessageBoxs.Show("名字不合法！只能以字母或汉字开始，而且不能包含任何标点符号。");
                return;
            }
            // Renaming needs the current curve to exist and no curve to hold the new name already.
            // Typing the unchanged name therefore does nothing.
            if (curveOld == null || curveNew != null) return;
            // Points are saved before renaming. The selection change that follows runs
            // UpdateCurrentCurveData with the old name, which then finds no curve and writes
            // nothing.
            UpdateCurrentCurveData();
            curveOld.Name = curveNameText.Text.Trim();
            var index = curveCombo.Items.IndexOf(CurrentCurveName);
            curveCombo.Items[index] = curveOld.Name;
            curveCombo.SelectedItem = curveOld.Name;
        }
        #endregion
    }
}
