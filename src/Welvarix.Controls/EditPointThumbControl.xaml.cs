/*
 * Code-behind for a user control that re-raises its thumb's drag start, drag delta and drag
 * completion as its own DragStarted, DragDelta and DragCompleted events. It passes itself as
 * sender, so listeners can tell which edit point moved.
 */
namespace Welvarix.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    public partial class EditPointThumbControl {
        public delegate void EditPointEvent(object sender, DragDeltaEventArgs e);
        /// <summary>
        /// Delta发生了偏移
        /// </summary>
        public event DragDeltaEventHandler DragDelta = null;
        /// <summary>
        /// 开始拖拽
        /// </summary>
        public event EventHandler DragStarted = null;
        /// <summary>
        /// 拖拽完成
        /// </summary>
        public event EventHandler DragCompleted = null;
        public EditPointThumbControl() {
            InitializeComponent();
        }
        /// <summary>
        /// 控制点的开始拖拽方法
        /// </summary>
        private void EditPointThumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e) {
            // The null check lets the control work with no subscribers. The thumb's event args are
            // passed on unchanged.
            if (DragStarted != null) DragStarted(this, e);
        }
        private void EditPointThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            if (DragDelta != null) DragDelta(this, e);
        }
        private void EditPointThumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e) {
            if (DragCompleted != null) DragCompleted(this, e);
        }
    }
}
