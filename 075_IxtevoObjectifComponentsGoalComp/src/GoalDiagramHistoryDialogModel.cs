/*
 * Presents a goal diagram's history as a view model: a name, a list of history entry view models,
 * and flags and text that report how an operation went. CopyFromViewData sets the name and syncs
 * the entries from GoalDiagramHistoryDialogData. CreateItemInHistoryEntries and
 * RemoveItemFromHistoryEntries edit the same backing collection that the read-only HistoryEntries
 * wraps. Each child that enters through AddChild gets this model as its parent.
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

    [ViewModel( typeof( GoalDiagramHistoryDialogData ) )]
    public class GoalDiagramHistoryDialogModel
                    : ViewModel
    {
        #region Fields

        private bool _operationSucceeded;

        private bool _operationFailed;

        private string _operationStatus;

        /// <summary>
        /// Backing store for HistoryEntries; it is readonly, so the wrapper built in the
        /// constructor stays bound to this one instance.
        /// </summary>
        private readonly ViewModelCollection<GoalDiagramHistoryEntryViewModel> _historyEntries = new ViewModelCollection<GoalDiagramHistoryEntryViewModel>();

        /// Revision commands are still working in child view models.
        private bool _isRevisionCommandWorking;

        private string _name;

        #endregion


        #region Construction

        public GoalDiagramHistoryDialogModel()
        {
            // ReadOnlyObservableCollection passes on the inner collection's change notifications,
            // so bindings to HistoryEntries see adds and removes made on _historyEntries.
            HistoryEntries = new ReadOnlyObservableCollection<GoalDiagramHistoryEntryViewModel>( _historyEntries );
        }

        #endregion


        #region Properties

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            // Raises the change notification on every set, even when the value is unchanged,
            // unlike IsRevisionCommandWorking and Name.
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
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged( "IsRevisionCommandWorking" );
                }
            }
        }

        public ReadOnlyObservableCollection<GoalDiagramHistoryEntryViewModel> HistoryEntries { get; private set; }

        /// <summary>
        /// With localInitialization true the entry is built here and given InitNew with this
        /// model's EntityId and this as parent; otherwise ViewModelService creates it. Either way
        /// it is appended before it is returned, so it already shows in HistoryEntries and
        /// GetChildren.
        /// </summary>
        public GoalDiagramHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            GoalDiagramHistoryEntryViewModel entry;

            if (localInitialization)
            {
                entry = new GoalDiagramHistoryEntryViewModel();
                entry.InitNew(this.EntityId, this);
            }
            else
            {
                entry = ViewModelService.InitViewModel<GoalDiagramHistoryEntryViewModel>(this, 0, null);
            }

            this._historyEntries.Add(this, entry);

            return entry;
        }

        public void RemoveItemFromHistoryEntries(GoalDiagramHistoryEntryViewModel item)
        {
            // Only takes the entry out of the collection; its parent link is not reset here.
            _historyEntries.Remove(item);
        }

        #endregion


        #region Implementation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Children come back as the base list followed by the history entries in collection
            // order.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child by property name: HistoryEntries children are cast and appended, so
        /// another type there throws InvalidCastException, and any other name goes to the base.
        /// Both paths then set this model as the parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch ( propertyName )
            {
                case( "HistoryEntries" ):
                    this._historyEntries.Add((GoalDiagramHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dialogData = (GoalDiagramHistoryDialogData)viewData;

            // The internal Name setter notifies only when the text differs.
            Name = dialogData.Name;
            _historyEntries.CopyFromViewDataCollection( this, dialogData.HistoryEntries );
        }

        /// <summary>
        /// Yields at most one id, and as an iterator reads EntityId only when enumerated; with
        /// EntityId null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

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
        /// Plain auto-property: setting it raises no change notification.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }

        #endregion
    }
}
