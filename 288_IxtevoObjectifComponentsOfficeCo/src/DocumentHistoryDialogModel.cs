/*
 * Backs a dialog that lists a document's history, loading DataFormat, Name and a collection of
 * DocumentHistoryEntryViewModel children from DocumentHistoryDialogData, and exposing status flags
 * and a revision-in-progress flag for the view. Entries live in a private ViewModelCollection that
 * the constructor wraps in a read-only observable view, so callers read HistoryEntries but change
 * it only through CreateItemInHistoryEntries and RemoveItemFromHistoryEntries. GetChildren and
 * AddChild let the framework walk and rebuild the tree, and each child added that way gets this
 * dialog as its parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(DocumentHistoryDialogData))]
    public class DocumentHistoryDialogModel : ViewModel
    {
        #region Fields to back GUI properties

        private Boolean _operationSucceeded;
        private Boolean _operationFailed;
        private String _operationStatus;
        private String _dataFormat;
        private String _name;
        private Boolean _isRevisionCommandWorking;

        #endregion

        #region Operation Status

        public Boolean OperationSucceeded
        {
            get { return _operationSucceeded; }
            // Unlike the guarded setters further down, the status setters raise PropertyChanged on
            // every assignment, so setting the same status again still notifies the view.
            set
            {
                this._operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        public Boolean OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                this._operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        public String OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                this._operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        #endregion

        #region GUI properties

        public String DataFormat
        {
            get { return _dataFormat; }
            // The internal setter keeps writes inside this assembly, as CopyFromViewData does; an
            // equal value raises no event.
            internal set
            {
                if (_dataFormat != value)
                {
                    _dataFormat = value;
                    FirePropertyChanged("DataFormat");
                }
            }
        }

        /// <summary>
        /// True if Revision command is in progress.
        /// </summary>
        public Boolean IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }

            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    var oldValue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        public String Name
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

        #region Collection Properties

        /// <summary>
        /// The single backing store for the entries; being readonly, it stays the same instance
        /// that the wrapper built in the constructor views.
        /// </summary>
        private readonly ViewModelCollection<DocumentHistoryEntryViewModel> _historyEntries = new ViewModelCollection<DocumentHistoryEntryViewModel>();
        public ReadOnlyObservableCollection<DocumentHistoryEntryViewModel> HistoryEntries
        {
            get; private set;
        }

        public DocumentHistoryEntryViewModel CreateItemInHistoryEntries(Boolean localInitialization)
        {
            DocumentHistoryEntryViewModel viewModel;
            // With local initialization the entry is constructed here and initialized with this
            // dialog's EntityId and this dialog as parent; otherwise ViewModelService creates and
            // initializes it against this dialog.
            if (localInitialization)
            {
                viewModel = new DocumentHistoryEntryViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<DocumentHistoryEntryViewModel>(this,0);
            }

            // Both branches add the entry to the backing collection, so it appears in
            // HistoryEntries at once and is returned for the caller to fill in.
            _historyEntries.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromHistoryEntries(DocumentHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        #endregion

        public DocumentHistoryDialogModel()
        {
            // ReadOnlyObservableCollection relays the backing collection's change notifications,
            // so bound views follow every add or remove.
            HistoryEntries = new ReadOnlyObservableCollection<DocumentHistoryEntryViewModel>(_historyEntries);

        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Entries are appended after the base children, so walks over GetChildren reach every
            // history entry.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    // A child tagged "HistoryEntries" must be a DocumentHistoryEntryViewModel or
                    // the cast throws; any other property name goes to the base class.
                    _historyEntries.Add((DocumentHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // This runs after either branch, so every child handed in gets this dialog as parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var me = (DocumentHistoryDialogData)viewData;
            DataFormat = me.DataFormat;
            Name = me.Name;

            // The entry list is brought in line with the view data's HistoryEntries through the
            // collection helper, after the scalar properties are set.
            _historyEntries.CopyFromViewDataCollection(this, me.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
