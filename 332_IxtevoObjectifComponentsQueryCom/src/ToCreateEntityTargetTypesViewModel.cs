/*
 * Holds three lists of strings used when creating entities: target types, target stereotypes and
 * target sub-stereotypes. The constructor starts each list empty, so readers see an empty list
 * rather than null before a load. The setters re-validate and notify only when a different list
 * object is assigned. CopyFromViewData and CopyToViewData pass the lists on by assignment; no
 * elements are copied in this class.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(ToCreateEntityTargetTypesViewData))]
    public class ToCreateEntityTargetTypesViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Goes through the setters; the first assignment replaces null with a list and notifies.
		/// </summary>
		public ToCreateEntityTargetTypesViewModel()
		{
			EntityTargetTypes = new List<string>();
			EntityTargetStereoTypes = new List<string>();
			EntityTargetSubStereoTypes = new List<string>();
		}

		protected override void Validate()
		{
			ValidateEntityTargetTypes();
			ValidateEntityTargetStereoTypes();
            ValidateEntityTargetSubStereoTypes();
		}

		private List<string> _entityTargetTypes;

		public List<string> EntityTargetTypes
		{
			get => _entityTargetTypes;
			set
			{
				// List<string> does not override Equals, so this is a reference check. A new list
				// holding the same items counts as a change, while adding to the current list
				// raises no notification.
				if (!Equals(_entityTargetTypes, value))
				{
					List<string> old = _entityTargetTypes;
					_entityTargetTypes = value;
					Validate();
					FirePropertyChanged(nameof(EntityTargetTypes));
				}
			}
		}

		private void ValidateEntityTargetTypes()
		{
			string validationError = null;
			SetValidationError(nameof(EntityTargetTypes), validationError);
		}

		/// <summary>
		/// A null list in the view data replaces the empty default, because Equals with null is
		/// false.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ToCreateEntityTargetTypesViewData data = (ToCreateEntityTargetTypesViewData)viewData;
			EntityTargetTypes = data.EntityTargetTypes;
			EntityTargetStereoTypes = data.EntityTargetStereoTypes;
			EntityTargetSubStereoTypes = data.EntityTargetSubStereoTypes;
		}

		/// <summary>
		/// The lists given to the view data are the model's own list objects at this point.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ToCreateEntityTargetTypesViewData data = (ToCreateEntityTargetTypesViewData)viewData;
			data.EntityTargetTypes = EntityTargetTypes;
			data.EntityTargetStereoTypes = EntityTargetStereoTypes;
			data.EntityTargetSubStereoTypes = EntityTargetSubStereoTypes;
		}

		/// <summary>
		/// Only the model's own entity is observed; the type names in the lists are not resolved to
		/// entities.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private List<string> _entityTargetStereoTypes;

		public List<string> EntityTargetStereoTypes
		{
			get => _entityTargetStereoTypes;
			set
			{
				// Same reference-based change check as EntityTargetTypes.
				if (!Equals(_entityTargetStereoTypes, value))
				{
					List<string> old = _entityTargetStereoTypes;
					_entityTargetStereoTypes = value;
					Validate();
					FirePropertyChanged(nameof(EntityTargetStereoTypes));
				}
			}
		}

		private void ValidateEntityTargetStereoTypes()
		{
			string validationError = null;
			SetValidationError(nameof(EntityTargetStereoTypes), validationError);
		}

        private List<string> _entityTargetSubStereoTypes;

        public List<string> EntityTargetSubStereoTypes
        {
            get => _entityTargetSubStereoTypes;
            set
            {
                // Same reference-based change check; in-place edits to the list raise no
                // notification.
                if (!Equals(_entityTargetSubStereoTypes, value))
                {
                    List<string> old = _entityTargetSubStereoTypes;
                    _entityTargetSubStereoTypes = value;
                    Validate();
                    FirePropertyChanged(nameof(EntityTargetSubStereoTypes));
                }
            }
        }

        private void ValidateEntityTargetSubStereoTypes()
        {
            string validationError = null;
            SetValidationError(nameof(EntityTargetSubStereoTypes), validationError);
        }
    }
}
