/*
 * Runs one robot as a workflow step: after the base step, it looks up the robot's proxy by ID,
 * resolves the driver registered for the robot's target host, loads that driver's parser for the
 * robot type and runs the robot. The run's outputs are cached in the current context under a key
 * made of the workflow instance and this step's InstanceID. A run that ends in the ERROR state
 * then fails the step.
 */
using System;
using System.Activities;
using Welvarix.BizBase.Driver;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.ToolBase.OpenLogic.Core
{
    /// <summary>
    /// One robot step (the "StandardRobot" entry): runs the robot through the driver of its target host
    /// ("bizdriver." + host in the container) and publishes its outputs for the later steps.
    /// </summary>
    public class StandardRobotController : OpenLogicControllerBaseActivity
    {
        protected override void Execute(NativeActivityContext context)
        {
            base.Execute(context);
            if (RuntimeStateHelper.AbortWorkflow) return;
            IRobotProxy proxy = RobotHelper.GetRobotProxy(ID);
            var welvarixContext = WelvarixContextManager.GetContext();
            string host = proxy.GetRobotTargetHost();
            // The host is lowercased, so "ABC" and "abc" both resolve "bizdriver.abc".
            IBizDriver driver = welvarixContext.Container.Resolve<IBizDriver>("bizdriver." + host.ToLowerInvariant());
            if (driver == null) throw new InvalidOperationException("No driver runs robots of the target host \"" + host + "\" (robot " + proxy.GetRobotName() + ").");
            IRobotParser parser = driver.LoadRobotParser(proxy.GetRobotType());
            string workflowId = context.WorkflowInstanceId.ToString();
            WelvarixPassArgument argument = new WelvarixPassArgument
            {
                RobotProxy = proxy,
                Mappings = new RobotMappingsArgument(workflowId, InstanceID),
                RobotRunStateArgument = new WelvarixRobotRunState()
            };
            Parameters outputs = null;
            RunOnStaThread(() => driver.Run(argument, parser, out outputs));
            // This is stored before the state check, so a failed run still leaves its outputs for
            // later steps, null if the driver set none.
            welvarixContext.AddCurrentCache(WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + workflowId + InstanceID, outputs);
            if (argument.RobotRunStateArgument.RobotRunState == RobotRunState.ERROR)
            {
                throw new InvalidOperationException(argument.RobotRunStateArgument.RobotRunException);
            }
        }
    }
}
