/*
 * Wraps a state or its revision. It copies the position at construction and reads the icon bytes
 * from the wrapped instance on each access. The icon is null when Instance is neither kind.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class StateObject : IStateElementObject
  {
    public StateObject(QueryPropertiesService service, IState entity)
      : base(service, entity)
    {
      Position = entity.Position;
    }

    public StateObject(QueryPropertiesService service, IStateRevision revision)
      : base(service, revision)
    {
      Position = revision.Position;
    }

    public virtual byte[] Icon =>
      Instance is IState iState
        ? iState.Icon
        : Instance is IStateRevision iStateRevision ? iStateRevision.Icon : null;
  }
}
