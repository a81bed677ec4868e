/*
 * Keeps a system context diagram's history for display: a name, a collection of
 * SystemContextDiagramHistoryEntryModel children and three properties that report an operation's
 * outcome. Loading from SystemContextDiagramHistoryDialogData sets the name and syncs the
 * collection. CreateItemInHistoryEntries and RemoveItemFromHistoryEntries edit that same
 * collection, and the read-only HistoryEntries view shows their changes. IsRevisionCommandWorking
 * and Name notify only on real changes, while the three outcome setters notify on every
 * assignment.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

    [ViewModel( typeof( SystemContextDiagramHistoryDialogData ) )]
    public class SystemContextDiagramHistoryDialogModel
                    : ViewModel
    {
        #region Fields

        private bool _operationSucceeded;

        private bool _operationFailed;

        private string _operationStatus;

        /// <summary>
        /// The one backing collection used by HistoryEntries, GetChildren, AddChild,
        /// CopyFromViewData and the create and remove methods.
        /// </summary>
        private readonly ViewModelCollection<SystemContextDiagramHistoryEntryModel> _historyEntries = new ViewModelCollection<SystemContextDiagramHistoryEntryModel>();

        /// Revision commands are still working in child view models.
        private bool _isRevisionCommandWorking;

        #endregion


        #region Construction

        public SystemContextDiagramHistoryDialogModel()
        {
            // The wrapper forwards the inner collection's change events, so callers can observe
            // entries but cannot add or remove them through it.
            HistoryEntries = new ReadOnlyObservableCollection<SystemContextDiagramHistoryEntryModel>( _historyEntries );
        }

        #endregion


        #region Commands

        #endregion


        #region Event Handlers

        #endregion


        #region Custom

        #endregion


        #region Properties

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged( "OperationSucceeded" );
            }
        }

        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged( "OperationFailed" );
            }
        }

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged( "OperationStatus" );
            }
        }

        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                if ( _isRevisionCommandWorking != value )
                {
                    var oldValue = _isRevisionCommandWorking;

                    _isRevisionCommandWorking = value;
                    FirePropertyChanged( "IsRevisionCommandWorking" );
                }
            }
        }

        public ReadOnlyObservableCollection<SystemContextDiagramHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// true builds the entry locally and calls InitNew with this model's EntityId and this as
        /// parent; false asks ViewModelService to create it. The entry is then added and returned,
        /// so the caller gets the same instance that HistoryEntries now holds.
        /// </summary>
        public SystemContextDiagramHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            SystemContextDiagramHistoryEntryModel vm;

            if (localInitialization)
            {
                vm = new SystemContextDiagramHistoryEntryModel();
                vm.InitNew(this.EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel<SystemContextDiagramHistoryEntryModel>(this, 0, null);
            }

            this._historyEntries.Add(this, vm);

            return vm;
        }

        public void RemoveItemFromHistoryEntries(SystemContextDiagramHistoryEntryModel item)
        {
            _historyEntries.Remove(item);
        }

        #endregion


        #region Implementation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Base children first, then each history entry in collection order.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// An entry under HistoryEntries is cast and appended, and another type throws
        /// InvalidCastException; other names fall to the base. The parent is set afterwards on both
        /// paths.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch ( propertyName )
            {
                case( "HistoryEntries" ):
                    this._historyEntries.Add((SystemContextDiagramHistoryEntryModel)childViewModel);
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dialogData = (SystemContextDiagramHistoryDialogData)viewData;

            // The name is assigned before the collection is synced, so a Name notification fires
            // before any change the sync makes.
            Name = dialogData.Name;
            _historyEntries.CopyFromViewDataCollection( this, dialogData.HistoryEntries );

        }

        /// <summary>
        /// Yields this model's EntityId once when it is set and nothing when it is null; the check
        /// runs at enumeration time.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            internal set
            {
                if ( _name != value )
                {
                    _name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Settable from anywhere and raises no change notification.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }

        #endregion
    }
}
