namespace GalneZo.AppCore.ViewModels;

/// <summary>What the plans page offers for a plan.</summary>
public enum PlanAction
{
    /// <summary>
    /// As the first member, Choose is default(PlanAction), so an unset action offers the plan as
    /// new.
    /// </summary>
    Choose,    // no current entitlement
    Upgrade,   // current plan, higher tier
    Switch,    // current plan, same or lower tier
    Renew,     // current plan, same plan restarting
    Manage,    // always a manage route
    Included,  // the one plan already running: plainly named, not actionable
}
