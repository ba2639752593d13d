namespace Welvarix.Controls
{
    /// <summary>
    /// Direction in which an edit point may be dragged; stored by name in the exported .xls.
    /// </summary>
    public enum DragPolicy
    {
        XAxis,
        YAxis,
        XYAxis,
        Fixed
    }

    /// <summary>
    /// Grid lines of the spline editor; the names are the menu tags, in menu order.
    /// </summary>
    public enum GridLineType
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    public enum AxisMarkLabePosition
    {
        Default,
        Top,
        Bottom,
        Left,
        Right
    }

    public enum OriginPointPosition
    {
        LeftBottom,
        Center,
        LeftCenter
    }

    public enum EditorState
    {
        CanNotAddPoint,
        CanAddPoint,
        ContinueAddPoint
    }

    public delegate void SplineEventHandle(object sender, Spline spline);

    public delegate void EditPointEvent(object sender, SplinePoint point);
}
