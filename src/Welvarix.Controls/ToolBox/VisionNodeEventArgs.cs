using System;

namespace Welvarix.Controls
{
    public class VisionNodeEventArgs : EventArgs
    {
    }

    public class VisionNodeMovingEventArgs : EventArgs
    {
    }

    public delegate void VisionNodeEventHandle(object sender, VisionNodeEventArgs e);

    public delegate void VisionNodeMovingEventHandle(object sender, VisionNodeMovingEventArgs e);
}

namespace Welvarix.Controls.Diagram
{
    /// <summary>
    /// Number of diagram nodes loaded so far; reset before a diagram is opened.
    /// </summary>
    public static class VisionNodeCounter
    {
        public static int Count { get; set; }
    }
}

namespace Welvarix.Controls.Diagram.Connector.Activities
{
    /// <summary>
    /// Side of an activity node where a connector meets it.
    /// </summary>
    public enum ConnectorAnchor
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
