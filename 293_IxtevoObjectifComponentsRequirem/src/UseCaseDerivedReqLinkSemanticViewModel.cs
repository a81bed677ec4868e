/*
 * Keeps the semantic side of a use case derived requirement link: its name, the ids of the server
 * element, the requirement and the stereotype, the stereotype name and a query-only flag, all
 * filled from and written to UseCaseDerivedReqLinkSemanticViewData. The id setters compare with
 * EqualsIgnoreVersion, so a new version of the same entity updates the stored id without a change
 * event. The values with internal setters, StereoTypeName and StereoTypeId, skip validation and
 * are read from view data but not written back. GetObservedEntityIds reports every non-null id,
 * including its own, for observation.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Relationship view model behind a use case's derived requirement link: its name, the requirement end, the server element, the
    /// stereotype and the query-only flag.
    /// </summary>
    [ViewModel(typeof(UseCaseDerivedReqLinkSemanticViewData)
        )]
    public class UseCaseDerivedReqLinkSemanticViewModel : ValidatingViewModel
    {
        String _name;
        String _stereoTypeName;
        EntityId _serverElementId;
        EntityId _requirementId;
        EntityId _stereoTypeId;
        bool _isQueryOnly;

        public UseCaseDerivedReqLinkSemanticViewModel()
        {
        }
        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name != value)
                {
                    String oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public String StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            // Internal setter that raises its change event without running Validate.
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId ServerElementId
        {
            get
            {
                return this._serverElementId;
            }
            // Always stores and validates, but fires only on a real entity change. For example,
            // replacing an id with one for the same entity at another version updates the field
            // silently, and null to null stays silent.
            set
            {
                EntityId oldValue = this._serverElementId;
                this._serverElementId = value;
                this.Validate();
                if ((oldValue == null && this._serverElementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._serverElementId)))
                {
                    this.FirePropertyChanged("ServerElementId");
                }
            }
        }

        public EntityId RequirementId
        {
            get
            {
                return this._requirementId;
            }
            set
            {
                // Same rule as ServerElementId: the id is replaced on every set, and RequirementId
                // is announced only when the entity itself changes.
                EntityId oldValue = this._requirementId;
                this._requirementId = value;
                this.Validate();
                if ((oldValue == null && this._requirementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._requirementId)))
                {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            // Internal and not validated; like the other ids, the event fires only when the
            // stereotype entity changes, not on a version change.
            internal set
            {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public bool IsQueryOnly
        {
            get
            {
                return this._isQueryOnly;
            }
            set
            {
                if (this._isQueryOnly != value)
                {
                    bool oldValue = this._isQueryOnly;
                    this._isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        /// <summary>
        /// Runs all six validators on each call; each passes a null message, so every property's
        /// error is cleared.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateServerElementId();
            this.ValidateRequirementId();
            this.ValidateStereoTypeId();
            this.ValidateIsQueryOnly();
        }
        private void ValidateName()
        {
            string errorMessage = null;
            this.SetValidationError("Name", errorMessage);
        }
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            this.SetValidationError("StereoTypeName", errorMessage);
        }
        private void ValidateServerElementId()
        {
            string errorMessage = null;
            this.SetValidationError("ServerElementId", errorMessage);
        }
        private void ValidateRequirementId()
        {
            string errorMessage = null;
            this.SetValidationError("RequirementId", errorMessage);
        }
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            this.SetValidationError("StereoTypeId", errorMessage);
        }
        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;
            this.SetValidationError("IsQueryOnly", errorMessage);
        }
        /// <summary>
        /// Assigns through the setters, so Validate runs on each changed Name or IsQueryOnly and on
        /// every ServerElementId and RequirementId assignment. StereoTypeName and StereoTypeId are
        /// taken over without it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UseCaseDerivedReqLinkSemanticViewData viewDataOfModelType = (UseCaseDerivedReqLinkSemanticViewData)viewData;
            this.Name = viewDataOfModelType.Name;
            this.StereoTypeName = viewDataOfModelType.StereoTypeName;
            this.ServerElementId = viewDataOfModelType.ServerElementId;
            this.RequirementId = viewDataOfModelType.RequirementId;
            this.StereoTypeId = viewDataOfModelType.StereoTypeId;
            this.IsQueryOnly = viewDataOfModelType.IsQueryOnly;
        }

        /// <summary>
        /// Writes back only the values with public setters; StereoTypeName and StereoTypeId are
        /// left as they are in the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            UseCaseDerivedReqLinkSemanticViewData viewDataOfModelType = (UseCaseDerivedReqLinkSemanticViewData)viewData;
            viewDataOfModelType.Name = this.Name;
            viewDataOfModelType.ServerElementId = this.ServerElementId;
            viewDataOfModelType.RequirementId = this.RequirementId;
            viewDataOfModelType.IsQueryOnly = this.IsQueryOnly;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order (own entity, server element, requirement,
        /// stereotype), skipping nulls; for example, with only EntityId and RequirementId set it
        /// yields those two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.ServerElementId != null)
            {
                yield return this.ServerElementId;
            }
            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
    }
}
