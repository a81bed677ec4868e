/*
 * Backs an editable form for one generalisation link between a subclass and a superclass: name,
 * stereotype, access type, a long Virtual value, implements and query-only flags, and the two
 * class ids. Public setters store the value, run Validate and then raise a change notification,
 * while StereoTypeName has an internal setter and is neither validated nor written back.
 * CopyFromViewData loads every field from a ClassGeneralisationLinkSemanticViewData, and
 * CopyToViewData writes the editable ones back. Validate calls one validator per property, each
 * passing its message under that property's name to SetValidationError.
 */
using System.Collections.Generic;
using System.Resources;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// The base class is ValidatingViewModel, which supplies SetValidationError and the overridable
    /// Validate used by every editable setter here.
    /// </summary>
    [ViewModel(typeof(ClassGeneralisationLinkSemanticViewData))]
    public class ClassGeneralisationLinkSemanticViewModel : ValidatingViewModel
    {
        private string _name = null;
        private string _stereoTypeName = null;
        private EntityId _stereoTypeId = null;
        private AccessRight _accessType = default(AccessRight);
        private long _virtual = default(long);
        private bool _isImplementsRelationship = default(bool);
        private bool _isQueryOnly = default(bool);
        private EntityId _subClassId = null;
        private EntityId _superClassId = null;

        public ClassGeneralisationLinkSemanticViewModel()
        {
        }

        public string Name
        {
            get 
            { 
                return _name;
            }
            // Only a changed name triggers validation; Validate runs before the notification, so
            // listeners reacting to Name already see the updated validation state.
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.Name));
                }
            }
        }

        public string StereoTypeName
        {
            get 
            { 
                return _stereoTypeName;
            }
            // Unlike the editable properties, this setter skips Validate; the name is only ever
            // loaded from data.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get 
            { 
                return _stereoTypeId;
            }
            // Validate runs on every assignment, even when the id is unchanged, whereas the
            // notification fires only when null becomes non-null or the ids differ ignoring
            // version.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                this.Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }
            }
        }

        public AccessRight AccessType
        {
            get 
            { 
                return _accessType;
            }
            set
            {
                if (_accessType != value)
                {
                    _accessType = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.AccessType));
                }
            }
        }

        public long Virtual
        {
            get 
            { 
                return _virtual;
            }
            set
            {
                if (_virtual != value)
                {
                    _virtual = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.Virtual));
                }
            }
        }

        public bool IsImplementsRelationship
        {
            get 
            { 
                return _isImplementsRelationship;
            }
            set
            {
                if (_isImplementsRelationship != value)
                {
                    _isImplementsRelationship = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.IsImplementsRelationship));
                }
            }
        }

        /// <summary>
        /// Runs all nine validators on any single change, so the error state for every property is
        /// refreshed together rather than only for the property that changed.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateAccessType();
            this.ValidateVirtual();
            this.ValidateIsImplementsRelationship();
            this.ValidateIsQueryOnly();
            this.ValidateSubClassId();
            this.ValidateSuperClassId();
        }

        /// <summary>
        /// As written, the message stays null, so this call passes a null message for
        /// StereoTypeName each time.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string message = null;

            this.SetValidationError(nameof(this.StereoTypeName), message);
        }

        private void ValidateStereoTypeId()
        {
            string message = null;

            this.SetValidationError(nameof(this.StereoTypeId), message);
        }

        private void ValidateAccessType()
        {
            string message = null;

            this.SetValidationError(nameof(this.AccessType), message);
        }

        private void ValidateVirtual()
        {
            string message = null;

            this.SetValidationError(nameof(this.Virtual), message);
        }

        private void ValidateIsImplementsRelationship()
        {
            string message = null;

            this.SetValidationError(nameof(this.IsImplementsRelationship), message);
        }

        /// <summary>
        /// Each setter that sees a change calls Validate, and the three id setters call it
        /// unconditionally, so one copy runs Validate at least three and at most eight times;
        /// StereoTypeName is the only property set without validation. An unexpected ViewData type
        /// fails at the cast.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassGeneralisationLinkSemanticViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.IsQueryOnly = data.IsQueryOnly;
            this.AccessType = data.AccessType;
            this.Virtual = data.Virtual;
            this.IsImplementsRelationship = data.IsImplementsRelationship;
            this.SubClassId = data.SubClassId;
            this.SuperClassId = data.SuperClassId;
        }

        /// <summary>
        /// Writes back every editable property, including the two class ids and IsQueryOnly;
        /// StereoTypeName is read from the data but never copied back here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ClassGeneralisationLinkSemanticViewData)viewData;
            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.AccessType = this.AccessType;
            data.Virtual = this.Virtual;
            data.IsImplementsRelationship = this.IsImplementsRelationship;
            data.SubClassId = this.SubClassId;
            data.SuperClassId = this.SuperClassId;
            data.IsQueryOnly = this.IsQueryOnly;
        }

        /// <summary>
        /// Lazily yields up to four ids, in the order own id, stereotype id, subclass id,
        /// superclass id, omitting null ones.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.SubClassId != null)
            {
                yield return this.SubClassId;
            }
            if (this.SuperClassId != null)
            {
                yield return this.SuperClassId;
            }
        }
        /// <summary>
        /// Same pattern as the other validators: the message is null when passed to
        /// SetValidationError for Name.
        /// </summary>
        private void ValidateName()
        {
            string message = null;

            this.SetValidationError(nameof(this.Name), message);
        }
        public bool IsQueryOnly
        {
            get 
            { 
                return _isQueryOnly;
            }
            // Follows the value-property pattern: validation and notification only when the flag
            // actually changes.
            set
            {
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.IsQueryOnly));
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string message = null;

            this.SetValidationError(nameof(this.IsQueryOnly), message);
        }

        public EntityId SubClassId
        {
            get 
            { 
                return _subClassId;
            }
            // The id is stored and validated before the identity comparison, so a version-only
            // change updates the field and reruns Validate but raises no notification.
            set
            {
                var oldValue = _subClassId;
                _subClassId = value;
                this.Validate();
                if ((oldValue == null && _subClassId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_subClassId)))
                {
                    this.FirePropertyChanged(nameof(this.SubClassId));
                }
            }
        }

        public EntityId SuperClassId
        {
            get 
            { 
                return _superClassId;
            }
            set
            {
                var oldValue = _superClassId;
                _superClassId = value;
                this.Validate();
                if ((oldValue == null && _superClassId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_superClassId)))
                {
                    this.FirePropertyChanged(nameof(this.SuperClassId));
                }
            }
        }

        /// <summary>
        /// Both class-id validators pass a null message, so neither id gets validation text from
        /// this class.
        /// </summary>
        private void ValidateSubClassId()
        {
            string message = null;

            this.SetValidationError(nameof(this.SubClassId), message);
        }

        private void ValidateSuperClassId()
        {
            string message = null;

            this.SetValidationError(nameof(this.SuperClassId), message);
        }
    }
}
