/*
 * Holds one selectable project user row: a database user name and id, a working time, a user id
 * and a preselection flag. CopyFromViewData reads all four data values, but CopyToViewData writes
 * back only the two ids and the working time. Setting DatabaseUserId or WorkingTime runs Validate.
 * Every validator here passes a null error, so each run clears the validation errors of all five
 * properties. IsPreSelected is filled in by the dialog model below from its preselected id list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectProjectUserWithRelativeWorkloadViewData))]
    public class SelectProjectUserWithRelativeWorkloadViewModel : ValidatingViewModel
    {
        string _databaseUserFullName;
        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            // Settable only within the assembly; filled from view data and never written back.
            internal set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }


        EntityId _databaseUserId;
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            // Validate runs before the change check, so it also runs when the same id is assigned
            // again.
            set
            {
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                Validate();
                // Notifies on null to value or on a change other than version. A new version of
                // the same id is stored silently.
                if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        long _workingTime;
        /// <summary>
        /// The unit of the value is not interpreted here. The setter validates and notifies only
        /// when the number changes.
        /// </summary>
        public long WorkingTime
        {
            get { return _workingTime; }
            set
            {
                if (_workingTime != value)
                {
                    long oldValue = _workingTime;
                    _workingTime = value;
                    Validate();
                    FirePropertyChanged("WorkingTime");
                }
            }
        }

        EntityId _userId;
        public EntityId UserId
        {
            get { return _userId; }
            // Private, so only CopyFromViewData sets it.
            private set
            {
                var oldValue = _userId;
                _userId = value;
                if ((oldValue == null && _userId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

        public SelectProjectUserWithRelativeWorkloadViewModel()
        {
        }

        /// <summary>
        /// Runs one validator per property; each sets a null error, so the whole call clears all
        /// five entries.
        /// </summary>
        protected override void Validate()
        {
            ValidateDatabaseUserFullName();
            ValidateDatabaseUserId();
            ValidateWorkingTime();
            ValidateUserId();
            ValidateIsPreSelected();
        }

        void ValidateDatabaseUserFullName()
        {
            string validationError = null;

            SetValidationError("DatabaseUserFullName", validationError);
        }

        void ValidateDatabaseUserId()
        {
            string validationError = null;

            SetValidationError("DatabaseUserId", validationError);
        }

        void ValidateWorkingTime()
        {
            string validationError = null;

            SetValidationError("WorkingTime", validationError);
        }

        void ValidateUserId()
        {
            string validationError = null;

            SetValidationError("UserId", validationError);
        }

        /// <summary>
        /// Assigning DatabaseUserId and WorkingTime through their setters triggers Validate during
        /// the copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectProjectUserWithRelativeWorkloadViewData data = (SelectProjectUserWithRelativeWorkloadViewData)viewData;
            DatabaseUserFullName = data.DatabaseUserFullName;
            DatabaseUserId = data.DatabaseUserId;
            WorkingTime = data.WorkingTime;
            UserId = data.UserId;
        }

        /// <summary>
        /// DatabaseUserFullName and IsPreSelected are not copied back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            SelectProjectUserWithRelativeWorkloadViewData data = (SelectProjectUserWithRelativeWorkloadViewData)viewData;
            data.DatabaseUserId = DatabaseUserId;
            data.UserId = UserId;
            data.WorkingTime = WorkingTime;
        }

        /// <summary>
        /// Yields up to three ids, skipping nulls.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
            if (UserId != null)
            {
                yield return UserId;
            }
        }

        private bool _isPreSelected;
        /// <summary>
        /// Does not validate on change, unlike DatabaseUserId and WorkingTime.
        /// </summary>
        public bool IsPreSelected
        {
            get { return _isPreSelected; }
            set
            {
                if (_isPreSelected != value)
                {
                    _isPreSelected = value;
                    FirePropertyChanged("IsPreSelected");
                }
            }
        }

        private void ValidateIsPreSelected()
        {
            string validationError = null;
            SetValidationError("IsPreSelected", validationError);
        }
    }
}
