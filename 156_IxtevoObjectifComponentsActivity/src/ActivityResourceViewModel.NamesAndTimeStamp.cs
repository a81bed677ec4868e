/*
 * Adds the project group name, database user name and time stamp properties with their matching
 * checks, plus checks keyed under the WorkingDuration names. The two name setters compare strings
 * by value. When a name changes, they revalidate the whole object through Validate, then raise
 * both their own name and Item[] so indexer bindings refresh.
 */
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityResourceViewModel
    {
        #region Properties

        #region ProjectGroupName

        /// <summary>Gets or sets ProjectGroupName.</summary>
        public string ProjectGroupName
        {
            get
            {
                return _projectGroupName;
            }

            set
            {
                if (_projectGroupName != value)
                {
                    var previousProjectGroupName = _projectGroupName;
                    _projectGroupName = value;
                    // Validate reruns every check, not just this property's. It runs before the
                    // notifications, so errors are already recorded when listeners react.
                    Validate();
                    FirePropertyChanged(nameof(ProjectGroupName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateProjectGroupName()
        {
            String activityResourceProjectGroupNameErrorDescription = null;

            SetValidationError(nameof(ProjectGroupName), activityResourceProjectGroupNameErrorDescription);
        }

        #endregion

        #region DatabaseUserFullName

        /// <summary>Gets or sets DatabaseUserFullName.</summary>
        public string DatabaseUserFullName
        {
            get
            {
                return _databaseUserFullName;
            }

            set
            {
                if (_databaseUserFullName != value)
                {
                    var previousDatabaseUserFullName = _databaseUserFullName;
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(DatabaseUserFullName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateDatabaseUserFullName()
        {
            String activityResourceDatabaseUserFullNameErrorDescription = null;

            SetValidationError(nameof(DatabaseUserFullName), activityResourceDatabaseUserFullNameErrorDescription);
        }

        #endregion

        #region TimeStamp

        /// <summary>Gets or sets TimeStamp.</summary>
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }

            // This setter is internal and does not call Validate, unlike the name setters.
            // DateTime compares by value, so assigning the same instant again raises nothing.
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(nameof(TimeStamp));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validate calls this, but the TimeStamp setter does not, so this entry refreshes only
        /// when some other setter triggers Validate.
        /// </summary>
        private void ValidateTimeStamp()
        {
            String activityResourceTimeStampErrorDescription = null;

            SetValidationError(nameof(TimeStamp), activityResourceTimeStampErrorDescription);
        }

        #endregion

        #region Additional Properties

        /// <summary>
        /// These three are keyed by string literals instead of nameof, so renaming anything in code
        /// will not update the keys.
        /// </summary>
        private void ValidateWorkingDurationUnit()
        {
            String activityResourceWorkingDurationUnitErrorDescription = null;

            SetValidationError("WorkingDurationUnit", activityResourceWorkingDurationUnitErrorDescription);
        }

        private void ValidateWorkingDurationInTicks()
        {
            String activityResourceWorkingDurationInTicksErrorDescription = null;

            SetValidationError("WorkingDurationInTicks", activityResourceWorkingDurationInTicksErrorDescription);
        }

        private void ValidateWorkingDuration()
        {
            String activityResourceWorkingDurationErrorDescription = null;

            SetValidationError("WorkingDuration", activityResourceWorkingDurationErrorDescription);
        }

        #endregion

        #endregion
    }
}
