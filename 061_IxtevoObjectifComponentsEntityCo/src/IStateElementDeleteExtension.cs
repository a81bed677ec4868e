/*
 * Runs when a state element is deleted. It loads every accepted activity port state that refers to
 * that element and removes each one, with no persistence check.
 */
using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  public class IStateElementDeleteExtension : EntityExtensionBase<IStateElement>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Delete;
    }

    public override void OnDelete(ISession session, IStateElement stateElement)
    {
      var acceptedActivityPortStateInstances = session.CreateCriteria<AcceptedActivityPortState>().Add(Restrictions.Eq("StateElement", stateElement)).List<AcceptedActivityPortState>();
      foreach (var acceptedActivityPortStateInstance in acceptedActivityPortStateInstances)
        acceptedActivityPortStateInstance.Remove();
    }
  }
}
