/*
 * Treats a transition type as internal when its event type belongs to no state machine or is named
 * in GenericStateMachineEvents.GenericStaticEvents.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

	namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class IsInternalTransition : PredicateBase<ITransitionType>
	{
		public override bool Invoke(RiaSession session, ITransitionType transitionType, string propertyName, string param)
		{
			// A null transition type or event type yields false instead of throwing.
			return 
				transitionType != null && 
				transitionType.EventType != null && 
				(transitionType.EventType.StateMachine == null 
				 || GenericStateMachineEvents.GenericStaticEvents.Contains(transitionType.EventType.Name));
		}
	}
}
