/*
 * Holds a reference to a requirements diagram: its name, id and stereotype data from a
 * RequirementsDiagramReferenceViewData. CopyToViewData writes back only the diagram id and the
 * stereotype id. The two id setters and the hierarchy setter are public and call Validate; Name
 * and StereoTypeName have internal setters that only raise change events. Validate calls one
 * ValidateX per property, and each passes a null message to SetValidationError.
 * IsReferenceViewModel returns true, GetObservedEntityIds lists the non-null ids, and
 * GetDevianceCommandContextEntityIds yields the diagram id.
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
    [ViewModel(typeof(global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramReferenceViewData))]
    [ViewModelCommandSettings(allowedProgressReportCommandKinds: RiaFramework.RiaViewModel.SupportedViewModelCommandKind.Query)]
    public class RequirementsDiagramReferenceViewModel : ValidatingViewModel
    {
        #region Storage
                                
        private System.String _name = null;
                                
        private System.String _stereoTypeName = null;
                                
        private EntityId _requirementsDiagramId = null;
                                
        private EntityId _stereoTypeId = null;
                                
        private System.String _stereoTypeHierarchy = null;
        #endregion
        #region View model properties
                                
        public string Name
        {
            get
            {
                return this._name;
            }
            internal set
            {
                // String != compares by value, so reloading the same name raises nothing.
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged(nameof(this.Name));
                }
            }
        }
                                
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeName));
                }
            }
        }
                                
        public EntityId RequirementsDiagramId
        {
            get
            {
                return this._requirementsDiagramId;
            }
            set
            {
                // Keeps the old id for the change test, which runs after the field is overwritten.
                var backup_ = this._requirementsDiagramId;
                this._requirementsDiagramId = value;
                // Validate runs on every assignment, including one that repeats the current id.
                this.Validate();
                // Null to an id raises the event, null to null stays silent, and an id that
                // EqualsIgnoreVersion reports equal stays silent.
                if ((backup_ == null && this._requirementsDiagramId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._requirementsDiagramId) == false))
                {
                    this.FirePropertyChanged(nameof(this.RequirementsDiagramId));
                }
            }
        }
                                
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            // Unlike the stereotype id setters in the other view models of this component, this
            // one is public and validates on each assignment.
            set
            {
                var backup_ = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if ((backup_ == null && this._stereoTypeId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._stereoTypeId) == false))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Revalidates all five properties after any change. No ValidateX reads another property,
        /// so the call order has no effect.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateRequirementsDiagramId();
            ValidateStereoTypeId();
            
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            // The message stays null because no rule here produces one.
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.Name), errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.StereoTypeName), errorMessage);
        }

        private void ValidateRequirementsDiagramId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.RequirementsDiagramId), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.StereoTypeId), errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramReferenceViewData)viewData;
            // Each load runs Validate two or three times: once for each id, and once for the
            // hierarchy when it changes.
            this.Name = specificViewData_.Name;
            this.StereoTypeName = specificViewData_.StereoTypeName;
            this.RequirementsDiagramId = specificViewData_.RequirementsDiagramId;
            this.StereoTypeId = specificViewData_.StereoTypeId;
            this.StereoTypeHierarchy = specificViewData_.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramReferenceViewData)viewData;
            // Only the two ids go back, so the name, the stereotype name and the hierarchy on the
            // view data are left as they were.
            specificViewData_.RequirementsDiagramId = this.RequirementsDiagramId;
            specificViewData_.StereoTypeId = this.StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, giving zero to three entries in this order.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.RequirementsDiagramId != null) yield return this.RequirementsDiagramId;
            if (this.StereoTypeId != null) yield return this.StereoTypeId;
            yield break;
        }
                                
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            set
            {
                // Validates and notifies only when the string changes by value.
                if (this._stereoTypeHierarchy != value)
                {
                    var updatedValue_ = value;
                    this._stereoTypeHierarchy = updatedValue_;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.StereoTypeHierarchy), errorMessage);
        }
        #endregion
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // No null check, so the single element is null until a diagram id is set.
            yield return this.RequirementsDiagramId;
        }

        /// <summary>
        /// An override that returns true for every instance of this type.
        /// </summary>
        public override bool IsReferenceViewModel 
        {
            get
            {
                return true;
            }
        }
    }
}
