/*
 * A mutable point with X, Y and Z plus editing flags, an index and a drag policy. Every
 * constructor chains back to the parameterless one, which sets the defaults. The defaults are zero
 * coordinates, editable and deletable, unlocked, Index int.MinValue and DragPolicy.XYAxis. Each
 * overload then overrides only the values it takes.
 */
using System.Windows;

namespace Welvarix.Controls
{
    public class SplinePoint
    {
        double x;
        double y;
        double z;
        bool isEditable;
        bool isDeletable;
        bool isLocked;
        int index;
        DragPolicy dragPolicy;
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }

        public double Z { get => z; set => z = value; }
        public bool IsEditable { get => isEditable; set => isEditable = value; }
        public bool IsDeletable { get => isDeletable; set => isDeletable = value; }
        public bool IsLocked { get => isLocked; set => isLocked = value; }
        public int Index { get => index; set => index = value; }
        public DragPolicy DragPolicy { get => dragPolicy; set => dragPolicy = value; }

        public SplinePoint()
        {
            X = 0;
            Y = 0;
            Z = 0;
            IsEditable = true;
            IsDeletable = true;
            IsLocked = false;
            this.Index = int.MinValue;
            this.DragPolicy = Controls.DragPolicy.XYAxis;
        }
        /// <summary>
        /// Z stays 0 and the flags keep their defaults.
        /// </summary>
        public SplinePoint(double x, double y) : this()
        {
            X = x;
            Y = y;
        }
        
        public SplinePoint(double x, double y, bool isDeletable) : this(x, y)
        {
            this.IsDeletable = isDeletable;
        }
       
        /// <summary>
        /// The chain sets X, Y and then IsDeletable before IsEditable is applied.
        /// </summary>
        public SplinePoint(double x, double y, bool isDeletable, bool isEditable) : this(x, y, isDeletable)
        {
            this.IsEditable = isEditable;
        }
        public SplinePoint(double x, double y, double z) : this(x, y)
        {
            this.Z = z;
        }
        public SplinePoint(double x, double y, double z, bool isDeletable) : this(x, y, z)
        {
            this.IsDeletable = isDeletable;
        }
        public SplinePoint(double x, double y, double z, bool isDeletable, bool isEditable) : this(x, y,z, isDeletable)
        {
            IsEditable = isEditable;
        }
        /// <summary>
        /// Z is dropped; only X and Y carry over.
        /// </summary>
        public Point ToPoint()
        {
            return new Point(X, Y);
        }
        /// <summary>
        /// Resets only the two permission flags. Coordinates, IsLocked, Index and DragPolicy are
        /// left as they are.
        /// </summary>
        protected virtual void InitProperty()
        {
            IsEditable = true;
            IsDeletable = true;
        }
    }

}
