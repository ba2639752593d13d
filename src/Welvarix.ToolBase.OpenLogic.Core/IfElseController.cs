/*
 * A workflow step that chooses between two child activities by a condition. Execute runs the base
 * step and then calls Condition.Calculate. A true result schedules Activities[0] and a false one
 * schedules Activities[1], while a branch with no activity at that position just ends the step.
 * GetChildrenActivity adds to the base list those branch activities that are OpenLogic
 * controllers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Activities;
using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.ToolBase.OpenLogic.Core
{
  public class IfElseController:OpenLogicControllerBaseActivity
  {
    /// <summary>
    /// Activities 用來作為If Else狀態時的分歧操作清單
    /// </summary>
    public Collection<Activity> Activities { get; private set; }
    /// <summary>
    /// Condition用來判斷流程分歧
    /// </summary>
    public ConditionBase Condition { get; set; }

    public IfElseController()
      :base()
    {
      Activities = new Collection<Activity>();
    }
    protected override void Execute(NativeActivityContext context)
    {
      base.Execute(context);
      // A node whose condition was never picked fails the run with a message of its own.
      if (Condition == null) throw new InvalidOperationException("An if/else step has no condition; pick one in its settings.");
      // For example, with only one activity in the list, a false result schedules nothing.
      if (Condition.Calculate())
      {
        if (Activities.Count>0)
        {
          context.ScheduleActivity(Activities[0]);
        }
      }
      else
      {
        if (Activities.Count>1)
        {
          context.ScheduleActivity(Activities[1]);
        }
      }
    }
    public override List<OpenLogicControllerBaseActivity> GetChildrenActivity()
    {
      List<OpenLogicControllerBaseActivity> result = base.GetChildrenActivity();
      // Branch activities that are not OpenLogicControllerBaseActivity are left out of the result.
      foreach (Activity item in Activities)
      {
        if (item is OpenLogicControllerBaseActivity)
        {
          result.Add(item as OpenLogicControllerBaseActivity);
        }
      }
      return result;
    }
  }
}
