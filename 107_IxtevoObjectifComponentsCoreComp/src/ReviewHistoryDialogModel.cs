/*
 * Shows the history of a review as a read-only list of entry view models with a name.
 * CopyFromViewData takes the name and syncs the entries from ReviewHistoryDialogData. Entries can
 * also be added through AddChild under the name "HistoryEntries" or through
 * CreateItemInHistoryEntries. No CopyToViewData override appears here, so this model pushes
 * nothing back into the data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ReviewHistoryDialogData))]
    public class ReviewHistoryDialogModel : ViewModel
    {
        #region Name property
        private string _name;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        readonly ViewModelCollection<ReviewHistoryEntryViewModel> _historyEntries = new ViewModelCollection<ReviewHistoryEntryViewModel>();

        public ReviewHistoryDialogModel()
        {
            // HistoryEntries is a live read-only view over the private list, so entries added
            // later appear in it without reassignment.
            HistoryEntries = new ReadOnlyObservableCollection<ReviewHistoryEntryViewModel>(_historyEntries);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.AddRange(_historyEntries.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Only "HistoryEntries" is handled here; other names go to the base class. Every child is
        /// then parented to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "HistoryEntries")
            {
                _historyEntries.Add((ReviewHistoryEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var reviewHistoryDialogData = (ReviewHistoryDialogData)viewData;

            Name = reviewHistoryDialogData.Name;
            _historyEntries.CopyFromViewDataCollection(this, reviewHistoryDialogData.HistoryEntries);
        }

        /// <summary>
        /// Observes only its own EntityId, and yields nothing when that id is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ReadOnlyObservableCollection<ReviewHistoryEntryViewModel> HistoryEntries { get; private set; }

        /// <summary>
        /// The item is either built and initialised locally against EntityId or created by
        /// ViewModelService. It is then added with this dialog as owner.
        /// </summary>
        public ReviewHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ReviewHistoryEntryViewModel result;

            if (localInitialization)
            {
                result = new ReviewHistoryEntryViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ReviewHistoryEntryViewModel>(this, 0, null);
            }

            _historyEntries.Add(this, result);

            return result;
        }

        public void RemoveItemFromHistoryEntries(ReviewHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }
    }
}
