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
    [ViewModel(typeof(RequirementHistoryDialogData))]
    public class RequirementHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// OperationSucceeded
        /// </summary>  
        private bool _operationSucceeded;
        /// <summary>
        /// operationFailed
        /// </summary>    
        private bool _operationFailed;
        /// <summary>
        /// operationStatus
        /// </summary>    
        private string _operationStatus;
        /// <summary>
        /// isRevisionCommandWorking
        /// </summary>    
        private bool _isRevisionCommandWorking;

        /// <summary>
        /// setting property operationSucceeded
        /// </summary>
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                // Unlike IsRevisionCommandWorking, this setter raises a change notice even when
                // the value is unchanged.
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }

        /// <summary>
        /// setting property operationFailed
        /// </summary>
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                // The change notice fires on every assignment, including when the value stays the
                // same.
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }

        /// <summary>
        /// setting property OperationStatus
        /// </summary>
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                // The change notice fires on every assignment, so rewriting the same status text
                // still refreshes bindings.
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

        /// <summary>
        /// setting property IsRevisionCommandWorking
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }

            set
            {
                // The notice fires only when the flag actually changes.
                if (_isRevisionCommandWorking != value)
                {
                    bool oldvalue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }

        /// <summary>
        /// historyEntryView
        /// </summary>
        public ReadOnlyObservableCollection<RequirementHistoryEntryViewModel> HistoryEntryView { get; private set; }

        /// <summary>
        /// This is the writable store behind HistoryEntryView; outside code sees only the read-only
        /// wrapper.
        /// </summary>
        private readonly ViewModelCollection<RequirementHistoryEntryViewModel> _historyEntryView = new ViewModelCollection<RequirementHistoryEntryViewModel>();

        /// <summary>
        /// Initializes the new instance of the <see cref="RequirementHistoryDialogModel"/> class.
        /// </summary>
        public RequirementHistoryDialogModel()
        {
            // The wrapper is a view over _historyEntryView, so adds and removes on the inner
            // collection reach bound controls.
            HistoryEntryView = new ReadOnlyObservableCollection<RequirementHistoryEntryViewModel>(_historyEntryView);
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
        /// CreateItemInHistoryEntryView
        /// </summary>
        /// <param name="localInitialization"></param>
        public RequirementHistoryEntryViewModel CreateItemInHistoryEntryView(Boolean localInitialization)
        {
            RequirementHistoryEntryViewModel item;
            // Local initialization builds the entry here, bound to this dialog's entity; otherwise
            // the view model service creates it with this dialog as parent.
            if (localInitialization)
            {
                item = new RequirementHistoryEntryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementHistoryEntryViewModel>(this, 0);
            }

            // The dialog is passed along with the new item, so it can act as that item's owner.
            _historyEntryView.Add(this, item);
            return item;
        }

        /// <summary>
        /// RemoveItemFromHistoryEntryView
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItemFromHistoryEntryView(RequirementHistoryEntryViewModel item)
        {
            // The item leaves the visible list; nothing else happens to it in this method.
            _historyEntryView.Remove(item);
        }




        /// <summary>
        /// Get all the child view models.
        /// </summary>
        /// <returns>A list of child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var cl = base.GetChildren();
            // The history entries are appended after the base children, so the framework traverses
            // them as children of the dialog.
            cl.AddRange(_historyEntryView.Cast<ViewModel>());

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
                // This case label must match the HistoryEntryView property name, which the
                // framework passes as text.
                case "HistoryEntryView":
                    _historyEntryView.Add((RequirementHistoryEntryViewModel)childViewModel);
                    break;

                default:
                    // Children for any other property are handled by the base class.
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every added child gets this dialog as its parent, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementHistoryDialogData theViewData = (RequirementHistoryDialogData)viewData;
            Name = theViewData.Name;
            // The entry list is synchronized from the view data collection of entry view data.
            _historyEntryView.CopyFromViewDataCollection<RequirementHistoryEntryViewData>(this, theViewData.HistoryEntryView);
        }

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An unbound dialog observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
