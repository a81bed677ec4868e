/*
 * Holds one relationship that applies a system context rule to a planned system, copied from and
 * to ContextRuleApplicationRelationshipViewData. It has a name, a stereotype name and id, the
 * applying planned system id, the applied rule id and a query-only flag. The id setters store and
 * validate on every assignment and notify only when EqualsIgnoreVersion sees a change. String and
 * flag setters act only on real changes. Each validator clears its key. StereoTypeName comes in
 * from the data but is not sent back, and every non-null id is reported as observed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
    /// <summary>
    /// Binds this model to ContextRuleApplicationRelationshipViewData; the copy methods cast to
    /// that type.
    /// </summary>
    [ViewModelAttribute(typeof(ContextRuleApplicationRelationshipViewData))]
    public class ContextRuleApplicationRelationshipViewModel : ValidatingViewModel {
        #region Fields

        /// <summary>
        /// The EntityId fields name related entities and are returned by GetObservedEntityIds when
        /// set.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private EntityId _applyingPlannedSystemId;
        private EntityId _appliedSystemContextRuleId;
        private bool _isQueryOnly;
        #endregion

        #region Constructors

        public ContextRuleApplicationRelationshipViewModel() {
        }

        #endregion

        #region Properties

        /// <summary>
        /// An equal string is ignored. A new value validates every key and then notifies.
        /// </summary>
        public string Name {
            get {
                return _name;
            }
            set {
                if (_name != value) {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Internal setter without validation. Inside the assembly it is assigned from the view
        /// data.
        /// </summary>
        public string StereoTypeName {
            get {
                return _stereoTypeName;
            }
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Always stores and validates. It notifies when null becomes non-null, or when a non-null
        /// old id differs from the new one under EqualsIgnoreVersion, so a version bump alone is
        /// silent.
        /// </summary>
        public EntityId StereoTypeId {
            get {
                return _stereoTypeId;
            }
            set {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) FirePropertyChanged("StereoTypeId");
            }
        }

        /// <summary>
        /// Same rule as StereoTypeId. Assigning the identical id twice runs Validate twice and
        /// raises nothing.
        /// </summary>
        public EntityId ApplyingPlannedSystemId {
            get {
                return _applyingPlannedSystemId;
            }
            set {
                EntityId oldValue = _applyingPlannedSystemId;
                _applyingPlannedSystemId = value;
                Validate();
                if ((oldValue == null && _applyingPlannedSystemId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_applyingPlannedSystemId))) FirePropertyChanged("ApplyingPlannedSystemId");
            }
        }

        /// <summary>
        /// Same store-validate-compare rule as the other id properties.
        /// </summary>
        public EntityId AppliedSystemContextRuleId {
            get {
                return _appliedSystemContextRuleId;
            }
            set {
                EntityId oldValue = _appliedSystemContextRuleId;
                _appliedSystemContextRuleId = value;
                Validate();
                if ((oldValue == null && _appliedSystemContextRuleId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_appliedSystemContextRuleId))) FirePropertyChanged("AppliedSystemContextRuleId");
            }
        }

        /// <summary>
        /// Only a real flip validates and notifies.
        /// </summary>
        public bool IsQueryOnly {
            get {
                return _isQueryOnly;
            }
            set {
                if (_isQueryOnly != value) {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs the six rules in a fixed order. ValidateApplyingPlannedSystemId is declared at the
        /// end of the class.
        /// </summary>
        protected override void Validate() {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateApplyingPlannedSystemId();
            ValidateAppliedSystemContextRuleId();
            ValidateIsQueryOnly();
        }

        /// <summary>
        /// Records a null error for the key, clearing any earlier one. The following rules work the
        /// same way.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateAppliedSystemContextRuleId()
        {
            string validationError = null;
            SetValidationError("AppliedSystemContextRuleId", validationError);
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;

            SetValidationError("IsQueryOnly", validationError);
        }

        #endregion

        #region Copy From/To ViewData

        /// <summary>
        /// Each setter runs its own validation, and the id setters also apply their
        /// version-insensitive notification check.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var contextRuleApplicationRelationshipViewData = (ContextRuleApplicationRelationshipViewData)viewData;
            Name = contextRuleApplicationRelationshipViewData.Name;
            StereoTypeName = contextRuleApplicationRelationshipViewData.StereoTypeName;
            StereoTypeId = contextRuleApplicationRelationshipViewData.StereoTypeId;
            ApplyingPlannedSystemId = contextRuleApplicationRelationshipViewData.ApplyingPlannedSystemId;
            AppliedSystemContextRuleId = contextRuleApplicationRelationshipViewData.AppliedSystemContextRuleId;
            IsQueryOnly = contextRuleApplicationRelationshipViewData.IsQueryOnly;
        }

        /// <summary>
        /// StereoTypeName is not written, so the data keeps its existing name.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var contextRuleApplicationRelationshipViewData = (ContextRuleApplicationRelationshipViewData)viewData;
            contextRuleApplicationRelationshipViewData.Name = Name;
            contextRuleApplicationRelationshipViewData.StereoTypeId = StereoTypeId;
            contextRuleApplicationRelationshipViewData.ApplyingPlannedSystemId = ApplyingPlannedSystemId;
            contextRuleApplicationRelationshipViewData.AppliedSystemContextRuleId = AppliedSystemContextRuleId;
            contextRuleApplicationRelationshipViewData.IsQueryOnly = IsQueryOnly;
        }

        #endregion

        /// <summary>
        /// Skips null ids and keeps a fixed order. With EntityId and ApplyingPlannedSystemId set,
        /// those two are yielded in that order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (ApplyingPlannedSystemId != null) yield return ApplyingPlannedSystemId;
            if (AppliedSystemContextRuleId != null) yield return AppliedSystemContextRuleId;
        }

        /// <summary>
        /// Like the other rules, clears the error for its key without testing the id.
        /// </summary>
        private void ValidateApplyingPlannedSystemId()
        {
            string validationError = null;

            SetValidationError("ApplyingPlannedSystemId", validationError);
        }
    }
}
