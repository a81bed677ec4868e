using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Outgoing transition of a tree element state.
    /// </summary>
    [ViewModel(typeof (TreeElementTransitionsViewData))]
	public class TreeElementTransitionsViewModel : ViewModel
	{
		#region Private Fields

		private String _eventTypeName;
		private EntityId _eventTypeId;
		private Dictionary<String, Object> _additionalValues;
        #endregion

        #region Construction

		public TreeElementTransitionsViewModel() : base()
		{
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Name property of EventType
		/// </summary>
		public String EventTypeName
		{
			get { return _eventTypeName; }
			internal set
			{
				// Internal setter, so only this assembly can set the name, mainly through
				// CopyFromViewData.
				if (_eventTypeName != value)
				{
					_eventTypeName = value;
					FirePropertyChanged("EventTypeName");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Reference to event type of the transition.
		/// </summary>
		public EntityId EventTypeId
		{
			get { return _eventTypeId; }
			// Always stores the value and raises "Item[]"; "EventTypeId" is raised only on a
			// change that ignores version. There is no Validate call, since this type has no
			// validation.
			internal set {
				EntityId oldValue = _eventTypeId;
				_eventTypeId = value; 
				if (oldValue == null && _eventTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_eventTypeId))
				{
					FirePropertyChanged("EventTypeId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
		/// Dictionary with additional values. A DataController can provide additional values upon
		/// the request of a ViewModel.
		/// </summary>
		public Dictionary<String, Object> AdditionalValues
		{
			get { return _additionalValues; }
			private set {
				if (_additionalValues != value)
				{
					_additionalValues = value; 
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Gets the value for the given index.
		/// </summary>
		/// <param name="index">The name of the property.</param>
		public object this[String index]
		{
			get
			{
				// Additional values win over EventTypeName and EventTypeId when a key collides.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				switch(index)
				{
					case "EventTypeName":
						return this.EventTypeName;
					case "EventTypeId":
						return this.EventTypeId;
					default:
						return null;
				}
			}
		}
		#endregion

		#region Copy Functions
		protected override void CopyFromViewData(ViewData viewData)
		{
			TreeElementTransitionsViewData viewData_ = (TreeElementTransitionsViewData) viewData;
			this.EventTypeName = viewData_.EventTypeName;
			this.EventTypeId = viewData_.EventTypeId;
			this.AdditionalValues = viewData_.AdditionalValues;
		}
		#endregion

		#region Observed Entity Ids
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// The event type id is watched too, so changes to that entity reach this transition as
			// well as its own id.
			if (EventTypeId != null)
			{
				yield return EventTypeId;
			}
		}
		#endregion
    }
}
