/*
 * Shows a requirement summary for a mail description: identifier, name, stereotype name and id,
 * current state name, id and icon, plus a stereotype hierarchy string. Public setters store the
 * value, rerun Validate over all eight properties and raise a change event, while the two internal
 * setters for display names only store and notify. CopyFromViewData fills all eight values from
 * MailDescriptionRequirementViewData, and CopyToViewData writes the identifier, name, icon and
 * both ids. GetObservedEntityIds reports the model, its stereotype and its current state.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModelAttribute(typeof(MailDescriptionRequirementViewData))]
    public class MailDescriptionRequirementViewModel : ValidatingViewModel
    {
        private string _identifier;

        public string Identifier
        {
            get
            {
                return this._identifier;
            }
            set
            {
                // Strings compare by value, so an equal identifier changes nothing.
                if (this._identifier != value)
                {
                    string oldValue = this._identifier;
                    this._identifier = value;
                    this.Validate();
                    this.FirePropertyChanged("Identifier");
                }
            }
        }

        private string _requirementName;

        public string RequirementName
        {
            get
            {
                return this._requirementName;
            }
            set
            {
                if (this._requirementName != value)
                {
                    string oldValue = this._requirementName;
                    this._requirementName = value;
                    this.Validate();
                    this.FirePropertyChanged("RequirementName");
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            // Only this assembly can assign the name, and the setter skips Validate, so a change
            // raises its event without refreshing errors.
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private byte[] _currentStateIcon;

        public byte[] CurrentStateIcon
        {
            get
            {
                return this._currentStateIcon;
            }
            set
            {
                // Arrays compare by reference: a new array with identical bytes still counts as a
                // change and revalidates and notifies, while assigning the same instance again
                // does nothing.
                if (this._currentStateIcon != value)
                {
                    byte[] oldValue = this._currentStateIcon;
                    this._currentStateIcon = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        private string _currentStateName;

        public string CurrentStateName
        {
            get
            {
                return this._currentStateName;
            }
            // Same internal, validation-free pattern as StereoTypeName.
            internal set
            {
                if (this._currentStateName != value)
                {
                    this._currentStateName = value;
                    this.FirePropertyChanged("CurrentStateName");
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            set
            {
                // The previous id only drives the event decision; the field is replaced and
                // validated first.
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                // Fires for null to non-null or for an id that EqualsIgnoreVersion does not match;
                // another version of the same stereotype is stored silently if EqualsIgnoreVersion
                // reports it equal.
                if (((oldValue == null) 
                            && (this._stereoTypeId != null))
                            || ((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private EntityId _currentStateId;

        public EntityId CurrentStateId
        {
            get
            {
                return this._currentStateId;
            }
            set
            {
                EntityId oldValue = this._currentStateId;
                this._currentStateId = value;
                this.Validate();
                // Same rule as StereoTypeId for the current state.
                if (((oldValue == null) 
                            && (this._currentStateId != null))
                            || ((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(this._currentStateId)))
                {
                    this.FirePropertyChanged("CurrentStateId");
                }
            }
        }

                

        /// <summary>
        /// All eight checks store null errors, including those for the internal display names, so
        /// each pass clears any error left on these properties.
        /// </summary>
        protected override void Validate()
        {
            
            this.ValidateIdentifier();
            this.ValidateRequirementName();
            this.ValidateStereoTypeName();
            this.ValidateCurrentStateIcon();
            this.ValidateCurrentStateName();
            this.ValidateStereoTypeId();
            this.ValidateCurrentStateId();
            this.ValidateStereoTypeHierarchy();
        }

        private void ValidateIdentifier()
        {
            string validationResult = null;
            this.SetValidationError("Identifier", validationResult);
        }

        private void ValidateRequirementName()
        {
            string validationResult = null;
            this.SetValidationError("RequirementName", validationResult);
        }

        private void ValidateStereoTypeName()
        {
            string validationResult = null;
            this.SetValidationError("StereoTypeName", validationResult);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationResult = null;
            this.SetValidationError("CurrentStateIcon", validationResult);
        }

        private void ValidateCurrentStateName()
        {
            string validationResult = null;
            this.SetValidationError("CurrentStateName", validationResult);
        }

        private void ValidateStereoTypeId()
        {
            string validationResult = null;
            this.SetValidationError("StereoTypeId", validationResult);
        }

        private void ValidateCurrentStateId()
        {
            string validationResult = null;
            this.SetValidationError("CurrentStateId", validationResult);
        }        
        
        /// <summary>
        /// Public setters revalidate as each value lands; the two display names go through their
        /// internal setters, which notify without validating.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = ((MailDescriptionRequirementViewData)(viewData));
            this.Identifier = viewDataLocal.Identifier;
            this.RequirementName = viewDataLocal.RequirementName;
            this.StereoTypeName = viewDataLocal.StereoTypeName;
            this.CurrentStateIcon = viewDataLocal.CurrentStateIcon;
            this.CurrentStateName = viewDataLocal.CurrentStateName;
            this.StereoTypeId = viewDataLocal.StereoTypeId;
            this.CurrentStateId = viewDataLocal.CurrentStateId;
            this.StereoTypeHierarchy = viewDataLocal.StereoTypeHierarchy;            
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = ((MailDescriptionRequirementViewData)(viewData));
            viewDataLocal.Identifier = this.Identifier;
            viewDataLocal.RequirementName = this.RequirementName;
            viewDataLocal.CurrentStateIcon = this.CurrentStateIcon;
            viewDataLocal.StereoTypeId = this.StereoTypeId;
            viewDataLocal.CurrentStateId = this.CurrentStateId;
        }

        /// <summary>
        /// Yields own id, then stereotype id, then current state id, each only if non-null; with a
        /// null stereotype, for example, the sequence is own id then state id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            set
            {
                // Compare, store, validate and notify, like the other public string properties.
                if (this._stereoTypeHierarchy != value)
                {
                    string oldValue = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        
        /// <summary>
        /// The hierarchy string has no rule; its error is cleared on each pass.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string validationResult = null;
            this.SetValidationError("StereoTypeHierarchy", validationResult);
        }        
    }
}
