/*
 * Holds the state of a dialog that lists a test case's history: a name, a collection of history
 * entry view models, and flags describing a revision operation. Entries live in a private
 * ViewModelCollection that is exposed only through a read-only wrapper. They change through
 * CreateItemInHistoryEntries, RemoveItemFromHistoryEntries, AddChild or CopyFromViewData.
 * GetChildren and AddChild let the framework walk and rebuild the entry tree, and CopyFromViewData
 * reloads the name and syncs the collection from TestCaseHistoryDialogData. The class runs no
 * validation; the operation flags and status are plain notifying properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region HistoryDialogModel

  
    [ViewModel(typeof(TestCaseHistoryDialogData))]
    public class TestCaseHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// This is the owned list of entries. It is readonly, so the wrapper built in the
        /// constructor always reflects this same instance.
        /// </summary>
        private readonly ViewModelCollection<TestCaseHistoryEntryViewModel> _historyEntries = new ViewModelCollection<TestCaseHistoryEntryViewModel>();
        public TestCaseHistoryDialogModel()
        {
            // The read-only wrapper observes the private collection, so adds and removes made here
            // reach bound views while outside code cannot modify the list.
            this.HistoryEntries = new ReadOnlyObservableCollection<TestCaseHistoryEntryViewModel>(this._historyEntries);
        }



        private bool _operationSucceeded;
        public bool OperationSucceeded
        {
            get 
            { 
                return this._operationSucceeded; 
            }
            // This setter, like the OperationFailed and OperationStatus setters, raises
            // PropertyChanged on every set, even when the value is unchanged.
            set 
            {
                    this._operationSucceeded = value;
                    this.FirePropertyChanged("OperationSucceeded");
            }
        }



        private bool _operationFailed;
        public bool OperationFailed
        {
            get 
            { 
                return this._operationFailed; 
            }
            set 
            {
                    this._operationFailed = value;
                    this.FirePropertyChanged("OperationFailed");
            }
        }



        private string _operationStatus;
        public string OperationStatus
        {
            get 
            { 
                return this._operationStatus; 
            }
            set 
            {
                    this._operationStatus = value;
                    this.FirePropertyChanged("OperationStatus");
            }
        }



        private bool _isRevisionCommandWorking;
        public bool IsRevisionCommandWorking
        {
            get 
            { 
                return this._isRevisionCommandWorking; 
            }
            set 
            {
                // Unlike the operation flags, this setter notifies only on an actual change.
                if (this._isRevisionCommandWorking != value)
                {
                    var oldValue = this._isRevisionCommandWorking;
                    this._isRevisionCommandWorking = value;
                    this.FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }



        private string _name;
        public string Name
        {
            get 
            { 
                return this._name; 
            }
            // The setter is settable only inside this assembly, which is how CopyFromViewData
            // loads it.
            internal set 
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }



        public ReadOnlyObservableCollection<TestCaseHistoryEntryViewModel> HistoryEntries { get; private set; }



        /// <summary>
        /// When localInitialization is true, the entry is built here and initialized as new with
        /// this dialog's EntityId and this dialog as parent. When it is false, creation and
        /// initialization are left to ViewModelService. In both cases the entry is added with this
        /// dialog as owner and then returned.
        /// </summary>
        public TestCaseHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            TestCaseHistoryEntryViewModel newItem;
            if (localInitialization)
            {
                newItem = new TestCaseHistoryEntryViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<TestCaseHistoryEntryViewModel>(this);
            }


            this._historyEntries.Add(this, newItem);
            return newItem;
        }



        /// <summary>
        /// Removes the entry from the collection that backs HistoryEntries.
        /// </summary>
        public void RemoveItemFromHistoryEntries(TestCaseHistoryEntryViewModel item)
        {
            this._historyEntries.Remove(item);
        }
        



        /// <summary>
        /// Appends every history entry to the base children so that framework traversals reach
        /// them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.AddRange(this._historyEntries.Cast<ViewModel>());
            return viewModels;
        }



        /// <summary>
        /// Used when the framework rebuilds the tree. HistoryEntries children go into the
        /// collection, anything else goes to the base, and every child gets this dialog as parent
        /// afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    this._historyEntries.Add((TestCaseHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }



        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseHistoryDialogData)viewData;


            this.Name = viewDataTyped.Name;
            // Syncs the entry collection against the view data list, with this dialog as owner.
            this._historyEntries.CopyFromViewDataCollection(this, viewDataTyped.HistoryEntries);
        }
        



        /// <summary>
        /// Yields nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }

    #endregion HistoryDialogModel
}
