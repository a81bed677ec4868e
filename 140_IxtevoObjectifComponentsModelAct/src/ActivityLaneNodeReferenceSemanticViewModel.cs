/*
 * Holds the ids of an activity element and an activity group, plus an IsQueryOnly flag, all loaded
 * from an ActivityLaneNodeReferenceSemanticViewData. The id setters store and validate every
 * assignment but raise a change event only when the entity identity changes, ignoring version.
 * CopyFromViewData fills all three properties. CopyToViewData writes back only the two ids.
 * GetObservedEntityIds reports this model's id and both referenced ids.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels {
        using System.Collections.Generic;
        using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
        using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ActivityLaneNodeReferenceSemanticViewData))]
    public class ActivityLaneNodeReferenceSemanticViewModel : ValidatingViewModel {
        private Ixtevo.RiaFramework.RiaViewData.EntityId _modelActivityElementId;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _modelActivityGroupId;
        private bool _isQueryOnly;

        public ActivityLaneNodeReferenceSemanticViewModel() {
        }

        #region Properties

        public Ixtevo.RiaFramework.RiaViewData.EntityId ModelActivityElementId {
            get {
                return _modelActivityElementId;
            }
            // The new value is always stored and validated. The event fires only when the id goes
            // from null to non-null, or when a non-null old id is not EqualsIgnoreVersion to the
            // new one. For example, replacing an id with a different version of the same entity
            // updates the field silently, and null to null stays silent.
            set {
                var oldValue = _modelActivityElementId;
                _modelActivityElementId = value;
                Validate();
                if( ( oldValue == null && _modelActivityElementId != null )
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_modelActivityElementId ) ) ) {
                    FirePropertyChanged( "ModelActivityElementId" );
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId ModelActivityGroupId {
            get {
                return _modelActivityGroupId;
            }
            // Follows the same rule as ModelActivityElementId: store, validate, then notify only
            // if the group identity differs ignoring version.
            set {
                var oldValue = _modelActivityGroupId;
                _modelActivityGroupId = value;
                Validate();
                if( ( oldValue == null && _modelActivityGroupId != null )
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_modelActivityGroupId ) ) ) {
                    FirePropertyChanged( "ModelActivityGroupId" );
                }
            }
        }

        public bool IsQueryOnly {
            get {
                return _isQueryOnly;
            }
            set {
                // The value test means that setting the flag to its current value neither
                // validates nor notifies.
                if( _isQueryOnly != value ) {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged( "IsQueryOnly" );
                }
            }
        }

        #endregion

        /// <summary>
        /// All three validators run on every change. Each passes a null error for its property.
        /// </summary>
        protected override void Validate() {
            ValidateModelActivityElementId();
            ValidateModelActivityGroupId();
            ValidateIsQueryOnly();
        }

        private void ValidateModelActivityElementId() {
            string validationError = null;
            SetValidationError( "ModelActivityElementId", validationError );
        }

        private void ValidateModelActivityGroupId() {
            string validationError = null;
            SetValidationError( "ModelActivityGroupId", validationError );
        }

        private void ValidateIsQueryOnly() {
            string validationError = null;
            SetValidationError( "IsQueryOnly", validationError );
        }

        /// <summary>
        /// Assigning through the setters means a reload that brings the same ids, possibly with
        /// newer versions, raises no events for them.
        /// </summary>
        protected override void CopyFromViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData ) {
            ActivityLaneNodeReferenceSemanticViewData viewDataCasted = ( ActivityLaneNodeReferenceSemanticViewData )viewData;
            ModelActivityElementId = viewDataCasted.ModelActivityElementId;
            ModelActivityGroupId = viewDataCasted.ModelActivityGroupId;
            IsQueryOnly = viewDataCasted.IsQueryOnly;
        }

        /// <summary>
        /// Only the two ids are written to the view data.
        /// </summary>
        protected override void CopyToViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData ) {
            ActivityLaneNodeReferenceSemanticViewData viewDataCasted = ( ActivityLaneNodeReferenceSemanticViewData )viewData;
            viewDataCasted.ModelActivityElementId = ModelActivityElementId;
            viewDataCasted.ModelActivityGroupId = ModelActivityGroupId;
        }

        /// <summary>
        /// The iterator yields up to three ids in a fixed order: this model's EntityId, the element
        /// id, then the group id. Null ids are skipped.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
            if (ModelActivityElementId != null) {
                yield return ModelActivityElementId;
            }
            if (ModelActivityGroupId != null) {
                yield return ModelActivityGroupId;
            }
        }
    }
}
