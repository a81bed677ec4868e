/*
 * Holds the state of a specification history dialog: a name, a list of history entries and flags
 * and text describing the state of an operation. CopyFromViewData fills the name and the entries
 * from a SpecificationHistoryDialogData; the entry list can also grow through
 * CreateItemInHistoryEntryView or AddChild. There is no validation, and every child entry gets
 * this model as parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// SpecificationHistoryDialog View's view model class.
    /// </summary>
    [ViewModel(typeof(SpecificationHistoryDialogData))]
	public class SpecificationHistoryDialogModel : ViewModel
    {

        #region Methods

        #region Fields/Properties

        private readonly ViewModelCollection<SpecificationHistoryEntryViewModel> _historyEntryView = new ViewModelCollection<SpecificationHistoryEntryViewModel>();
        /// <summary>
        /// Read-only wrapper over the private collection, created in the constructor, so additions
        /// and removals made here show through it.
        /// </summary>
        public ReadOnlyObservableCollection<SpecificationHistoryEntryViewModel> HistoryEntryView { get; private set; }
        
        private bool _operationSucceeded;
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            // Raises OperationSucceeded on every assignment, even when the value is unchanged, as
            // do OperationFailed and OperationStatus.
            set
            {
                _operationSucceeded = value;                
                FirePropertyChanged("OperationSucceeded");
            }
        }

        private bool _operationFailed;
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        private string _operationStatus;
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        private bool _isRevisionCommandWorking;
        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }

            set
            {
                // Unlike the operation flags, this one only notifies when the value really
                // changes.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;

                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }
        
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            // Only code in the same assembly can set the name; equal text is ignored.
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

      /// <summary>
      /// When localInitialization is true the entry is built here with this model's EntityId and
      /// this model as parent; otherwise the base class's InitViewModel creates it. Either way it
      /// is appended and returned.
      /// </summary>
      public SpecificationHistoryEntryViewModel CreateItemInHistoryEntryView(bool localInitialization)
        {
            SpecificationHistoryEntryViewModel newItem;
			if (localInitialization)
            {
                newItem = new SpecificationHistoryEntryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = this.InitViewModel<SpecificationHistoryEntryViewModel>();
            }
            _historyEntryView.Add(this, newItem);
            return newItem;
      }

        public void RemoveItemFromHistoryEntryView(SpecificationHistoryEntryViewModel item)
        {
            _historyEntryView.Remove(item);
        }
        
        public SpecificationHistoryDialogModel()
        {
            HistoryEntryView = new ReadOnlyObservableCollection<SpecificationHistoryEntryViewModel>(_historyEntryView);
        }
        
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Entries are reported to the base class together with whatever children it already
            // lists.
            children.AddRange(_historyEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Matching is by exact property name; other names go to the base class, and the entry
            // then gets this model as parent.
            if (propertyName == "HistoryEntryView")
            {
                _historyEntryView.Add((SpecificationHistoryEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws for any other view data type; entries are then filled through the
            // collection helper with this model as owner.
            var viewDataTyped = (SpecificationHistoryDialogData)viewData;

            Name = viewDataTyped.Name;

            _historyEntryView.CopyFromViewDataCollection<Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.SpecificationHistoryEntryViewData>(this, viewDataTyped.HistoryEntryView);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the model's own entity is observed, and only when it has an id.
            if(EntityId != null)
            {
                yield return EntityId;
            }

        }

      #endregion

    }

}
