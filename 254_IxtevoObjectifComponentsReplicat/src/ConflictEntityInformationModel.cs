/*
 * Holds the editable summary of one conflicting entity and keeps it in step with its view data in
 * both directions. CopyFromViewData copies every value in, and CopyToViewData writes the same
 * values back in the same order. Each setter stores the value, runs Validate over all eleven
 * properties and only then raises its change event, so listeners see validation state that is
 * already current. Every per-property validator reports a null message, so none of them adds a
 * rule of its own. GetObservedEntityIds ties the model to its own id and to Identifier.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    // NOTE: This file is generated! Do not change it manually.
    [ViewModel(typeof(ConflictEntityInformationData))]
    public class ConflictEntityInformationModel : ValidatingViewModel
    {
        private string                    _name;
        private ConflictKind              _conflictKind;
        private string                    _description;
        private Guid                      _conflictInfoUuid;
        private bool                      _isInvalid;
        private EntityId                  _identifier;
        private string                    _parentXmiId;
        private string                    _xmiId;
        private string                    _nameLocalizationKey;
        private bool                      _isDisabledWithInsufficientRights;
        private AccessKind                _existingOrCalculatedAccessKind;

        public ConflictEntityInformationModel()
        {
        }
        public string Name
        {
            get { return _name; }
            // Like the other scalar setters, this one does nothing when the value is unchanged.
            // Otherwise it stores the value, revalidates every property and notifies last.
            set 
            { 
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validation runs before the event, so a handler reading errors on
                    // notification sees the result for the new value.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ConflictKind ConflictKind
        {
            get { return _conflictKind; }
            set 
            { 
                if (_conflictKind != value)
                {
                    var oldValue = _conflictKind;
                    _conflictKind = value;
                    Validate();
                    FirePropertyChanged("ConflictKind");
                }
            }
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

        /// <summary>
        /// Guid is compared by value, so assigning a copy of the current id does not revalidate or
        /// notify.
        /// </summary>
        public Guid ConflictInfoUuid
        {
            get { return _conflictInfoUuid; }
            set 
            { 
                if (_conflictInfoUuid != value)
                {
                    var oldValue = _conflictInfoUuid;
                    _conflictInfoUuid = value;
                    Validate();
                    FirePropertyChanged("ConflictInfoUuid");
                }
            }
        }

        /// <summary>
        /// Runs all eleven validators on every call, whichever property changed, so one set
        /// refreshes the error entry of each property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateConflictKind();
            ValidateDescription();
            ValidateConflictInfoUuid();
            ValidateIsInvalid();
            ValidateIdentifier();
            ValidateParentXmiId();
            ValidateXmiId();
            ValidateNameLocalizationKey();
            ValidateIsDisabledWithInsufficientRights();
            ValidateExistingOrCalculatedAccessKind();
        }
        /// <summary>
        /// The inner block only scopes errorMessage. The null message is passed straight to
        /// SetValidationError for this property.
        /// </summary>
        private void ValidateName()
        {
            {
                string errorMessage = null;
                SetValidationError("Name", errorMessage);
            }
        }

        private void ValidateConflictKind()
        {
            {
                string errorMessage = null;
                SetValidationError("ConflictKind", errorMessage);
            }
        }

        private void ValidateDescription()
        {
            {
                string errorMessage = null;
                SetValidationError("Description", errorMessage);
            }
        }

        private void ValidateConflictInfoUuid()
        {
            {
                string errorMessage = null;
                SetValidationError("ConflictInfoUuid", errorMessage);
            }
        }

        /// <summary>
        /// Each assignment goes through a public setter, so copying view data that differs in
        /// several properties revalidates once per changed property. Identifier is the exception
        /// and revalidates on every copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ConflictEntityInformationData data = (ConflictEntityInformationData)viewData;

            Name = data.Name;
            ConflictKind = data.ConflictKind;
            Description = data.Description;
            ConflictInfoUuid = data.ConflictInfoUuid;
            IsInvalid = data.IsInvalid;
            Identifier = data.Identifier;
            ParentXmiId = data.ParentXmiId;
            XmiId = data.XmiId;
            NameLocalizationKey = data.NameLocalizationKey;
            IsDisabledWithInsufficientRights = data.IsDisabledWithInsufficientRights;
            ExistingOrCalculatedAccessKind = data.ExistingOrCalculatedAccessKind;
        }
        /// <summary>
        /// Mirrors CopyFromViewData field for field, so a copy out and back in leaves the values as
        /// they were.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ConflictEntityInformationData data = (ConflictEntityInformationData)viewData;

            data.Name = Name;
            data.ConflictKind = ConflictKind;
            data.Description = Description;
            data.ConflictInfoUuid = ConflictInfoUuid;
            data.IsInvalid = IsInvalid;
            data.Identifier = Identifier;
            data.ParentXmiId = ParentXmiId;
            data.XmiId = XmiId;
            data.NameLocalizationKey = NameLocalizationKey;
            data.IsDisabledWithInsufficientRights = IsDisabledWithInsufficientRights;
            data.ExistingOrCalculatedAccessKind = ExistingOrCalculatedAccessKind;
        }

        /// <summary>
        /// Yields at most two ids, its own EntityId and then Identifier, skipping nulls; the same
        /// id given twice is yielded twice.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (Identifier != null)
            {
                yield return Identifier;
            }
        }
        public bool IsInvalid
        {
            get { return _isInvalid; }
            set 
            { 
                if (_isInvalid != value)
                {
                    var oldValue = _isInvalid;
                    _isInvalid = value;
                    Validate();
                    FirePropertyChanged("IsInvalid");
                }
            }
        }

        private void ValidateIsInvalid()
        {
            {
                string errorMessage = null;
                SetValidationError("IsInvalid", errorMessage);
            }
        }

        public EntityId Identifier
        {
            get { return _identifier; }
            // Unlike the other setters, this one has no early equality check: it always stores the
            // value and revalidates. Only the event depends on whether the id changed with version
            // ignored.
            set 
            { 
                EntityId old = _identifier;
                _identifier = value;
                Validate();
                // For example, going from null to an id notifies, while replacing an id with the
                // same id at another version does not notify, though the stored value is updated.
                if ((old == null && _identifier != null) || (old != null && !old.EqualsIgnoreVersion(_identifier)))
                {
                    FirePropertyChanged("Identifier");
                }
            }
        }

        public string ParentXmiId
        {
            get { return _parentXmiId; }
            set 
            { 
                if (_parentXmiId != value)
                {
                    var oldValue = _parentXmiId;
                    _parentXmiId = value;
                    Validate();
                    FirePropertyChanged("ParentXmiId");
                }
            }
        }

        public string XmiId
        {
            get { return _xmiId; }
            set 
            { 
                if (_xmiId != value)
                {
                    var oldValue = _xmiId;
                    _xmiId = value;
                    Validate();
                    FirePropertyChanged("XmiId");
                }
            }
        }

        /// <summary>
        /// Reports a null message for Identifier, so its entry carries no error of its own.
        /// </summary>
        private void ValidateIdentifier()
        {
            {
                string errorMessage = null;
                SetValidationError("Identifier", errorMessage);
            }
        }

        private void ValidateParentXmiId()
        {
            {
                string errorMessage = null;
                SetValidationError("ParentXmiId", errorMessage);
            }
        }

        private void ValidateXmiId()
        {
            {
                string errorMessage = null;
                SetValidationError("XmiId", errorMessage);
            }
        }

        public string NameLocalizationKey
        {
            get { return _nameLocalizationKey; }
            // Storing a new key revalidates and notifies. No localized name is kept on this model,
            // so nothing is rebuilt here.
            set 
            { 
                if (_nameLocalizationKey != value)
                {
                    var oldValue = _nameLocalizationKey;
                    _nameLocalizationKey = value;
                    Validate();
                    FirePropertyChanged("NameLocalizationKey");
                }
            }
        }

        private void ValidateNameLocalizationKey()
        {
            {
                string errorMessage = null;
                SetValidationError("NameLocalizationKey", errorMessage);
            }
        }

        public bool IsDisabledWithInsufficientRights
        {
            get { return _isDisabledWithInsufficientRights; }
            set 
            { 
                if (_isDisabledWithInsufficientRights != value)
                {
                    var oldValue = _isDisabledWithInsufficientRights;
                    _isDisabledWithInsufficientRights = value;
                    Validate();
                    FirePropertyChanged("IsDisabledWithInsufficientRights");
                }
            }
        }

        public AccessKind ExistingOrCalculatedAccessKind
        {
            get { return _existingOrCalculatedAccessKind; }
            // Enum values are compared by value; the setter then follows the same store, validate,
            // notify order as the other scalar setters.
            set 
            { 
                if (_existingOrCalculatedAccessKind != value)
                {
                    var oldValue = _existingOrCalculatedAccessKind;
                    _existingOrCalculatedAccessKind = value;
                    Validate();
                    FirePropertyChanged("ExistingOrCalculatedAccessKind");
                }
            }
        }

        private void ValidateIsDisabledWithInsufficientRights()
        {
            {
                string errorMessage = null;
                SetValidationError("IsDisabledWithInsufficientRights", errorMessage);
            }
        }

        /// <summary>
        /// Last of the validators that Validate runs, and like the others it passes a null message
        /// for its property.
        /// </summary>
        private void ValidateExistingOrCalculatedAccessKind()
        {
            {
                string errorMessage = null;
                SetValidationError("ExistingOrCalculatedAccessKind", errorMessage);
            }
        }
   }
}
