/*
 * Drives a dialog listing the history of a document template, loading DataFormat, Name and
 * DocumentTemplateHistoryEntryViewModel children from DocumentTemplateHistoryDialogData. Status
 * text, success and failure flags and a revision-in-progress flag are plain notifying properties
 * for the view. Entries are kept in a private ViewModelCollection and exposed only through a
 * read-only observable wrapper created in the constructor, with CreateItemInHistoryEntries and
 * RemoveItemFromHistoryEntries as the ways to change it. The framework walks entries through
 * GetChildren and reattaches them through AddChild, which makes this dialog each child's parent.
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
    [ViewModel(typeof(DocumentTemplateHistoryDialogData))]
    public class DocumentTemplateHistoryDialogModel : ViewModel
    {
        #region Fields to back GUI properties

        private Boolean _operationSucceeded;
        private Boolean _operationFailed;
        private String _operationStatus;
        private String _dataFormat;
        private String _name;
        private bool _isRevisionCommandWorking;

        #endregion

        #region Operation Status

        public Boolean OperationSucceeded
        {
            get { return _operationSucceeded; }
            // These status setters have no equality check, so each assignment raises
            // PropertyChanged even when the value is the same.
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
            internal set
            {
                // Writes are limited to this assembly by the internal setter; an unchanged string
                // raises no event.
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
                // Setting the current value returns early, so toggling only fires when the flag
                // really flips.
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
        /// Readonly, so the read-only wrapper always views this one collection instance.
        /// </summary>
        private readonly ViewModelCollection<DocumentTemplateHistoryEntryViewModel> _historyEntries = new ViewModelCollection<DocumentTemplateHistoryEntryViewModel>();
        public ReadOnlyObservableCollection<DocumentTemplateHistoryEntryViewModel> HistoryEntries
        {
            get; private set;
        }

        public DocumentTemplateHistoryEntryViewModel CreateItemInHistoryEntries(Boolean localInitialization)
        {
            DocumentTemplateHistoryEntryViewModel viewModel;
            // When true, the entry is created locally and initialized with this dialog's EntityId
            // and this dialog as parent; when false, ViewModelService builds it against this
            // dialog.
            if (localInitialization)
            {
                viewModel = new DocumentTemplateHistoryEntryViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<DocumentTemplateHistoryEntryViewModel>(this, 0);
            }

            // The entry is added in either case, so HistoryEntries shows it immediately and the
            // caller gets it back to populate.
            _historyEntries.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromHistoryEntries(DocumentTemplateHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        #endregion

        public DocumentTemplateHistoryDialogModel()
        {
            // The wrapper forwards change notifications from the backing collection, so bindings
            // track every change made through this class.
            HistoryEntries = new ReadOnlyObservableCollection<DocumentTemplateHistoryEntryViewModel>(_historyEntries);

        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // History entries follow the base children, so any walk over GetChildren visits each
            // entry.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    // A child for "HistoryEntries" must be a DocumentTemplateHistoryEntryViewModel
                    // or the cast throws; other names fall through to the base class.
                    _historyEntries.Add((DocumentTemplateHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Reached from both branches, so each child added here gets this dialog as parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var me = (DocumentTemplateHistoryDialogData)viewData;
            DataFormat = me.DataFormat;
            Name = me.Name;

            // Scalar values are set first, then the entry list is synced from the view data's
            // HistoryEntries through the collection helper.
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
