/*
 * Holds one relationship that applies a system context rule to a context element, copied from and
 * to ContextElementRuleApplicationRelationshipViewData. It carries a name, a stereotype name and
 * id, the applying element id, the applied rule id and a query-only flag. The three EntityId
 * properties always store the new value and validate, but raise PropertyChanged only when the id
 * changes as judged by EqualsIgnoreVersion. StereoTypeName has an internal setter, is filled from
 * the data and is not written back. GetObservedEntityIds reports this model's id together with
 * each related id that is set.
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
    /// Links this model to ContextElementRuleApplicationRelationshipViewData, the type both copy
    /// methods cast to.
    /// </summary>
    [ViewModelAttribute(typeof(ContextElementRuleApplicationRelationshipViewData))]
    public class ContextElementRuleApplicationRelationshipViewModel : ValidatingViewModel {
        #region Fields

        /// <summary>
        /// The three EntityId fields point at related entities and feed GetObservedEntityIds. The
        /// strings and the flag are plain values.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _applyingContextElementId;
        private EntityId _stereoTypeId;
        private EntityId _appliedSystemContextRuleId;
        private bool _isQueryOnly;
        #endregion

        #region Constructors

        public ContextElementRuleApplicationRelationshipViewModel() {
        }

        #endregion

        #region Properties

        /// <summary>
        /// An equal string is ignored. A new one reruns every validator and then notifies.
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
        /// Settable only from inside the assembly, for example by CopyFromViewData. It notifies on
        /// change but does not trigger validation.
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
        /// There is no equality guard, so the value is stored and Validate runs on every
        /// assignment. The event fires when a null id becomes non-null, or when the old id is
        /// non-null and EqualsIgnoreVersion reports a difference. For example, replacing an id with
        /// the same entity at a newer version raises nothing, and null to null raises nothing.
        /// </summary>
        public EntityId ApplyingContextElementId {
            get {
                return _applyingContextElementId;
            }
            set {
                EntityId oldValue = _applyingContextElementId;
                _applyingContextElementId = value;
                Validate();
                if ((oldValue == null && _applyingContextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_applyingContextElementId))) FirePropertyChanged("ApplyingContextElementId");
            }
        }

        /// <summary>
        /// Same store-validate-then-compare rule as ApplyingContextElementId.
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
        /// Same rule again. A version-only change stores the new id silently.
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
        /// Each rule rewrites its own key. Every rule here records null, so a pass clears all six
        /// keys.
        /// </summary>
        protected override void Validate() {
            ValidateName();
            ValidateStereoTypeName();
            ValidateApplyingContextElementId();
            ValidateStereoTypeId();
            ValidateAppliedSystemContextRuleId();
            ValidateIsQueryOnly();
        }

        /// <summary>
        /// Pass-through rule that clears the Name key. The five rules below do the same for their
        /// keys.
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

        private void ValidateApplyingContextElementId()
        {
            string validationError = null;

            SetValidationError("ApplyingContextElementId", validationError);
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
        /// Every assignment runs its setter's validation. Because the id setters compare with
        /// EqualsIgnoreVersion, reloading the same entities at new versions updates the ids without
        /// raising id events.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var contextElementRuleApplicationRelationshipViewData = (ContextElementRuleApplicationRelationshipViewData)viewData;
            Name = contextElementRuleApplicationRelationshipViewData.Name;
            StereoTypeName = contextElementRuleApplicationRelationshipViewData.StereoTypeName;
            ApplyingContextElementId = contextElementRuleApplicationRelationshipViewData.ApplyingContextElementId;
            StereoTypeId = contextElementRuleApplicationRelationshipViewData.StereoTypeId;
            IsQueryOnly = contextElementRuleApplicationRelationshipViewData.IsQueryOnly;
            AppliedSystemContextRuleId = contextElementRuleApplicationRelationshipViewData.AppliedSystemContextRuleId;
        }

        /// <summary>
        /// StereoTypeName is left out, so the data keeps whatever name it already carries.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var contextElementRuleApplicationRelationshipViewData = (ContextElementRuleApplicationRelationshipViewData)viewData;
            contextElementRuleApplicationRelationshipViewData.Name = Name;
            contextElementRuleApplicationRelationshipViewData.ApplyingContextElementId = ApplyingContextElementId;
            contextElementRuleApplicationRelationshipViewData.StereoTypeId = StereoTypeId;
            contextElementRuleApplicationRelationshipViewData.AppliedSystemContextRuleId = AppliedSystemContextRuleId;
            contextElementRuleApplicationRelationshipViewData.IsQueryOnly = IsQueryOnly;
        }

        #endregion

        /// <summary>
        /// Yields in a fixed order and skips nulls. With only EntityId and StereoTypeId set, the
        /// result is those two ids in that order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) yield return EntityId;
            if (ApplyingContextElementId != null) yield return ApplyingContextElementId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (AppliedSystemContextRuleId != null) yield return AppliedSystemContextRuleId;
        }
    }
}
