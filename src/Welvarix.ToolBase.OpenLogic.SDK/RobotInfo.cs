using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Welvarix.FrameBase.Service;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// A robot placed in a flow: the node that shows it, its package and its activity.
    /// Two infos are equal when they name the same node and activity instance.
    /// </summary>
    public class RobotInfo
    {
        public object OwnerNode { get; set; }
        public IRobotProxy Proxy { get; set; }
        public OpenLogicElementActivity RelatedActivity { get; set; }

        internal Guid InstanceID
        {
            get { return RelatedActivity == null ? Guid.Empty : RelatedActivity.InstanceID; }
        }

        public override bool Equals(object obj)
        {
            RobotInfo other = obj as RobotInfo;
            return other != null && Equals(OwnerNode, other.OwnerNode) && InstanceID == other.InstanceID;
        }

        public override int GetHashCode()
        {
            return (OwnerNode == null ? 0 : OwnerNode.GetHashCode()) ^ InstanceID.GetHashCode();
        }
    }

    public class RobotInfoCollection : ObservableCollection<RobotInfo>
    {
        public void RemoveRobotInfo(Guid instanceId)
        {
            foreach (RobotInfo info in this.Where(r => r.RelatedActivity != null && r.RelatedActivity.InstanceID == instanceId).ToList())
            {
                Remove(info);
            }
        }
    }

    /// <summary>
    /// A robot parameter offered by the parameters toolbox; a collection of them is its drag payload.
    /// </summary>
    public class ParameterInfo
    {
        public Parameter Parameter { get; set; }
        public RobotInfo OwnerRobot { get; set; }
    }

    public class ParameterInfoCollection : List<ParameterInfo>
    {
    }

    public class ControlViewEventArgs : RoutedEventArgs
    {
        public ControlViewEventArgs(RoutedEvent routedEvent, RobotInfo addedRobot, RobotInfo removedRobot)
            : base(routedEvent)
        {
            AddedRobot = addedRobot;
            RemovedRobot = removedRobot;
        }

        public RobotInfo AddedRobot { get; private set; }
        public RobotInfo RemovedRobot { get; private set; }
    }

    public delegate void ControlViewEventHandle(object sender, ControlViewEventArgs e);

    public class ControllerContainerEventArgs : RoutedEventArgs
    {
        public ControllerContainerEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }
    }

    public delegate void ControllerContainerEventHandle(object sender, ControllerContainerEventArgs e);
}
