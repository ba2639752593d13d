/*
 * Holds one editable curve as an observable list of SplinePoint, along with editing flags, normal
 * and highlight colours, and a curve coefficient. Callers read its extents through the min/max
 * helpers and flatten its points into double arrays, 2D or 3D, in two layouts. Both Load methods
 * clear the list first, so each one replaces the whole content.
 */
namespace Welvarix.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    public class Spline : ObservableCollection<SplinePoint>{
        private string originName;
        private string name;
        private string tag;
        private bool isEnabled;
        private bool isMoveable;
        private bool isDeletable;
        private bool continueDrawPoint;
        private bool isClosed;
        private Brush normalColor;
        private Brush hilightColor;
        private double coeffcient;
        public string OriginName {get{return originName;}set{originName = value;}}
        public string Name {get{return name;}set{name = value;}}
        public string Tag { get { return tag; } set { tag = value; } }
        /// <summary>
        /// 控制线是否有效
        /// </summary>
        public bool IsEnabled {get{return isEnabled;}set{isEnabled = value;}}
        /// <summary>
        /// 控制节点是否可移动
        /// </summary>
        public bool IsMoveable {get{return isMoveable;}set{isMoveable = value;}}
        /// <summary>
        /// 控制节点是否可删除
        /// </summary>
        public bool IsDeletable {get{return isDeletable;}set{isDeletable = value;}}
        /// <summary>
        /// 是否可继续绘制控制节点
        /// </summary>
        public bool ContinueDrawPoint {get{return continueDrawPoint;}set{continueDrawPoint = value;}}
        /// <summary>
        /// 是否闭合
        /// </summary>
        public bool IsClosed {get{return isClosed;}set{isClosed = value;}}
        /// <summary>
        /// 非选定状态下的颜色
        /// </summary>
        public Brush NormalColor {get{return normalColor;}set{normalColor = value;}}
        /// <summary>
        /// 选定状态下的颜色
        /// </summary>
        public Brush HilightColor {get{return hilightColor;}set{hilightColor = value;}}
        /// <summary>
        /// 曲线系数
        /// </summary>
        public double Coefficient {get{return coeffcient;}set{coeffcient = value;}}
        public Spline() {
            // The generated name is "Curve" plus a GUID with its hyphens removed, which keeps
            // unnamed curves distinct. Name starts out equal to it.
            this.OriginName = "Curve" + Guid.NewGuid().ToString().Replace("-", "");
            this.Name = this.OriginName;
            this.Tag = "XY";
            this.IsEnabled = true;
            this.IsMoveable = true;
            this.IsDeletable = true;
            this.ContinueDrawPoint = true;
            this.IsClosed = false;
            this.NormalColor = Brushes.Black;
            this.HilightColor = Brushes.Red;
            this.Coefficient = 0.5;
        }
        /// <summary>
        /// 初始化一个控制线
        /// </summary>
        /// <param name="name">控制线名称</param>
        public Spline(string name) {
            // Only the empty string triggers a generated name; null is stored as is. This
            // constructor leaves IsClosed false and Coefficient 0 from the field defaults, whereas
            // the parameterless one sets Coefficient to 0.5.
            if(name == string.Empty) {
                this.OriginName = "Curve" + Guid.NewGuid().ToString().Replace("-", "");
            }
            else {
                this.OriginName = name;
            }
            this.Name = this.OriginName;
            this.Tag = "XY";
            this.IsEnabled = true;
            this.IsMoveable = true;
            this.IsDeletable = true;
            this.ContinueDrawPoint = true;
            this.NormalColor = Brushes.Black;
            this.HilightColor = Brushes.Red;
        }
        
        public double GetMaxXValue() {
            // An empty spline returns double.MinValue here, and the Min variants return
            // double.MaxValue. SplineCollection's folds therefore treat an empty spline as
            // contributing nothing.
            double retValue = double.MinValue;
            for(int i = 0; i < this.Count; i++){
                if(this[i].X > retValue) retValue = this[i].X;
            }
            return retValue;
        }
        public double GetMinXValue() {
            double retValue = Double.MaxValue;
            for (int i = 0; i < this.Count; i++) {
                if (this[i].X < retValue) retValue = this[i].X;
            }
            return retValue;
        }
        public double GetMaxYValue() {
            double retValue = double.MinValue;
            for (int i = 0; i < this.Count; i++) {
                if (this[i].Y > retValue) retValue = this[i].Y;
            }
            return retValue;
        }
        public double GetMinYValue() {
            double retValue = Double.MaxValue;
            for (int i = 0; i < this.Count; i++) {
                if (this[i].Y < retValue) retValue = this[i].Y;
            }
            return retValue;
        }

        /// <summary>
        /// Replaces the content: it clears the list, then appends each point in source order.
        /// </summary>
        public void Load(IList<SplinePoint> source) {
            this.Clear();
            foreach(SplinePoint sp in source) {
                this.Add(sp);
            }
        }


        /// <summary>
        /// FixTail layout puts one row per point with the coordinate index last. For 3 points the
        /// result is [3,2], and ret[1,0] is the second point's X.
        /// </summary>
        public double[,] To2DObjectArrayFixTail() {
            double[,] ret = new Double[this.Count, 2];
            for(int i = 0; i < this.Count; i++) {
                ret[i, 0] = this[i].X;
                ret[i, 1] = this[i].Y;
            }
            return ret;
        }
        public double[,] To3DObjectArrayFixTail() {
            double[,] ret = new Double[this.Count, 3];
            for(int i = 0; i < this.Count; i++) {
                ret[i, 0] = this[i].X;
                ret[i, 1] = this[i].Y;
                ret[i, 2] = this[i].Z;
            }
            return ret;
        }
        /// <summary>
        /// FixHead layout swaps the axes: row 0 holds every X and row 1 every Y, so 3 points give
        /// [2,3].
        /// </summary>
        public double[,] To2DObjectArrayFixHead() {
            double[,] ret = new Double[2, this.Count];
            for(int i = 0; i < this.Count; i++) {
                ret[0, i] = this[i].X;
                ret[1, i] = this[i].Y;
            }
            return ret;
        }
        public double[,] To3DObjectArrayFixHead() {
            double[,] ret = new Double[3, this.Count];
            for(int i = 0; i < this.Count; i++) {
                ret[0, i] = this[i].X;
                ret[1, i] = this[i].Y;
                ret[2, i] = this[i].Z;
            }
            return ret;
        }
        /// <summary>
        /// Defaults to the point-per-row form with a Z column.
        /// </summary>
        public double[,] ToObjectArray() {
            return To3DObjectArrayFixTail();
        }
        public double[,] ToObjectArray(bool fixTail) {
            if (fixTail) {
                return To3DObjectArrayFixTail();
            }
            else {
                return To3DObjectArrayFixHead();
            }
        }
        /// <summary>
        /// is2D chooses between X,Y and X,Y,Z columns; fixTail chooses point-per-row or
        /// coordinate-per-row.
        /// </summary>
        public double[,] ToObjectArray(bool fixTail,bool is2D) {
            if(is2D) {
                if (fixTail) {
                    return To2DObjectArrayFixTail();
                }
                else {
                    return To2DObjectArrayFixHead();
                }
            }
            else {
                if (fixTail) {
                    return To3DObjectArrayFixTail();
                }
                else {
                    return To3DObjectArrayFixHead();
                }
            }
        }

        /// <summary>
        /// The column count decides the point kind. Two columns (upper bound 1) build X,Y points,
        /// while three or more use only the first three as X,Y,Z. A single column adds nothing,
        /// leaving the spline empty after the clear.
        /// </summary>
        public void Load(object[,] points) {
            int rowUpper = points.GetUpperBound(0);
            int colUpper = points.GetUpperBound(1);
            this.Clear();
            double x, y, z;
            for (int i = 0; i <= rowUpper; i++) {
                if (colUpper == 1) {
                    x = Convert.ToDouble(points[i, 0]);
                    y = Convert.ToDouble(points[i, 1]);
                    this.Add(new SplinePoint(x, y));
                }
                else if (colUpper > 1) {
                    x = Convert.ToDouble(points[i, 0]);
                    y = Convert.ToDouble(points[i, 1]);
                    z = Convert.ToDouble(points[i, 2]);
                    this.Add(new SplinePoint(x, y, z));
                }
            }
        }
    }
}
