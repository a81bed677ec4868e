/*
 * Mirrors a requirements backlog activity view data object as a sortable, bindable item.
 * CopyFromViewData copies the workload, activity id, time stamp and extra-values dictionary, while
 * CopyToViewData writes back only the dictionary. The string indexer reads dictionary entries
 * first and then the named properties, but every indexer write goes into the dictionary. Sorting
 * delegates to RequirementsBacklogViewModel.CompareRequirementBacklogItems, and the observed ids
 * include the activity id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsBacklogActivityViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class RequirementsBacklogActivityViewModel : ValidatingViewModel, IComparable
	{
		#region Fields

		private long _activityWorkload;
		private EntityId _activityId;
		private Dictionary<string, Object> _additionalValues;
	    private bool containsRelatedItem;
	    private DateTime _timeStamp;

	    #endregion

		#region Properties

		public long ActivityWorkload
        {
            get { return _activityWorkload; }
            internal set
            {
                // Unlike AdditionalValues, this setter does not call Validate.
                if (_activityWorkload != value)
                {
                    _activityWorkload = value;
                    FirePropertyChanged("ActivityWorkload");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public EntityId ActivityId
        {
            get { return _activityId; }
            internal set
            {
                var oldReference = _activityId;
                _activityId = value;
                // The ActivityId event fires for null to id, or for a different entity. It does
                // not fire for null to null, or for the same entity in a new version. "Item[]"
                // still fires on every assignment, including unchanged ones.
                if( ( oldReference == null && _activityId != null ) || ( oldReference != null && !oldReference.EqualsIgnoreVersion( _activityId ) ) )
                {
                    FirePropertyChanged( "ActivityId" );
				}
				FirePropertyChanged("Item[]");
            }
        }

		public Dictionary<string, Object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                // Reference comparison, so reassigning the same dictionary fires nothing and skips
                // validation.
                if (_additionalValues != value)
                {
                    Dictionary<string, Object> _oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
                }
            }
        }

		public Object this[string index]
		{
			get
			{
				// A dictionary key that matches a property name shadows it; for example, a key
				// "ActivityId" is returned instead of the ActivityId property.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
					return _additionalValues[index];
				else if (index == "ActivityWorkload")
					return ActivityWorkload;
				else if (index == "ActivityId")
					return ActivityId;
				else if (index == "TimeStamp")
					return TimeStamp;
				else
					return null;
			}
			set
			{
				// Creates the dictionary if no extra values have been copied in yet; otherwise
				// writes go into the dictionary instance set from view data.
				(_additionalValues ??= new Dictionary<string, object>())[index] = value;
				FirePropertyChanged("Item[]");
			}
		}

        #endregion

		#region Constructors

		public RequirementsBacklogActivityViewModel()
			: base()
		{
		}

		#endregion

		#region ViewModel

		/// <summary>
		/// Runs all five field validators in order; it is reached through the AdditionalValues and
		/// ContainsRelatedItem setters.
		/// </summary>
		protected override void Validate()
		{
			ValidateActivityWorkload();
			ValidateActivityId();
			ValidateAdditionalValues();
		    ValidateContainsRelatedItem();
		    ValidateTimeStamp();
        }

		private void ValidateActivityWorkload()
		{
			string validationError = null;
			SetValidationError("ActivityWorkload", validationError);
		}

		private void ValidateActivityId()
		{
			string validationError = null;
			SetValidationError("ActivityId", validationError);
		}

		private void ValidateAdditionalValues()
		{
			string validationError = null;
			SetValidationError("AdditionalValues", validationError);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			RequirementsBacklogActivityViewData view = (RequirementsBacklogActivityViewData)viewData;
			// The workload, id and time stamp setters do not validate. AdditionalValues comes
			// last, so its Validate call, made when the dictionary reference changes, sees all the
			// copied values.
			ActivityWorkload = view.ActivityWorkload;
			ActivityId = view.ActivityId;
		    TimeStamp = view.TimeStamp;
            AdditionalValues = view.AdditionalValues;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			RequirementsBacklogActivityViewData view = (RequirementsBacklogActivityViewData)viewData;
			// Only the dictionary reference goes back; the workload, activity id and time stamp
			// are not written to the view data.
			view.AdditionalValues = AdditionalValues;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
            // Yields zero, one or two ids, own id first, skipping each one that is null.
            if (ActivityId != null)
                yield return ActivityId;
        }

        #endregion

        #region IComparable

        public int CompareTo(Object obj)
        {
            // obj may be any object; the shared comparer in RequirementsBacklogViewModel decides
            // the order.
            return RequirementsBacklogViewModel.CompareRequirementBacklogItems(this, obj);
        }

        #endregion

        #region Hacks

        public bool ContainsRelatedItem
        {
            get { return containsRelatedItem; }
            private set
            {
                if (containsRelatedItem != value)
                {
                    bool _oldValue = containsRelatedItem;
                    containsRelatedItem = value;
                    // Changing the flag revalidates, but it does not fire "Item[]" because the
                    // indexer never exposes this value.
                    Validate();
                    FirePropertyChanged("ContainsRelatedItem");
                }
            }
        }

        private void ValidateContainsRelatedItem()
        {
            string validationError = null;
            SetValidationError("ContainsRelatedItem", validationError);
        }

        #endregion Hacks

        #region TimeStamp

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            // Internal and without validation; only an actual change fires the events.
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

	    private void ValidateTimeStamp()
	    {
	        string validationError = null;
	        SetValidationError("TimeStamp", validationError);
	    }

        #endregion TimeStamp
	}
}
