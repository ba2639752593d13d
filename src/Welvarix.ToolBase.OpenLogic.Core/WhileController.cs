/*
 * Runs its child activities as a loop body for as long as a condition holds. The condition is
 * checked before the first pass and again each time the last child finishes. Execute and the
 * completion callback use the same scheduling loop, and GetChildrenActivity reports the children
 * that are controllers themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Activities;
using System.Activities.Statements;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.Controls.Diagram.Connector.Activities;
using System.Collections.ObjectModel;
using Welvarix.Controls.SearchBox;
using System.Windows.Controls;

namespace Welvarix.ToolBase.OpenLogic.Core
{
    public class WhileController : OpenLogicControllerBaseActivity
    {
        public Collection<Activity> Activities { get; private set; }
        public ConditionBase Condition { get; set; }

        public WhileController()
        {
            Activities = new Collection<Activity>();
        }

        protected override void Execute(NativeActivityContext context)
        {
            base.Execute(context);
            // A node whose condition was never picked fails the run with a message of its own; a
            // false result on the first check completes the controller without running any child.
            if (Condition == null) throw new InvalidOperationException("A while step has no condition; pick one in its settings.");
            if (Condition.Calculate() == true)
            {
                // Scheduled children run in reverse of scheduling order. With three children,
                // index 2 is scheduled first with the callback, then 1 and 0, so they run in the
                // order 0, 1, 2.
                for (int i = Activities.Count - 1; i >= 0; i--)
                {
                    //Start from the end :)
                    if (i != (Activities.Count - 1))
                    {
                        context.ScheduleActivity(Activities[i]);
                    }
                    else
                    {
                        //We need the callback the last activity
                        context.ScheduleActivity(Activities[i], WhileActivityCompletionCallback);
                    }
                }
            }
        }

        /// <summary>
        /// This fires when the last child completes: a true condition schedules another full pass,
        /// and a false one lets the controller complete. With no children, no child carries a
        /// callback, so the loop ends after the first check.
        /// </summary>
        void WhileActivityCompletionCallback(NativeActivityContext context, ActivityInstance completedInstance)
        {
            if (Condition.Calculate() == true)
            {
                for (int i = Activities.Count - 1; i >= 0; i--)
                {
                    //Start from the end :)
                    if (i != (Activities.Count - 1))
                    {
                        context.ScheduleActivity(Activities[i]);
                    }
                    else
                    {
                        //We need the callback the last activity
                        context.ScheduleActivity(Activities[i], WhileActivityCompletionCallback);
                    }
                }
            }
        }

        public override List<OpenLogicControllerBaseActivity> GetChildrenActivity()
        {
            List<OpenLogicControllerBaseActivity> ChildrenActivity = base.GetChildrenActivity();
            foreach (Activity CurrentActivity in Activities)
            {
                // Only direct children that derive from the controller base are added, and plain
                // activities are skipped.
                if (CurrentActivity is OpenLogicControllerBaseActivity)
                    ChildrenActivity.Add(CurrentActivity as OpenLogicControllerBaseActivity);
            }
            return ChildrenActivity;
        }
    }
}
