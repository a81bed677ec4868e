/*
 * Backs a dialog that lists a system context element's history: a name, a collection of
 * SystemContextElementHistoryEntryModel children and properties for an operation's success,
 * failure and status text. Data from SystemContextElementHistoryDialogData sets the name and syncs
 * the collection. The create and remove methods edit that same collection, which the read-only
 * HistoryEntries exposes along with its change events. Every child that passes through AddChild
 * gets this model as parent.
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

    [ViewModel( typeof( SystemContextElementHistoryDialogData ) )]
    public class SystemContextElementHistoryDialogModel
                    : ViewModel
    {
        #region Fields

        private bool _operationSucceeded;

        private bool _operationFailed;

        private string _operationStatus;

        /// <summary>
        /// Readonly, so the HistoryEntries wrapper made in the constructor always wraps this
        /// instance.
        /// </summary>
        private readonly ViewModelCollection<SystemContextElementHistoryEntryModel> _historyEntries = new ViewModelCollection<SystemContextElementHistoryEntryModel>();

        /// Revision commands are still working in child view models.
        private bool _isRevisionCommandWorking;

        #endregion


        #region Construction

        public SystemContextElementHistoryDialogModel()
        {
            HistoryEntries = new ReadOnlyObservableCollection<SystemContextElementHistoryEntryModel>( _historyEntries );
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
            // Sets and notifies unconditionally, so assigning the same value still raises the
            // event; OperationFailed and OperationStatus behave the same way.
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
                // Guarded, so listeners hear of a change only when the flag actually flips.
                if ( _isRevisionCommandWorking != value )
                {
                    var oldValue = _isRevisionCommandWorking;

                    _isRevisionCommandWorking = value;
                    FirePropertyChanged( "IsRevisionCommandWorking" );
                }
            }
        }

        public ReadOnlyObservableCollection<SystemContextElementHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// There are two ways to create the entry: local construction with InitNew(EntityId, this)
        /// when localInitialization is true, and ViewModelService.InitViewModel otherwise. Both end
        /// by adding the entry to the collection, so it shows in HistoryEntries and GetChildren
        /// before the caller receives it.
        /// </summary>
        public SystemContextElementHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            SystemContextElementHistoryEntryModel vm;

            if (localInitialization)
            {
                vm = new SystemContextElementHistoryEntryModel();
                vm.InitNew(this.EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel<SystemContextElementHistoryEntryModel>(this, 0, null);
            }

            this._historyEntries.Add(this, vm);

            return vm;
        }

        public void RemoveItemFromHistoryEntries(SystemContextElementHistoryEntryModel item)
        {
            // Removes from the collection only; nothing here detaches the entry's parent.
            _historyEntries.Remove(item);
        }

        #endregion


        #region Implementation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // HistoryEntries children are cast and appended, and a wrong type throws
            // InvalidCastException; other names go to the base. The child is then parented
            // whichever branch ran.
            switch ( propertyName )
            {
                case( "HistoryEntries" ):
                    this._historyEntries.Add((SystemContextElementHistoryEntryModel)childViewModel);
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dialogData = (SystemContextElementHistoryDialogData)viewData;

            Name = dialogData.Name;
            // The collection is brought in line with the data's entries through
            // CopyFromViewDataCollection, with this model passed along.
            _historyEntries.CopyFromViewDataCollection( this, dialogData.HistoryEntries );

        }

        /// <summary>
        /// Produces EntityId once when it is present, and an empty sequence when it is null.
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
            // Only code in the same assembly can set it, and string equality keeps a repeated load
            // of the same name silent.
            internal set
            {
                if ( _name != value )
                {
                    _name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        #endregion
    }
}
