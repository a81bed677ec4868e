/*
 * Holds the editable state of a link to a use case: names, ids and stereotype data.
 * CopyFromViewData loads all six values from a DerivedByUseCaseViewData, and CopyToViewData writes
 * back only UseCaseId and ClientElementId. The two public id setters store the value, run
 * Validate, then raise a change event only when the id differs; the string setters raise an event
 * only on a value change. Validate calls one ValidateX per property, and each passes a null
 * message to SetValidationError under its property name. GetObservedEntityIds lists the non-null
 * ids, and GetDevianceCommandContextEntityIds yields the use case id.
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
    /// CopyFromViewData and CopyToViewData cast their argument to the type named here, so passing
    /// any other ViewData type throws InvalidCastException at the cast.
    /// </summary>
    [ViewModel(typeof(global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivedByUseCaseViewData))]
    [ViewModelCommandSettings(RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.None, RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class DerivedByUseCaseViewModel : ValidatingViewModel
    {
        #region Storage
                                
        /// <summary>
        /// Written by the UseCaseName setter, which raises an event, and by SetUseCaseName, which
        /// does not.
        /// </summary>
        private System.String _useCaseName = null;
                                
        /// <summary>
        /// Read by both id-listing methods and written back by CopyToViewData.
        /// </summary>
        private EntityId _useCaseId = null;
                                
        private EntityId _clientElementId = null;
                                
        private System.String _useCaseStereoTypeName = null;
                                
        private EntityId _useCaseStereoTypeId = null;
                                
        private System.String _useCaseStereoTypeHierarchy = null;
        #endregion

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields the current UseCaseId with no null check, so the sequence always has exactly
            // one element, and that element is null before an id is set.
            yield return this.UseCaseId;
        }

        #region View model properties
                                
        public string UseCaseName
        {
            get
            {
                return this._useCaseName;
            }
            internal set
            {
                // String != compares by value, so assigning "Req" over "Req" raises nothing, and
                // assigning null over null is also silent.
                if (this._useCaseName != value)
                {
                    this._useCaseName = value;
                    this.FirePropertyChanged(nameof(this.UseCaseName));
                }
            }
        }

        /// <summary>
        /// Writes the field directly and skips the change test, so unlike the UseCaseName setter it
        /// raises no change event for UseCaseName.
        /// </summary>
        internal void SetUseCaseName(System.String name)
        {
            this._useCaseName = name;
        }

        /// <summary>
        /// Use Case for this derived Requirement.
        /// </summary>
        public EntityId UseCaseId
        {
            get
            {
                return this._useCaseId;
            }
            set
            {
                // Keeps the previous id so the change test can still compare old and new after the
                // field has been overwritten.
                var backup_ = this._useCaseId;
                this._useCaseId = value;
                // Validate runs before the change test, so it also runs when the same id is
                // assigned again.
                this.Validate();
                // Trace: null to an id raises the event; an id to one that EqualsIgnoreVersion
                // reports equal stays silent; null to null is silent because both clauses are
                // false. When a non-null id is replaced by null, the result depends on
                // EqualsIgnoreVersion(null).
                if ((backup_ == null && this._useCaseId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._useCaseId) == false))
                {
                    this.FirePropertyChanged(nameof(this.UseCaseId));
                }
            }
        }

        /// <summary>
        /// Revalidates every property, not just the one that changed. No ValidateX reads another
        /// property, so the order of these calls does not change the outcome.
        /// </summary>
        protected override void Validate()
        {
            ValidateUseCaseName();
            ValidateUseCaseId();
            
            ValidateClientElementId();
            ValidateUseCaseStereoTypeName();
            ValidateUseCaseStereoTypeId();
            ValidateUseCaseStereoTypeHierarchy();
        }

        private void ValidateUseCaseName()
        {
            // The message stays null because this method applies no rule that could produce one.
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.UseCaseName), errorMessage);
        }

        private void ValidateUseCaseId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.UseCaseId), errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A null viewData passes the cast and then throws NullReferenceException on the first
            // member read.
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivedByUseCaseViewData)viewData;
            // The two id setters always call Validate, and the hierarchy setter calls it when the
            // value changed, so one load runs Validate two or three times. The name and stereotype
            // setters are internal and do not validate.
            this.UseCaseName = specificViewData_.UseCaseName;
            this.UseCaseId = specificViewData_.UseCaseId;
            this.ClientElementId = specificViewData_.ClientElementId;
            this.UseCaseStereoTypeName = specificViewData_.UseCaseStereoTypeName;
            this.UseCaseStereoTypeId = specificViewData_.UseCaseStereoTypeId;
            this.UseCaseStereoTypeHierarchy = specificViewData_.UseCaseStereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData_ = (global::Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DerivedByUseCaseViewData)viewData;
            // Only the two ids go back, so names and stereotype data on the view data keep the
            // values they already had.
            specificViewData_.UseCaseId = this.UseCaseId;
            specificViewData_.ClientElementId = this.ClientElementId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence holds zero to four entries, always in this
            // order.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.UseCaseId != null) yield return this.UseCaseId;
            if (this.ClientElementId != null) yield return this.ClientElementId;
            if (this.UseCaseStereoTypeId != null) yield return this.UseCaseStereoTypeId;
            yield break;
        }
                                
        /// <summary>
        /// Derived Requirements ClientElement.
        /// </summary>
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
                this.Validate();
                if ((backup_ == null && this._clientElementId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._clientElementId) == false))
                {
                    this.FirePropertyChanged(nameof(this.ClientElementId));
                }
            }
        }

        private void ValidateClientElementId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.ClientElementId), errorMessage);
        }
                                
        public string UseCaseStereoTypeName
        {
            get
            {
                return this._useCaseStereoTypeName;
            }
            internal set
            {
                if (this._useCaseStereoTypeName != value)
                {
                    this._useCaseStereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.UseCaseStereoTypeName));
                }
            }
        }
                                
        internal void SetUseCaseStereoTypeName(System.String value)
        {
            this._useCaseStereoTypeName = value;
        }
                                
        public EntityId UseCaseStereoTypeId
        {
            get
            {
                return this._useCaseStereoTypeId;
            }
            internal set
            {
                var backup_ = this._useCaseStereoTypeId;
                this._useCaseStereoTypeId = value;
                // Unlike UseCaseId, this internal setter does not call Validate before its change
                // test.
                if ((backup_ == null && this._useCaseStereoTypeId != null) || (backup_ != null && backup_.EqualsIgnoreVersion(this._useCaseStereoTypeId) == false))
                {
                    this.FirePropertyChanged(nameof(this.UseCaseStereoTypeId));
                }
            }
        }

        private void ValidateUseCaseStereoTypeName()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.UseCaseStereoTypeName), errorMessage);
        }

        private void ValidateUseCaseStereoTypeId()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.UseCaseStereoTypeId), errorMessage);
        }

        /// <summary>
        /// Hierarchy of UseCaseStereotype for validation purposes
        /// </summary>
        public string UseCaseStereoTypeHierarchy
        {
            get
            {
                return this._useCaseStereoTypeHierarchy;
            }
            set
            {
                // Validates and notifies only when the string changes, whereas the public id
                // setters validate on every assignment.
                if (this._useCaseStereoTypeHierarchy != value)
                {
                    var updatedValue_ = value;
                    this._useCaseStereoTypeHierarchy = updatedValue_;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.UseCaseStereoTypeHierarchy));
                }
            }
        }

        private void ValidateUseCaseStereoTypeHierarchy()
        {
            System.String errorMessage = null;
            this.SetValidationError(nameof(this.UseCaseStereoTypeHierarchy), errorMessage);
        }
        #endregion
    }
}
