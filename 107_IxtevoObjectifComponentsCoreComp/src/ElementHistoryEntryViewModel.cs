/*
 * Keeps one history entry of an element (name, stereotype, date, revision point, description,
 * entity version, user, current state, publish flag) as properties that raise change
 * notifications, filled from ElementHistoryEntryViewData in CopyFromViewData. Most public setters
 * store the value, then rerun Validate over every property, then notify, so listeners see freshly
 * computed errors. Entity-id properties decide whether to notify with EqualsIgnoreVersion instead
 * of plain inequality. Only the current state's icon, name and id and the revision point id are
 * written back in CopyToViewData. IsHighlighted lives only in this model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ElementHistoryEntryViewData))]
    public class ElementHistoryEntryViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the properties below; all of them except _isHighlighted are set from
        /// the view data through the property setters, never directly.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private System.DateTime _date;
        private long _revisionPointId;
        private string _description;
        private long _entityVersion;
        private string _userName;
        /// <summary>
        /// An array, so the setter's != compares references: assigning a new array with identical
        /// bytes still counts as a change.
        /// </summary>
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _currentStateId;
        private bool _isHighlighted;
        private System.Nullable<bool> _isRevisionPointPublished;
        private EntityId _revisionPointEntityId;

        public ElementHistoryEntryViewModel()
        {

        }

        public string Name
        {
            get { return _name; }
            // The internal setters for Name, StereoTypeName and StereoTypeId do not call Validate,
            // unlike most public setters here, so changing them leaves validation errors as they
            // were.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The field is stored even when the value did not change. Notification fires when
                // going from null to an id, or from an id to a value that EqualsIgnoreVersion does
                // not report as equal; null to null fires nothing.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged("StereoTypeId");
            }
        }

        public System.DateTime Date
        {
            get { return _date; }
            set
            {
                // DateTime equality compares ticks only, so two values with the same ticks but a
                // different Kind count as unchanged.
                if (_date != value)
                {
                    var oldValue = _date;
                    _date = value;
                    // Validate runs before FirePropertyChanged, so the new error state is in place
                    // when listeners react.
                    Validate();
                    FirePropertyChanged("Date");
                }
            }
        }

        public long RevisionPointId
        {
            get { return _revisionPointId; }
            set
            {
                if (_revisionPointId != value)
                {
                    var oldValue = _revisionPointId;
                    _revisionPointId = value;
                    Validate();
                    FirePropertyChanged("RevisionPointId");
                }
            }
        }

        /// <summary>
        /// Each assignment goes through its setter, so every value that differs from the current
        /// one triggers a full Validate pass and a notification. The cast throws if the view data
        /// is not an ElementHistoryEntryViewData.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ElementHistoryEntryViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            Date = data.Date;
            RevisionPointId = data.RevisionPointId;
            Description = data.Description;
            EntityVersion = data.EntityVersion;
            UserName = data.UserName;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            CurrentStateId = data.CurrentStateId;
            IsRevisionPointPublished = data.IsRevisionPointPublished;
            RevisionPointEntityId = data.RevisionPointEntityId;
        }

        /// <summary>
        /// Yields the non-null ids among this entry's own EntityId, the stereotype, the current
        /// state and the revision point entity, in that order; with all four null the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;

            if (CurrentStateId != null)
                yield return CurrentStateId;

            if (RevisionPointEntityId != null)
                yield return RevisionPointEntityId;
        }

        /// <summary>
        /// All fourteen per-property validators run on every call, so a change to one property
        /// refreshes the error entry of every property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateDate();
            ValidateRevisionPointId();
            ValidateDescription();
            ValidateEntityVersion();
            ValidateUserName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidateIsHighlighted();
            ValidateIsRevisionPointPublished();
            ValidateRevisionPointEntityId();
        }

        /// <summary>
        /// Each per-property validator passes a null message to SetValidationError for its property
        /// name.
        /// </summary>
        private void ValidateName()
        {
            string validationMessage = null;
            SetValidationError("Name", validationMessage);
        }

        private void ValidateStereoTypeName()
        {
            string validationMessage = null;
            SetValidationError("StereoTypeName", validationMessage);
        }

        private void ValidateStereoTypeId()
        {
            string validationMessage = null;
            SetValidationError("StereoTypeId", validationMessage);
        }

        private void ValidateDate()
        {
            string validationMessage = null;
            SetValidationError("Date", validationMessage);
        }

        private void ValidateRevisionPointId()
        {
            string validationMessage = null;
            SetValidationError("RevisionPointId", validationMessage);
        }

        /// <summary>
        /// Only four values go back into the view data; Name, Date, Description, UserName, the
        /// stereotype fields, EntityVersion and the publish fields are not written by this method.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ElementHistoryEntryViewData)viewData;
            data.CurrentStateIcon = CurrentStateIcon;
            data.CurrentStateName = CurrentStateName;
            data.CurrentStateId = CurrentStateId;
            data.RevisionPointId = RevisionPointId;
        }
        
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        public long EntityVersion
        {
            get { return _entityVersion; }
            set
            {
                if (_entityVersion != value)
                {
                    var oldValue = _entityVersion;
                    _entityVersion = value;
                    Validate();
                    FirePropertyChanged("EntityVersion");
                }
            }
        }

        private void ValidateDescription()
        {
            string validationMessage = null;
            SetValidationError("Description", validationMessage);
        }

        private void ValidateEntityVersion()
        {
            string validationMessage = null;
            SetValidationError("EntityVersion", validationMessage);
        }
        
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    var oldValue = _userName;
                    _userName = value;
                    Validate();
                    FirePropertyChanged("UserName");
                }
            }
        }

        private void ValidateUserName()
        {
            string validationMessage = null;
            SetValidationError("UserName", validationMessage);
        }
        
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            set
            {
                if (_currentStateIcon != value)
                {
                    var oldValue = _currentStateIcon;
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        public string CurrentStateName
        {
            get { return _currentStateName; }
            set
            {
                if (_currentStateName != value)
                {
                    var oldValue = _currentStateName;
                    _currentStateName = value;
                    Validate();
                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            set
            {
                // Unlike the value setters, this one has no equality guard, so every assignment
                // stores the value and runs Validate; only the notification is filtered by the
                // null and EqualsIgnoreVersion check.
                var oldValue = _currentStateId;
                _currentStateId = value;
                Validate();
                if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
                    FirePropertyChanged("CurrentStateId");
            }
        }

        private void ValidateCurrentStateIcon()
        {
            string validationMessage = null;
            SetValidationError("CurrentStateIcon", validationMessage);
        }

        private void ValidateCurrentStateName()
        {
            string validationMessage = null;
            SetValidationError("CurrentStateName", validationMessage);
        }

        private void ValidateCurrentStateId()
        {
            string validationMessage = null;
            SetValidationError("CurrentStateId", validationMessage);
        }

        /// <summary>
        /// The only id in the deviance command context is this entry's own EntityId, yielded even
        /// when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return EntityId;
        }

        public bool IsHighlighted
        {
            get
            {
                return _isHighlighted;
            }
            set
            {
                // Skips the work when the value is unchanged; this setter runs no validation, and
                // FirePropertyChanged is called with an extra false argument the other setters do
                // not pass.
                if (value == _isHighlighted) return;
                _isHighlighted = value;
                FirePropertyChanged("IsHighlighted", false);
            }
        }

        private void ValidateIsHighlighted()
        {
            string validationMessage = null;
            SetValidationError("IsHighlighted", validationMessage);
        }

        public System.Nullable<bool> IsRevisionPointPublished
        {
            get { return _isRevisionPointPublished; }
            set
            {
                // Lifted comparison on bool?: null, false and true are three distinct values, so
                // going from null to false counts as a change.
                if (_isRevisionPointPublished != value)
                {
                    var oldValue = _isRevisionPointPublished;
                    _isRevisionPointPublished = value;
                    Validate();
                    FirePropertyChanged("IsRevisionPointPublished");
                }
            }
        }

        private void ValidateIsRevisionPointPublished()
        {
            string validationMessage = null;
            SetValidationError("IsRevisionPointPublished", validationMessage);
        }

        public EntityId RevisionPointEntityId
        {
            get { return _revisionPointEntityId; }
            set
            {
                // Follows the same rule as CurrentStateId: always stores, always validates, and
                // notifies only when the null check or EqualsIgnoreVersion reports a difference.
                var oldValue = _revisionPointEntityId;
                _revisionPointEntityId = value;
                Validate();
                if (oldValue == null && _revisionPointEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_revisionPointEntityId))
                    FirePropertyChanged("RevisionPointEntityId");
            }
        }

        private void ValidateRevisionPointEntityId()
        {
            string validationMessage = null;
            SetValidationError("RevisionPointEntityId", validationMessage);
        }
        
        /// <summary>
        /// Yields RevisionPointEntityId with no null check, so the sequence always has exactly one
        /// element, which is null when no revision point entity is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            yield return RevisionPointEntityId;
        }
    }
}
