/*
 * Holds a server element's name and id, a client element id and goal stereotype data for a
 * DerivingGoalViewData. CopyFromViewData loads all six values, and CopyToViewData writes back the
 * server name, server id and client id. The server name, the two element ids and the hierarchy
 * have public setters that call Validate; the stereotype name and id setters are internal and do
 * not. Validate runs one ValidateX per property, and each passes a null message to
 * SetValidationError. GetObservedEntityIds lists the non-null ids, and
 * GetDevianceCommandContextEntityIds yields ServerElementId.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    #region Partial classes

    #endregion

    /// <summary>
    /// Both copy methods cast to the type named here, so any other ViewData type throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivingGoalViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class DerivingGoalViewModel : ValidatingViewModel
    {
        #region Storage
                                
        private System.String _serverElementName = null;
                                
        private EntityId _serverElementId = null;
                                
        private EntityId _clientElementId = null;
                                
        private System.String _goalStereoTypeName = null;
                                
        private EntityId _goalStereoTypeId = null;
                                
        private System.String _goalStereoTypeHierarchy = null;
        #endregion

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // No null check, so the single element is null before a server element id is set.
            yield return this.ServerElementId;
        }

        #region View model properties
                                
        public string ServerElementName
        {
            get
            {
                return this._serverElementName;
            }
            set
            {
                // The value compare comes first, so assigning an equal name skips both Validate
                // and the event.
                if (this._serverElementName != value)
                {
                    var updatedValue_ = value;
                    this._serverElementName = updatedValue_;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.ServerElementName));
                }
            }
        }
                                
        public EntityId ServerElementId
        {
            get
            {
                return this._serverElementId;
            }
            set
            {
                // Keeps the old id for the change test that follows.
                var backup_ = this._serverElementId;
                this._serverElementId = value;
                // Validate runs on every assignment, even when the id is unchanged.
                this.Validate();
                // Null to an id raises the event, null to null stays silent, and an id that
                // EqualsIgnoreVersion reports equal stays silent.
                if ((backup_ == null && this._serverElementId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._serverElementId) == false))
                {
                    this.FirePropertyChanged(nameof(this.ServerElementId));
                }
            }
        }

        /// <summary>
        /// Revalidates all six properties after any single change. No ValidateX reads another
        /// property, so the order of calls does not matter.
        /// </summary>
        protected override void Validate()
        {
            ValidateServerElementName();
            ValidateServerElementId();
            
            ValidateClientElementId();
            ValidateGoalStereoTypeName();
            ValidateGoalStereoTypeId();
            ValidateGoalStereoTypeHierarchy();
        }

        private void ValidateServerElementName()
        {
            // The message stays null because no rule here produces one.
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.ServerElementName), errorMessage);
        }

        private void ValidateServerElementId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.ServerElementId), errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivingGoalViewData)viewData;
            // Each load runs Validate two to four times: always through the two element ids, and
            // through the name and the hierarchy when they change.
            this.ServerElementName = specificViewData_.ServerElementName;
            this.ServerElementId = specificViewData_.ServerElementId;
            this.ClientElementId = specificViewData_.ClientElementId;
            this.GoalStereoTypeName = specificViewData_.GoalStereoTypeName;
            this.GoalStereoTypeId = specificViewData_.GoalStereoTypeId;
            this.GoalStereoTypeHierarchy = specificViewData_.GoalStereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivingGoalViewData)viewData;
            // The three values with public setters are written back, while the stereotype data on
            // the view data is left as it was.
            specificViewData_.ServerElementName = this.ServerElementName;
            specificViewData_.ServerElementId = this.ServerElementId;
            specificViewData_.ClientElementId = this.ClientElementId;
        }
                                
        public EntityId ClientElementId
        {
            get
            {
                return this._clientElementId;
            }
            set
            {
                var backup_ = this._clientElementId;
                this._clientElementId = value;
                // Like ServerElementId, this setter validates before checking for a change.
                this.Validate();
                if ((backup_ == null && this._clientElementId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._clientElementId) == false))
                {
                    this.FirePropertyChanged(nameof(this.ClientElementId));
                }
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, giving zero to four entries in this order.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.ServerElementId != null) yield return this.ServerElementId;
            if (this.ClientElementId != null) yield return this.ClientElementId;
            if (this.GoalStereoTypeId != null) yield return this.GoalStereoTypeId;
            yield break;
        }

        private void ValidateClientElementId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.ClientElementId), errorMessage);
        }
                                
        public string GoalStereoTypeName
        {
            get
            {
                return this._goalStereoTypeName;
            }
            internal set
            {
                // This internal setter only raises its change event and does not call Validate.
                if (this._goalStereoTypeName != value)
                {
                    this._goalStereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.GoalStereoTypeName));
                }
            }
        }

        public EntityId GoalStereoTypeId
        {
            get
            {
                return this._goalStereoTypeId;
            }
            internal set
            {
                // Unlike the element id setters, this setter does not call Validate.
                var backup_ = this._goalStereoTypeId;
                this._goalStereoTypeId = value;
                if ((backup_ == null && this._goalStereoTypeId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._goalStereoTypeId) == false))
                {
                    this.FirePropertyChanged(nameof(this.GoalStereoTypeId));
                }
            }
        }

        private void ValidateGoalStereoTypeName()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.GoalStereoTypeName), errorMessage);
        }

        private void ValidateGoalStereoTypeId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.GoalStereoTypeId), errorMessage);
        }

        /// <summary>
        /// Hierarchy of GoalStereotype for validation purposes
        /// </summary>
        public string GoalStereoTypeHierarchy
        {
            get
            {
                return this._goalStereoTypeHierarchy;
            }
            set
            {
                // Validates and notifies only when the string changes by value.
                if (this._goalStereoTypeHierarchy != value)
                {
                    var updatedValue_ = value;
                    this._goalStereoTypeHierarchy = updatedValue_;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.GoalStereoTypeHierarchy));
                }
            }
        }

        private void ValidateGoalStereoTypeHierarchy()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.GoalStereoTypeHierarchy), errorMessage);
        }
        #endregion
    }
}
