using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    #region ViewModel for ActivityHistoryDialogModel

    /// <summary>View model class for ActivityHistoryDialogModel.</summary>
    /// <seealso cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityHistoryDialogData"/>
    [ViewModel(typeof(ActivityHistoryDialogData))]
    public partial class ActivityHistoryDialogModel
        : ViewModel
    {
        #region Constructor

        /// <summary>Initializes a new instance of ActivityHistoryDialogModel.</summary>
        public ActivityHistoryDialogModel()
        {
            // The read-only wrapper is built over the same backing collection. It reflects later
            // adds and removes, and stops the UI from changing the list directly.
            HistoryEntries = new ReadOnlyObservableCollection<ActivityHistoryEntryViewModel>(_historyEntries);
        }

        #endregion
        #region Properties

        #region HistoryEntries

        /// <summary>Gets HistoryEntries.</summary>
        public ReadOnlyObservableCollection<ActivityHistoryEntryViewModel> HistoryEntries { get; private set; }

        #endregion

        #region ChildViewModels

        /// <summary>
        /// Readonly keeps HistoryEntries wrapping this instance; replacing it would leave the
        /// public collection pointing at a stale list.
        /// </summary>
        private readonly ViewModelCollection<ActivityHistoryEntryViewModel> _historyEntries
            = new ViewModelCollection<ActivityHistoryEntryViewModel>();

        #endregion

        #endregion
        #region CreateItemIn

        /// <summary>Creates item in collection of current object.</summary>
        /// <param name="localInitialization">Determines whether to use local initialization - creates view model from scratch, or use remote initialization - copies item from server.</param>
        /// <returns>ActivityHistoryEntryViewModel.</returns>
        public ActivityHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ActivityHistoryEntryViewModel result;
            // Local creation starts a new entry tied to this dialog's EntityId. Remote creation
            // lets the view model service initialise it with no conversation.
            if(localInitialization)
            {
                result = new ActivityHistoryEntryViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ActivityHistoryEntryViewModel>(this, false, null /* No conversation. New object is created. */);
            }

            // The Add overload that takes this adds the entry under this dialog; AddChild uses the
            // overload without the owner.
            _historyEntries.Add(this, result);
            return result;
        }

        #endregion
        #region RemoveItemFrom

        /// <summary>Removes an item from collection of current object.</summary>
        /// <param name="item">Item to be removed.</param>
        public void RemoveItemFromHistoryEntries(ActivityHistoryEntryViewModel item)
        {
            // The caller is given no sign of whether the item was present.
            _historyEntries.Remove(item);
        }

        #endregion
        #region Child View Models

        /// <summary>Returns the list of child objects.</summary>
        /// <returns>List of child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // Entries come after the base children, so walks over children reach the base ones
            // first.
            result.AddRange(_historyEntries);
            return result;
        }

        /// <summary>Adds the child view model.</summary>
        /// <param name="childViewModel">Child view model.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children are routed by property name; any name other than "HistoryEntries" goes to
            // the base.
            if(propertyName == "HistoryEntries")
            {
                _historyEntries.Add((ActivityHistoryEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Copy from\to view data for ActivityHistoryDialogModel

        /// <summary>Copies member values from view data.</summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityHistoryDialogData)viewData;
            Name = typedViewData.Name;
            ContextProjectId = typedViewData.ContextProjectId;
            ContextActivityId = typedViewData.ContextActivityId;
            // Entries are rebuilt from the server collection through the owner-aware copy, not
            // replaced wholesale, so the HistoryEntries wrapper stays valid.
            _historyEntries.CopyFromViewDataCollection(this, typedViewData.HistoryEntries);
        }

        #endregion
        #region GetObservedEntityIds for ActivityHistoryDialogModel

        /// <summary>
        /// Returns entity ids that identify objects that this view model is observing.
        /// This method is one of the driving methods of business data invalidation mechanism of Foundations.
        /// Overriding implementation in derived class should be like:
        /// <c>return base.GetObservedEntityIds().Concat(new[] { MyEntityId }); </c>
        /// </summary>
        /// <returns>Observed entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nulls are skipped, so the dialog observes only itself and the context project and
            // activity that are set.
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(ContextProjectId != null)
            {
                yield return ContextProjectId;
            }

            if(ContextActivityId != null)
            {
                yield return ContextActivityId;
            }
        }

        #endregion
    }

    #endregion
}
