using NHibernate;
using NHibernate.Id;
using NHibernate.Mapping;
using NHibernate.Proxy;
using Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  /// <summary>
  /// Class containing string constants of state machine events.
  /// </summary>
  public class StateMachineEvents
  {
    #region Constants
    /// <summary>
    /// Triggered when a <see cref="ActivityPort"/> is about to be deleted.
    /// </summary>
    public const string STATEMACHINE_EVENT_ACTIVITYPORTDELETED = @"ActivityPortDeleted";
    #endregion
  }
}
