using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Implements the semantics of the Depends relationship link in the request management diagram.
    /// </summary>
    [ViewModel(typeof(RequirementDependsLinkSemanticViewData))]
    public class RequirementDependsLinkSemanticViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for ClientRequirementName.
        /// </summary>
        private String _clientRequirementName;

        /// <summary>
        /// Backing field for ServerRequirementName.
        /// </summary>
        private String _serverRequirementName;

        /// <summary>
        /// Backing field for Name.
        /// </summary>
        private String _name;

        /// <summary>
        /// Backing field for StereoTypeName.
        /// </summary>
        private String _stereoTypeName;

        /// <summary>
        /// Backing field for ClientId.
        /// </summary>
        private EntityId _clientId;

        /// <summary>
        /// Backing field for ServerId.
        /// </summary>
        private EntityId _serverId;

        /// <summary>
        /// Backing field for StereoTypeId.
        /// </summary>
        private EntityId _stereoTypeId;

        /// <summary>
        /// Backing field for IsQueryOnly.
        /// </summary>
        private Boolean _isQueryOnly;
        #endregion


        #region Properties

        /// <summary>
        /// The name of the client requirement.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public String ClientRequirementName
        {
            get { return _clientRequirementName; }
            internal set
            {
                // The notice fires only on a real change. The setter is internal, so only this
                // assembly writes the name.
                if (_clientRequirementName != value)
                {
                    _clientRequirementName = value;
                    this.FirePropertyChanged("ClientRequirementName");
                }
            }
        }

        /// <summary>
        /// The name of the server requirement.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public String ServerRequirementName
        {
            get { return _serverRequirementName; }
            internal set
            {
                // The setter is internal, and the notice fires only when the name changes.
                if (_serverRequirementName != value)
                {
                    _serverRequirementName = value;
                    this.FirePropertyChanged("ServerRequirementName");
                }
            }
        }

        /// <summary>
        /// The name of the Depends Relationship link.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public String Name
        {
            get { return _name; }
            set
            {
                // Unchanged text neither revalidates nor raises a notice.
                if (_name != value)
                {
                    String oldvalue = _name;
                    _name = value;
                    // Validation runs before the change notice, so listeners see an error state
                    // that matches the new value.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The name of the stereotype associated with the Depends Relationship link.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public String StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                // The setter is internal, and the notice fires only when the name changes.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// The id of the client requirement.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public EntityId ClientId
        {
            get { return _clientId; }
            set
            {
                // The old id is kept so the change test can compare it with the new one after the
                // assignment.
                EntityId oldvalue = _clientId;
                _clientId = value;
                // Validation runs on every assignment, even when the id is unchanged.
                this.Validate();
                // A notice is raised when the id goes from null to set, or from set to a different
                // id, with the version ignored. Going from set to null depends on how
                // EqualsIgnoreVersion treats null. For example, the same entity with a newer
                // version raises no notice.
                if (oldvalue == null && _clientId != null
                   || oldvalue != null && !oldvalue.EqualsIgnoreVersion(_clientId))
                {
                    this.FirePropertyChanged("ClientId");
                }
            }
        }

        /// <summary>
        /// The id of the server requirement.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public EntityId ServerId
        {
            get { return _serverId; }
            set
            {
                // The old id is kept for the version-insensitive change test below.
                EntityId oldvalue = _serverId;
                _serverId = value;
                // Validation runs on every assignment, even when the id is unchanged.
                this.Validate();
                // The notice is skipped when only the version of the same server id differs.
                if (oldvalue == null && _serverId != null
                   || oldvalue != null && !oldvalue.EqualsIgnoreVersion(_serverId))
                {
                    this.FirePropertyChanged("ServerId");
                }
            }
        }

        /// <summary>
        /// The id of the stereotype associated with relationship link.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The old id is kept for the version-insensitive change test below.
                EntityId oldvalue = _stereoTypeId;
                _stereoTypeId = value;
                // Validation runs on every assignment, even when the id is unchanged.
                this.Validate();
                // The notice is skipped when only the version of the same stereotype id differs.
                if (oldvalue == null && _stereoTypeId != null
                   || oldvalue != null && !oldvalue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Flag attribute pointing if the relationship is query only. This is true for "Depends on" links used in query results.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public Boolean IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // An unchanged flag neither revalidates nor raises a notice.
                if (_isQueryOnly != value)
                {
                    Boolean oldvalue = _isQueryOnly;
                    _isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        #endregion


        #region Protected methods

        /// <summary>
        /// Triggers the validation for all properties.
        /// </summary>
        protected override void Validate()
        {
            // Every property is revalidated on each change, so an error set on one property is
            // recomputed after any edit.
            ValidateClientRequirementName();
            ValidateServerRequirementName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateClientId();
            ValidateServerId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Triggers the validation for the StereoTypeName property.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            String validationResult = null;

            // A null result clears any StereoTypeName error.
            SetValidationError("StereoTypeName", validationResult);
        }

        /// <summary>
        /// Triggers the validation for the StereoTypeId property.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            String validationResult = null;

            // A null result clears any StereoTypeId error.
            SetValidationError("StereoTypeId", validationResult);
        }

        /// <summary>
        /// Triggers the validation for the IsQueryOnly property.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
            String validationResult = null;

            // A null result clears any IsQueryOnly error.
            SetValidationError("IsQueryOnly", validationResult);
        }
        #endregion

        #region Copy

        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementDependsLinkSemanticViewData theViewData = (RequirementDependsLinkSemanticViewData)viewData;
            // The display names are loaded through their internal setters, so their change notices
            // fire.
            ClientRequirementName = theViewData.ClientRequirementName;
            ServerRequirementName = theViewData.ServerRequirementName;
            Name = theViewData.Name;
            StereoTypeName = theViewData.StereoTypeName;
            // The ids go through their setters, so only a version-insensitive change raises a
            // notice.
            ClientId = theViewData.ClientId;
            ServerId = theViewData.ServerId;
            StereoTypeId = theViewData.StereoTypeId;
            IsQueryOnly = theViewData.IsQueryOnly;
        }

        /// <summary>
        /// Copies the content of the instance to the given view data.
        /// </summary>
        /// <param name="viewData">The view data to copy the content to</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementDependsLinkSemanticViewData theViewData = (RequirementDependsLinkSemanticViewData)viewData;
            // Only the editable values go back to the view data; the three display names are
            // read-only from the stored side.
            theViewData.Name = Name;
            theViewData.ClientId = ClientId;
            theViewData.ServerId = ServerId;
            theViewData.StereoTypeId = StereoTypeId;
            theViewData.IsQueryOnly = IsQueryOnly;
        }
        #endregion

        #region IViewModelState

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The link entity itself is observed first.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            // Both endpoint requirements and the stereotype are observed too, so changes to them
            // can refresh this link.
            if (ClientId != null)
            {
                yield return ClientId;
            }
            if (ServerId != null)
            {
                yield return ServerId;
            }
            // A null stereotype is left out rather than yielded.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion
        /// <summary>
        /// Triggers the validation for the Name property.
        /// </summary>
        private void ValidateName()
        {
            String validationResult = null;

            // A null result clears any Name error, so every name is accepted.
            SetValidationError("Name", validationResult);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RequirementDependsLinkSemanticViewModel()
        {
        }

        /// <summary>
        /// Triggers the validation for the ClientRequirementName property.
        /// </summary>
        private void ValidateClientRequirementName()
        {
            String validationResult = null;

            // A null result clears any ClientRequirementName error.
            SetValidationError("ClientRequirementName", validationResult);
        }

        /// <summary>
        /// Triggers the validation for the ServerRequirementName property.
        /// </summary>
        private void ValidateServerRequirementName()
        {
            String validationResult = null;

            // A null result clears any ServerRequirementName error.
            SetValidationError("ServerRequirementName", validationResult);
        }

        /// <summary>
        /// Triggers the validation for the ClientId property.
        /// </summary>
        private void ValidateClientId()
        {
            String validationResult = null;

            // A null result clears any ClientId error.
            SetValidationError("ClientId", validationResult);
        }

        /// <summary>
        /// Triggers the validation for the ServerId property.
        /// </summary>
        private void ValidateServerId()
        {
            String validationResult = null;

            // A null result clears any ServerId error.
            SetValidationError("ServerId", validationResult);
        }
    }
}
