using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using EntityExtensionType = Ixtevo.RiaFramework.RiaServices.EntityExtensionType;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Contains methods for extending entity operations for the entity Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort.
	/// </summary>
	public class ActivityPortDeletedExtension : EntityExtensionBase<ActivityPort>
	{
		///<summary>
		/// Extension type
		///</summary>
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		/// <summary>
		/// Handles the OnDelete-event for the entity Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		public override void OnDelete(ISession session, ActivityPort entity)
		{
		    RiaSession riaSession;
		    // The state change needs a RiaSession. When none is attached to the NHibernate
		    // session, the deletion passes without a state change.
		    if (session.TryGetRiaSession(out riaSession))
            {
		    	StateHandler.ChangeState(riaSession, entity, "ActivityPortDeleted");
		    }
		}
	}
}
