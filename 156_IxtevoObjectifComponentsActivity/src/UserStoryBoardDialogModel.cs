/*
 * Holds the editable state of a dialog for a user story board that belongs to an activity, and
 * checks it before it is saved. CopyFromViewData loads the activity name, board name and activity
 * id from the view data and then validates. CopyToViewData writes only the name and activity id
 * back. The name and activity id are required. The other properties (preload id, pattern filter,
 * read-only flag) are set from outside and never fail validation. Each validation pass reports a
 * result for every property, so errors left from an earlier pass are replaced each time.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(UserStoryBoardDialogData))]
    public class UserStoryBoardDialogModel : ValidatingViewModel
    {
        
        private string _activityName;
        
        private string _name;
        
        private EntityId _activityId;
        

        /// <summary>
        /// Display-only label for the owning activity; the setter is internal and does not run
        /// Validate, and CopyToViewData never writes it back.
        /// </summary>
        public string ActivityName
        {
            get { return _activityName; }
            internal set
            {
                if (_activityName != value)
                {
                    _activityName = value;
                    FirePropertyChanged("ActivityName");
                }
            }
        }
        
        /// <summary>
        /// Editable board name; a real change re-runs the whole Validate pass before the change
        /// notification, so bindings see the new error state together with the new value.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Unlike the other setters, this always stores the value and validates, but it notifies
        /// only when the id moved from null to non-null or changed apart from its version, so a
        /// version-only update stays silent.
        /// </summary>
        public EntityId ActivityId
        {
            get { return _activityId; }
            set
            {
                EntityId oldValue = _activityId;
                _activityId = value;
                Validate();
                if ((oldValue == null && _activityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId)))
                {
                    FirePropertyChanged("ActivityId");
                }
            }
        }

        public UserStoryBoardDialogModel()
        {
        }

        /// <summary>
        /// Runs every property rule in turn on each call; rules without a check still pass a null
        /// message, so no stale error is kept for that property.
        /// </summary>
        protected override void Validate()
        {
            ValidateActivityName();
            ValidateName();
            ValidateActivityId();
            ValidateEntityIdToPreload();
            ValidateIsInPatternFilter();
            ValidateIsReadOnly();
        }

        private void ValidateActivityName()
        {
            string validationMessage = null;
            
            SetValidationError("ActivityName", validationMessage);
        }
        
        /// <summary>
        /// Blank, empty or whitespace-only names such as "   " produce the localized empty-name
        /// message; any other text clears the error.
        /// </summary>
        private void ValidateName()
        {
            string validationMessage = null;
            
            if (string.IsNullOrWhiteSpace(this._name))
            {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }
            
            SetValidationError("Name", validationMessage);
        }
        
        /// <summary>
        /// A dialog without a context activity cannot be valid, whatever name it has.
        /// </summary>
        private void ValidateActivityId()
        {
            string validationMessage = null;
            
            if (this._activityId == null)
            {
                validationMessage = LocalizationService.Localize("UserStoryBoardDialogModel_Validation_ContextActivityIdIsEmpty");
            }
            
            SetValidationError("ActivityId", validationMessage);
        }

        /// <summary>
        /// The setters skip validation when a value is unchanged, and ActivityName never validates,
        /// so the final Validate makes the error state match the loaded data even when nothing
        /// changed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UserStoryBoardDialogData vd = (UserStoryBoardDialogData) viewData;

            ActivityName = vd.ActivityName;
            Name = vd.Name;
            ActivityId = vd.ActivityId;
            Validate();
        }

        /// <summary>
        /// ActivityName and the preload, filter and read-only properties are not copied back; only
        /// the user-editable name and the activity link go to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            UserStoryBoardDialogData vd = (UserStoryBoardDialogData) viewData;
            vd.Name = this.Name;
            vd.ActivityId = ActivityId;
        }
        

        /// <summary>
        /// Lazily yields zero, one or two ids: this model's own entity and the linked activity,
        /// skipping each one that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (ActivityId != null)
            {
                yield return ActivityId;
            }
        }
        
        private EntityId _entityIdToPreload;
        
        private Filter _isInPatternFilter;
        


        /// <summary>
        /// Set from outside the view data copy; notifies only on a change by equality.
        /// </summary>
        public EntityId EntityIdToPreload
        {
            get { return _entityIdToPreload; }
            set
            {
                if (_entityIdToPreload != value)
                {
                    _entityIdToPreload = value;
                    FirePropertyChanged("EntityIdToPreload");
                }
            }
        }
        
        /// <summary>
        /// Compared by reference, so assigning a different filter instance that holds the same
        /// content still raises a notification.
        /// </summary>
        public Filter IsInPatternFilter
        {
            get { return _isInPatternFilter; }
            set
            {
                if (!ReferenceEquals(_isInPatternFilter, value))
                {
                    _isInPatternFilter = value;
                    FirePropertyChanged("IsInPatternFilter");
                }
            }
        }
        
        private void ValidateEntityIdToPreload()
        {
            string validationMessage = null;
            
            SetValidationError("EntityIdToPreload", validationMessage);
        }
        
        private void ValidateIsInPatternFilter()
        {
            string validationMessage = null;
            
            SetValidationError("IsInPatternFilter", validationMessage);
        }
        
        private bool _isReadOnly;
        


        /// <summary>
        /// Not part of the view data round trip and has no validation rule; callers toggle it
        /// directly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        
        private void ValidateIsReadOnly()
        {
            string validationMessage = null;
            
            SetValidationError("IsReadOnly", validationMessage);
        }
    }
}
