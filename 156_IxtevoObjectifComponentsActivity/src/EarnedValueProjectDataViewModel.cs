/*
 * Holds a project's earned-value data for the view layer: a read-only observable list of root
 * activity view models, plus a string-keyed bag of extra values read and written through an
 * indexer. CopyFromViewData rebuilds the child list from the view data and then assigns the
 * dictionary through the private setter, which re-runs Validate and raises notifications for both
 * the property and the indexer. CopyToViewData writes the list and the same dictionary back.
 * Children enter the list through the framework's AddChild or through CreateItemInRootActivities,
 * and each one is given a parent link.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewModel arrangement class for the <see cref="EarnedValueProjectDataViewData"/>.
    /// </summary>
    [ViewModel(typeof(EarnedValueProjectDataViewData))]
    public class EarnedValueProjectDataViewModel : ValidatingViewModel
    {
		/// <summary>
		/// Dictionary is a reference type, so CopyFromViewData stores the view data's own
		/// dictionary and CopyToViewData hands that same object back; indexer writes are therefore
		/// visible through both.
		/// </summary>
		private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// Readonly so that the RootActivities wrapper built in the constructor stays bound to this
        /// one backing list for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<EarnedValueActivityDataViewModel> _rootActivities = new ViewModelCollection<EarnedValueActivityDataViewModel>();

        public EarnedValueProjectDataViewModel() : base()
        {
            // The wrapper lets callers read and observe the children, while only this class's
            // members can add or remove them.
            RootActivities = new ReadOnlyObservableCollection<EarnedValueActivityDataViewModel>(_rootActivities);
			
            ObserveChildren(_rootActivities);
		}
        
		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}
			private set
			{
				// Reference comparison: assigning the same dictionary again skips validation and
				// notifications, even if its contents have changed.
				if (_additionalValues != value)
				{
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					
					// Raised because every key may resolve differently once the dictionary is
					// replaced, so anything bound to the indexer has to read its values again.
					FirePropertyChanged("Item[]");
				}
			}
		}

		public object this[string index]
		{
			get
			{
				// An absent dictionary or key yields null instead of throwing; for example,
				// this["Budget"] with no such key returns null.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				return null;
			}
			set
			{
				// Adds or replaces the entry but raises only the indexer notification, not
				// AdditionalValues.
				_additionalValues[index] = value;
				FirePropertyChanged("Item[]");
			}
		}
#region NonGeneratedPart
#endregion NonGeneratedPart

        protected override void Validate()
        {
            ValidateAdditionalValues();
            ValidateRootActivities();
		}

        private void ValidateAdditionalValues()
        {
			// The error stays null, so this records no error for the property.
			String error = null;
			SetValidationError("AdditionalValues", error);
		}

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childList = base.GetChildren();
            // Base children come first, then the root activities in list order.
            childList.AddRange(from EarnedValueActivityDataViewModel item in _rootActivities select item);
            return childList;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "RootActivities":
                {
                    // The framework-driven path uses the plain Add overload, unlike
                    // CreateItemInRootActivities, which also passes this object.
                    _rootActivities.Add((EarnedValueActivityDataViewModel)childViewModel);
                    break;
                }
                default:
                {
                    base.AddChild(childViewModel, propertyName);
                    break;
                }
            }
            // Runs after both branches, so children handled by the base class also get this object
            // as parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var d = (EarnedValueProjectDataViewData)viewData;
            // The children are rebuilt first, so the Validate call triggered by the
            // AdditionalValues setter runs after the new list is in place.
            _rootActivities.CopyFromViewDataCollection<EarnedValueActivityDataViewData>(this, d.RootActivities);
			AdditionalValues = d.AdditionalValues;
		}

        protected override void CopyToViewData(ViewData viewData)
        {
            var d = (EarnedValueProjectDataViewData)viewData;
            d.RootActivities = _rootActivities.GetViewDataCollection<EarnedValueActivityDataViewData>();
			d.AdditionalValues = AdditionalValues;
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }


        public ReadOnlyObservableCollection<EarnedValueActivityDataViewModel> RootActivities {get; private set;}

        private void ValidateRootActivities()
        {
			String error = null;
			SetValidationError("RootActivities", error);
		}

        /// <summary>
        /// Use for creating new children into RootActivities
        /// </summary>
        public EarnedValueActivityDataViewModel CreateItemInRootActivities(bool localInitialization)
        {
			EarnedValueActivityDataViewModel newItem;
			// True builds the item here and initialises it with this object's EntityId; false lets
			// ViewModelService create it.
			if (localInitialization)
			{
				newItem = new EarnedValueActivityDataViewModel();
                newItem.InitNew(EntityId, this);
			}
			else 
			{
				newItem = ViewModelService.InitViewModel<EarnedValueActivityDataViewModel>(this);
			}
            _rootActivities.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Use for removing children from RootActivities
        /// </summary>
        public void RemoveItemFromRootActivities(EarnedValueActivityDataViewModel item)
        {
            _rootActivities.Remove(item);
        }
    }
}
