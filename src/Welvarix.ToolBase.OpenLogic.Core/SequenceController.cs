/*
 * Workflow controller that runs a list of child activities as a sequence and reports which of
 * those children are OpenLogic controllers.
 */
using System.Activities;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.ToolBase.OpenLogic.Core
{
    public class SequenceController : OpenLogicControllerBaseActivity
    {
        public Collection<Activity> Activities { get; private set; }
        public SequenceController()
        {
            Activities = new Collection<Activity>();
        }
        protected override void Execute(NativeActivityContext context)
        {
            base.Execute(context);
            
            // Walks from the last index down so that, with the workflow scheduler running the most
            // recently scheduled item first, Activities[0] starts first.
            for (int index = this.Activities.Count-1; index >= 0; index--)
            {
                context.ScheduleActivity(Activities[index]);
            }
        }
        public override System.Collections.Generic.List<OpenLogicControllerBaseActivity> GetChildrenActivity()
        {
            var list = base.GetChildrenActivity();
            foreach (var activity in this.Activities)
            {
                // Children of any other activity type are left out of the returned list.
                if (activity is OpenLogicControllerBaseActivity)
                {
                    list.Add(activity as OpenLogicControllerBaseActivity);
                }
            }
            return list;
        }
    }
}
