/*
 * View model for a transition type that copies an event type name and id from view data. It lists
 * both its own entity id and the event type id as observed ids. The id setter compares without
 * regard to version.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessTransitionTypeViewData))]
	public class ProcessTransitionTypeViewModel: ViewModel
	{
		private string _eventTypeName;
		private EntityId _eventTypeId;
		public ProcessTransitionTypeViewModel()
		{
		}

		public string EventTypeName
		{
			get { return _eventTypeName; }
			internal set
			{
				if(_eventTypeName != value)
				{
					_eventTypeName = value;
					FirePropertyChanged( "EventTypeName" );
				}
			}
		}

		public EntityId EventTypeId
		{
			get { return _eventTypeId; }
			internal set
			{
				// The new id is always stored, but the notification fires only on a change from
				// null to a value or to an id that differs ignoring version. For example, the same
				// id with a newer version is stored silently.
				EntityId oldValue = _eventTypeId;
				_eventTypeId = value;
				if (oldValue == null && _eventTypeId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_eventTypeId))
				{
					FirePropertyChanged( "EventTypeId" );
				}
			}
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			#pragma warning disable RS0030
			var processTransitionTypeViewData = (Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessTransitionTypeViewData)viewData;
			#pragma warning restore RS0030

			EventTypeName = processTransitionTypeViewData.EventTypeName;
			EventTypeId = processTransitionTypeViewData.EventTypeId;
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The own entity id comes first and the event type id second, and either one is
			// skipped when null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (EventTypeId != null)
			{
				yield return EventTypeId;
			}
		}
	}
}
