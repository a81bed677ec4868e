using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// As history dialog presenter
    /// </summary>
    [ViewModel(typeof(RequirementsDiagramHistoryDialogData))]
    public class RequirementsDiagramHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// As operationSucceeded
        /// </summary>  
        private bool _operationSucceeded;
        
        /// <summary>
        /// As operationFailed
        /// </summary>    
        private bool _operationFailed;
        
        /// <summary>
        /// As operationStatus
        /// </summary>    
        private string _operationStatus;
        
        /// <summary>
        /// As isRevisionCommandWorking
        /// </summary>
        private bool _isRevisionCommandWorking;

        /// <summary>
        /// Setting property operationSucceeded
        /// </summary>
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                // The change notice fires on every assignment, even an unchanged one.
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }

        /// <summary>
        /// Setting property operationFailed
        /// </summary>
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                // The change notice fires on every assignment, even an unchanged one.
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }

        /// <summary>
        /// Setting property OperationStatus
        /// </summary>
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                // The change notice fires on every assignment, so re-setting the same status still
                // refreshes bindings.
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

        /// <summary>
        /// Setting property IsRevisionCommandWorking
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }

            set
            {
                // The notice fires only on a real change of the flag.
                if (_isRevisionCommandWorking != value)
                {
                    bool oldvalue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }

        /// <summary>
        /// LastOpenedDiagram
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }

        /// <summary>
        /// historyEntries
        /// </summary>
        public ReadOnlyObservableCollection<RequirementsDiagramHistoryEntryViewModel> HistoryEntries { get; private set; }

        /// <summary>
        /// This is the writable store behind HistoryEntries; outside code gets only the read-only
        /// wrapper.
        /// </summary>
        private readonly ViewModelCollection<RequirementsDiagramHistoryEntryViewModel> _historyEntries = new ViewModelCollection<RequirementsDiagramHistoryEntryViewModel>();

        /// <summary>
        /// Initializes the new instance of the <see cref="RequirementsDiagramHistoryDialogModel"/> class.
        /// </summary>
        public RequirementsDiagramHistoryDialogModel()
        {
            // The wrapper reflects all later changes to _historyEntries, so bindings track adds
            // and removes.
            HistoryEntries = new ReadOnlyObservableCollection<RequirementsDiagramHistoryEntryViewModel>(_historyEntries);
        }

        /// <summary>
        /// setting property name
        /// </summary>
        private String _name;
        public String Name
        {
            get { return _name; }
            internal set
            {
                // The notice fires only when the name actually changes.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// CreateItemInHistoryEntries
        /// </summary>
        /// <param name="localInitialization"></param>
        public RequirementsDiagramHistoryEntryViewModel CreateItemInHistoryEntries(Boolean localInitialization)
        {
            RequirementsDiagramHistoryEntryViewModel item;
            // Local initialization binds the entry to this dialog's entity here; otherwise the
            // view model service creates it with this dialog as parent.
            if (localInitialization)
            {
                item = new RequirementsDiagramHistoryEntryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsDiagramHistoryEntryViewModel>(this, 0);
            }

            // The dialog is passed as owner together with the new entry.
            _historyEntries.Add(this, item);
            return item;
        }

        /// <summary>
        /// RemoveItemFromHistoryEntries
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItemFromHistoryEntries(RequirementsDiagramHistoryEntryViewModel item)
        {
            // This only takes the entry out of the list.
            _historyEntries.Remove(item);
        }
        
        /// <summary>
        /// Get all the child view models.
        /// </summary>
        /// <returns>A list of child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var cl = base.GetChildren();
            // Entries follow the base children, so the framework walks them as children of this
            // dialog.
            cl.AddRange(_historyEntries.Cast<ViewModel>());

            return cl;
        }

        /// <summary>
        /// Adds a child view model.
        /// </summary>
        /// <param name="childViewModel">View model to be added.</param>
        /// <param name="propertyName">Name of the property where childViewModel is initialized.</param>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                // This label must match the HistoryEntries property name, which the framework
                // passes as text.
                case "HistoryEntries":
                    _historyEntries.Add((RequirementsDiagramHistoryEntryViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every added child is parented to this dialog, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementsDiagramHistoryDialogData theViewData = (RequirementsDiagramHistoryDialogData)viewData;
            Name = theViewData.Name;
            // Name is copied first, then the entry list is synchronized from the view data
            // collection. LastOpenedDiagram is not part of this copy.
            _historyEntries.CopyFromViewDataCollection<RequirementsDiagramHistoryEntryViewData>(this, theViewData.HistoryEntries);
        }

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An unbound dialog yields nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
