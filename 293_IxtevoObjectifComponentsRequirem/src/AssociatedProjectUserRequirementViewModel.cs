/*
 * Mirrors a view data object that holds a time stamp, a list of associated project user details
 * and a dictionary of extra values, and keeps that state bindable. CopyFromViewData loads the time
 * stamp first, then fills the child collection, then takes the dictionary. CopyToViewData writes
 * back only the time stamp and the dictionary reference. The string indexer reads dictionary
 * entries and the time stamp by name, and each change fires "Item[]" so indexer bindings refresh.
 * Children reach the private collection through AddChild and are listed by GetChildren, and each
 * gets this view model as its parent.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(AssociatedProjectUserRequirementViewData))]
    public class AssociatedProjectUserRequirementViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Holds extra values by name; stays null until view data is copied in or the indexer first
        /// writes a key.
        /// </summary>
        private Dictionary<string, Object> _additionalValues;
        private DateTime _timeStamp;
        /// <summary>
        /// Readonly so the read-only wrapper built in the constructor always sits over this same
        /// instance.
        /// </summary>
        private readonly ViewModelCollection<AssociatedProjectUserDetailViewModel> _associatedProjectUserViews = new ViewModelCollection<AssociatedProjectUserDetailViewModel>();

        #endregion

        #region Properties

        public Dictionary<string, Object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                // Reference comparison: assigning the same dictionary instance does nothing, even
                // if its contents have changed.
                if (_additionalValues != value)
                {
                    Dictionary<string, Object> _oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    // The indexer reads from this dictionary, so replacing it must also refresh
                    // indexer bindings.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // Lookup order is dictionary key first, then the name "TimeStamp", otherwise null;
                // a missing key returns null instead of throwing.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];
                else if (index == "TimeStamp")
                    return TimeStamp;
                else
                    return null;
            }
            set
            {
                if (index == "TimeStamp")
                {
                    // Unboxing throws when the value is not a DateTime, and throws a
                    // NullReferenceException for null. The return keeps the time stamp out of the
                    // dictionary, and the TimeStamp setter fires its own notifications.
                    TimeStamp = (DateTime)value;
                    return;
                }

                // Creates the dictionary if the extra values have not been copied in yet.
                (_additionalValues ??= new Dictionary<string, object>())[index] = value;
                // Fires on every write, even when the stored value is unchanged.
                FirePropertyChanged("Item[]");
            }
        }

        public ReadOnlyObservableCollection<AssociatedProjectUserDetailViewModel> AssociatedProjectUserViews { get; private set; }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                if (_timeStamp != value)
                {
                    DateTime _oldValue = _timeStamp;
                    _timeStamp = value;
                    Validate();
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        #endregion

        #region Constructors

        public AssociatedProjectUserRequirementViewModel()
            : base()
        {
            // The wrapper views the same collection, so items added to the private list appear
            // here without copying.
            AssociatedProjectUserViews = new ReadOnlyObservableCollection<AssociatedProjectUserDetailViewModel>(_associatedProjectUserViews);
            ObserveChildren(_associatedProjectUserViews);
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// Called from the property setters; runs the three field validators in a fixed order.
        /// </summary>
        protected override void Validate()
        {
            ValidateAdditionalValues();
            ValidateAssociatedProjectUserViews();
            ValidateTimeStamp();
        }

        private void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Detail view models come after whatever children the base class returns.
            children.AddRange(_associatedProjectUserViews.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children for "AssociatedProjectUserViews" go into the private list and all others go
            // to the base; the parent is set in both cases.
            if (propertyName == "AssociatedProjectUserViews")
                _associatedProjectUserViews.Add((AssociatedProjectUserDetailViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var view = (AssociatedProjectUserRequirementViewData)viewData;
            TimeStamp = view.TimeStamp;
            // Each setter here can call Validate, so setting the time stamp first means the first
            // validation already sees the new time stamp.
            _associatedProjectUserViews.CopyFromViewDataCollection(this, view.AssociatedProjectUserViews);
            AdditionalValues = view.AdditionalValues;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var view = (AssociatedProjectUserRequirementViewData)viewData;
            view.TimeStamp = TimeStamp;
            // The child collection is not written back. The dictionary goes back as the same
            // instance, so indexer writes made after a copy-in already live in the view data's
            // dictionary.
            view.AdditionalValues = AdditionalValues;
        }

        private void ValidateAssociatedProjectUserViews()
        {
            string validationError = null;
            SetValidationError("AssociatedProjectUserViews", validationError);
        }

        private void ValidateTimeStamp()
        {
            string validationError = null;
            SetValidationError("TimeStamp", validationError);
        }

        /// <summary>
        /// Yields the own id only; the sequence is empty when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        #endregion
    }
}
