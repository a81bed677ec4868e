/*
 * Holds the state an activity history dialog exposes for binding: its name, the project and
 * activity it is opened for, the outcome of an operation, and whether a revision command is
 * running. Name and both context ids have internal setters. CopyFromViewData in
 * ActivityHistoryDialogModel fills them from ActivityHistoryDialogData. GetObservedEntityIds
 * yields the two context ids when they are not null. The operation and revision properties have
 * public setters and raise their own notifications, so whoever runs an operation sets them
 * directly.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityHistoryDialogModel
    {
        #region Properties

        #region ContextActivityViewModel

        /// <summary>Gets or sets ContextActivityViewModel.</summary>
        public ActivityViewModel ContextActivityViewModel { get; set; }

        #endregion

        #region ContextProjectPlanViewModel

        /// <summary>Gets or sets ContextProjectPlanViewModel.</summary>
        public RiaFramework.RiaViewModel.ViewModel ContextProjectPlanViewModel { get; set; }

        #endregion

        #region Name

        /// <summary>Gets or sets Name.</summary>
        public string Name
        {
            get
            {
                return _name;
            }

            // Uses string equality, so assigning the same text raises no notification. A change
            // from null to empty text does count as a change.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion

        #region ContextProjectId

        /// <summary>Gets or sets ContextProjectId.</summary>
        public RiaFramework.RiaViewData.EntityId ContextProjectId
        {
            get
            {
                return _contextProjectId;
            }

            // The new id is stored even when no notification fires. Going from null to an id
            // notifies. Going to an id that EqualsIgnoreVersion treats as equal does not, so a
            // newer version of the same entity replaces the old one silently. Null to null stays
            // quiet.
            internal set
            {
                var previousContextProjectId = _contextProjectId;
                _contextProjectId = value;
                if ((previousContextProjectId == null && _contextProjectId != null) || (previousContextProjectId != null && !previousContextProjectId.EqualsIgnoreVersion(_contextProjectId)))
                {
                    FirePropertyChanged(nameof(ContextProjectId));
                }
            }
        }

        #endregion

        #region ContextActivityId

        /// <summary>Gets or sets ContextActivityId.</summary>
        public RiaFramework.RiaViewData.EntityId ContextActivityId
        {
            get
            {
                return _contextActivityId;
            }

            // Uses the same change test as ContextProjectId, based on EqualsIgnoreVersion.
            internal set
            {
                var previousContextActivityId = _contextActivityId;
                _contextActivityId = value;
                if ((previousContextActivityId == null && _contextActivityId != null) || (previousContextActivityId != null && !previousContextActivityId.EqualsIgnoreVersion(_contextActivityId)))
                {
                    FirePropertyChanged(nameof(ContextActivityId));
                }
            }
        }

        #endregion

        #region Operation result properties

        /// <summary>Indicates if the operation has succeeded.</summary>
        public bool OperationSucceeded
        {
            get => _operationSucceeded;
            // Unlike Name, this notifies on every assignment, even when the value is unchanged.
            // Nothing here keeps OperationSucceeded and OperationFailed from both being true.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        /// <summary>Indicates if the operation has failed.</summary>
        public bool OperationFailed
        {
            get => _operationFailed;
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        /// <summary>Defines the operation status.</summary>
        public string OperationStatus
        {
            get => _operationStatus;
            // Also notifies on every assignment, including when the same status text is assigned
            // again.
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        #endregion

        #region IsWorking

        public bool IsRevisionCommandWorking
        {
            get => _isRevisionCommandWorking;
            // Notifies only on a real change, so setting true twice in a row raises one
            // notification.
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    bool old = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }

        #endregion
        #endregion

        #region Fields

        private bool _operationSucceeded;

        private bool _operationFailed;

        private string _operationStatus;

        private bool _isRevisionCommandWorking;

        private string _name;

        private RiaFramework.RiaViewData.EntityId _contextProjectId;

        private RiaFramework.RiaViewData.EntityId _contextActivityId;

        #endregion
    }
}
