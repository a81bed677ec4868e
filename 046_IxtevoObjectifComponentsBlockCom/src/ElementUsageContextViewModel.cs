/*
 * Holds a context element id together with a list of usage entry view models, and keeps both in
 * step with an ElementUsageContextViewData. Entries live in a private ViewModelCollection and are
 * exposed only through a read-only observable wrapper. Outside code therefore adds and removes
 * entries through CreateItemInUsageEntries and RemoveItemFromUsageEntries. The entries are also
 * reported as child view models. A child the framework hands over under the name UsageEntries
 * lands in the same collection, with this model as its parent.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(ElementUsageContextViewData))]
    public class ElementUsageContextViewModel : ValidatingViewModel
    {

        #region Constructors

        public ElementUsageContextViewModel()
        {
            // The field initializer has already created _usageEntries when this runs. The wrapper
            // reads through to it, so later adds and removes appear in UsageEntries and raise its
            // change events.
            UsageEntries = new ReadOnlyObservableCollection<ElementUsageContextEntryViewModel>(_usageEntries);
        }

        #endregion

        #region Properties

        private EntityId _contextElementId;
        public EntityId ContextElementId
        {
            get { return _contextElementId; }

            set
            {
                // Stored and validated on every assignment; the event fires only when the id
                // changes ignoring version, or goes from null to set.
                EntityId oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
         }

        #endregion

        #region Collections

        private readonly ViewModelCollection<ElementUsageContextEntryViewModel> _usageEntries = new ViewModelCollection<ElementUsageContextEntryViewModel>();

        public ReadOnlyObservableCollection<ElementUsageContextEntryViewModel> UsageEntries { get; private set; }

        /// <summary>
        /// With localInitialization the child is created here and initialized with this model's
        /// EntityId and this model as parent; otherwise ViewModelService builds it. Both paths add
        /// the child to the entries before returning it for the caller to fill in.
        /// </summary>
        public ElementUsageContextEntryViewModel CreateItemInUsageEntries(bool localInitialization)
        {
            ElementUsageContextEntryViewModel child;
            if (localInitialization)
            {
                child = new ElementUsageContextEntryViewModel();
                child.InitNew(EntityId, this);
            }
            else
            {
                child = ViewModelService.InitViewModel<ElementUsageContextEntryViewModel>(this);
            }
            _usageEntries.Add(this, child);
            return child;
        }

        /// <summary>
        /// Removes the entry from the collection backing UsageEntries, so the wrapper reflects the
        /// removal.
        /// </summary>
        public void RemoveItemFromUsageEntries(ElementUsageContextEntryViewModel item)
        {
            _usageEntries.Remove(item);
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Reruns both checks on each ContextElementId assignment; ValidateUsageEntries passes a
        /// null error for the collection.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextElementId();
            ValidateUsageEntries();
        }

        private void ValidateContextElementId()
        {
            string error = null;
            SetValidationError("ContextElementId", error);
        }

        #endregion

        /// <summary>
        /// Children of ElementUsageContextViewModel.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Entries are listed after whatever the base class returns, in collection order.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_usageEntries.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Add child view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
           // Only the name UsageEntries routes into the entry collection; any other name goes to
           // the base class. In both cases the parent link is set afterwards.
           if (propertyName == "UsageEntries")
            {
                _usageEntries.Add((ElementUsageContextEntryViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies data from ElementUsageContextViewData object.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementUsageContextViewData tmpViewData = (ElementUsageContextViewData)viewData;
            ContextElementId = tmpViewData.ContextElementId;
            // The id is set before the entries are rebuilt from the view data collection.
            _usageEntries.CopyFromViewDataCollection(this, tmpViewData.UsageEntries);
        }

        /// <summary>
        /// Copies data to ElementUsageContextViewData object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ElementUsageContextViewData tmpViewData = (ElementUsageContextViewData)viewData;
            tmpViewData.ContextElementId = ContextElementId;
            // Replaces the view data's entry collection with one produced from the current
            // entries.
            tmpViewData.UsageEntries = _usageEntries.GetViewDataCollection<ElementUsageContextEntryViewData>();
        }

        /// <summary>
        /// Returns EntityIds initializing Observers required by this ViewModel
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // The entries' own ids are not listed here; only this model's EntityId and
            // ContextElementId, each when it is non-null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }

        /// <summary>
        /// Validates UsageEntries.
        /// </summary>
        private void ValidateUsageEntries()
        {
            string error = null;
            SetValidationError("UsageEntries", error);
        }
    }
}
