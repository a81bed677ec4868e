/*
 * Holds the editable state of a requirement derived from a mail: the requirement and mail ids, the
 * mail's subject, sender and receive time, and a stereotype hierarchy string. Each setter stores
 * the value, reruns Validate over every property and then raises a change notification.
 * CopyFromViewData fills the properties from a DerivedByMailViewData through those same setters,
 * and CopyToViewData writes the mail and requirement fields back. GetObservedEntityIds reports
 * which entity ids this model is tied to: its own, the requirement's and the mail's.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The first attribute pairs this model with DerivedByMailViewData, the type both copy methods
    /// cast to; the second lists the extended command kinds the model accepts.
    /// </summary>
    [ViewModelAttribute(typeof(DerivedByMailViewData)), ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.GenericDynamic, SupportedExtendedViewModelCommandKind.Generic)]

    public class DerivedByMailViewModel : ValidatingViewModel
    {

        private EntityId _requirementId;

        public EntityId RequirementId
        {
            get
            {
                return this._requirementId;
            }
            set
            {
                // The previous id is kept only to decide, after the field has been replaced,
                // whether a change event is due.
                EntityId oldValue = this._requirementId;
                this._requirementId = value;
                // The new id is stored and validated before the event decision, so it takes effect
                // even when no event follows.
                this.Validate();
                // Notifies when an id appears (null to non-null) or is replaced by one that
                // EqualsIgnoreVersion does not match. Example: replacing an id with the same
                // entity at another version stores the new id, but if EqualsIgnoreVersion reports
                // them equal no event is raised; null to null raises none either.
                if (((oldValue == null) 
                            && (this._requirementId != null))
                            || ((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(this._requirementId)))
                {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        }

        private string _mailSubject;

        public string MailSubject
        {
            get
            {
                return this._mailSubject;
            }
            set
            {
                // Strings compare by value, so assigning equal text does nothing at all: no store,
                // no validation, no event.
                if (this._mailSubject != value)
                {
                    string oldValue = this._mailSubject;
                    this._mailSubject = value;
                    this.Validate();
                    this.FirePropertyChanged("MailSubject");
                }
            }
        }

        private string _mailFrom;

        public string MailFrom
        {
            get
            {
                return this._mailFrom;
            }
            set
            {
                if (this._mailFrom != value)
                {
                    string oldValue = this._mailFrom;
                    this._mailFrom = value;
                    this.Validate();
                    this.FirePropertyChanged("MailFrom");
                }
            }
        }

        private System.DateTime? _mailReceiveDateTime;

        public System.DateTime? MailReceiveDateTime
        {
            get
            {
                return this._mailReceiveDateTime;
            }
            set
            {
                // Lifted nullable comparison: null to a date, a date to null, or one date to
                // another counts as a change; null to null does not.
                if (this._mailReceiveDateTime != value)
                {
                    System.DateTime? oldValue = this._mailReceiveDateTime;
                    this._mailReceiveDateTime = value;
                    this.Validate();
                    this.FirePropertyChanged("MailReceiveDateTime");
                }
            }
        }

        private EntityId _mailId;

        public EntityId MailId
        {
            get
            {
                return this._mailId;
            }
            set
            {
                // Same rule as RequirementId: the stored id is replaced on every set, but MailId
                // is announced only for a newly present or differently identified id.
                EntityId oldValue = this._mailId;
                this._mailId = value;
                this.Validate();
                if (((oldValue == null) 
                            && (this._mailId != null))
                            || ((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(this._mailId)))
                {
                    this.FirePropertyChanged("MailId");
                }
            }
        }
                

        /// <summary>
        /// Runs every per-property check on each change; each check stores a null error, which
        /// clears any message held for that property.
        /// </summary>
        protected override void Validate()
        {
            
            this.ValidateRequirementId();
            this.ValidateMailSubject();
            this.ValidateMailFrom();
            this.ValidateMailReceiveDateTime();
            this.ValidateMailId();
            this.ValidateStereoTypeHierarchy();
        }

        private void ValidateRequirementId()
        {
            string validationResult = null;
            this.SetValidationError("RequirementId", validationResult);
        }

        private void ValidateMailSubject()
        {
            string validationResult = null;
            this.SetValidationError("MailSubject", validationResult);
        }

        private void ValidateMailFrom()
        {
            string validationResult = null;
            this.SetValidationError("MailFrom", validationResult);
        }

        private void ValidateMailReceiveDateTime()
        {
            string validationResult = null;
            this.SetValidationError("MailReceiveDateTime", validationResult);
        }

        private void ValidateMailId()
        {
            string validationResult = null;
            this.SetValidationError("MailId", validationResult);
        }        
        
        /// <summary>
        /// Assigns through the public setters, so each assignment revalidates and may raise its own
        /// change event, in this order; a view data of any other type fails the cast with
        /// InvalidCastException.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = ((DerivedByMailViewData)(viewData));
            this.RequirementId = viewDataLocal.RequirementId;
            this.MailSubject = viewDataLocal.MailSubject;
            this.MailFrom = viewDataLocal.MailFrom;
            this.MailReceiveDateTime = viewDataLocal.MailReceiveDateTime;
            this.MailId = viewDataLocal.MailId;            
            this.StereoTypeHierarchy = viewDataLocal.StereoTypeHierarchy;
        }

        /// <summary>
        /// The view data passed in must be a DerivedByMailViewData; its values are overwritten with
        /// this model's current ones.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = ((DerivedByMailViewData)(viewData));
            viewDataLocal.RequirementId = this.RequirementId;
            viewDataLocal.MailSubject = this.MailSubject;
            viewDataLocal.MailFrom = this.MailFrom;
            viewDataLocal.MailReceiveDateTime = this.MailReceiveDateTime;
            viewDataLocal.MailId = this.MailId;            
        }

        /// <summary>
        /// Yields the model's own id, then the requirement id, then the mail id, skipping each that
        /// is null; with none set the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (RequirementId != null)
            {
                yield return RequirementId;
            }

            if (MailId != null)
            {
                yield return MailId;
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
                // Same compare, store, validate, notify sequence as the other string properties.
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
        /// Stores a null error, so the hierarchy string has no validation rule.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string validationResult = null;
            this.SetValidationError("StereoTypeHierarchy", validationResult);
        }        
    }
}
