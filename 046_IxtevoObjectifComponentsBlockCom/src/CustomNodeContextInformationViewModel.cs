/*
 * Holds three entity ids that place a custom node in its context: a semantic element, a context
 * block and an internal block diagram. CopyFromViewData and CopyToViewData keep the ids in step
 * with a CustomNodeContextInformationViewData. Each id setter stores the value, reruns Validate
 * over all three ids, and raises a change event only when the id really changed.
 * GetObservedEntityIds reports the ids that are set, so observers follow the same entities the
 * view data names.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(CustomNodeContextInformationViewData))]
    public class CustomNodeContextInformationViewModel : ValidatingViewModel
    {
        #region Constructors

        public CustomNodeContextInformationViewModel()
        {

        }

        #endregion

        #region Properties

        private EntityId _semanticElementId;
        public EntityId SemanticElementId
        {
            get { return _semanticElementId; }

            set
            {
                // The field is replaced and Validate runs on every assignment, even when the value
                // is the same; only the change event is gated. The event fires when a null id
                // becomes set, or when the old id differs from the new one ignoring version. An id
                // that differs only in version therefore updates the field silently, and null over
                // null fires nothing.
                EntityId oldValue = _semanticElementId;
                _semanticElementId = value;
                Validate();
                if ((oldValue == null && _semanticElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_semanticElementId)))
                {
                    FirePropertyChanged("SemanticElementId");
                }
            }
         }

        private EntityId _internalBlockDiagramContextBlockId;
        public EntityId InternalBlockDiagramContextBlockId
        {
            get { return _internalBlockDiagramContextBlockId; }

            set
            {
                // Same store, validate, then notify-on-change pattern as SemanticElementId.
                EntityId oldValue = _internalBlockDiagramContextBlockId;
                _internalBlockDiagramContextBlockId = value;
                Validate();
                if ((oldValue == null && _internalBlockDiagramContextBlockId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_internalBlockDiagramContextBlockId)))
                {
                    FirePropertyChanged("InternalBlockDiagramContextBlockId");
                }
            }
         }

        #endregion

        #region Behavior

        /// <summary>
        /// Every id setter calls this, so each assignment rechecks all three ids, not just the one
        /// that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElementId();
            ValidateInternalBlockDiagramContextBlockId();
            ValidateInternalBlockDiagramId();
        }

        /// <summary>
        /// Passes a null error, which records the property as having no validation error.
        /// </summary>
        private void ValidateSemanticElementId()
        {
            string error = null;
            SetValidationError("SemanticElementId", error);
        }


        private void ValidateInternalBlockDiagramContextBlockId()
        {
            string error = null;
            SetValidationError("InternalBlockDiagramContextBlockId", error);
        }

        #endregion

        /// <summary>
        /// Assigns through the public setters one by one, so loading view data runs Validate three
        /// times and may raise up to three change events. The cast throws InvalidCastException if
        /// another view data type is passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CustomNodeContextInformationViewData tmpViewData = (CustomNodeContextInformationViewData)viewData;
            SemanticElementId = tmpViewData.SemanticElementId;
            InternalBlockDiagramContextBlockId = tmpViewData.InternalBlockDiagramContextBlockId;
            InternalBlockDiagramId = tmpViewData.InternalBlockDiagramId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            CustomNodeContextInformationViewData tmpViewData = (CustomNodeContextInformationViewData)viewData;
            tmpViewData.SemanticElementId = SemanticElementId;
            tmpViewData.InternalBlockDiagramContextBlockId = InternalBlockDiagramContextBlockId;
            tmpViewData.InternalBlockDiagramId = InternalBlockDiagramId;
            tmpViewData.InternalBlockDiagramId = InternalBlockDiagramId;
        }

        /// <summary>
        /// Returns EntityIds initializing Observers required by this ViewModel
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Null ids are skipped. A model with only its own EntityId set yields one id; with all
            // four set it yields EntityId, SemanticElementId, InternalBlockDiagramContextBlockId
            // and InternalBlockDiagramId, in that order.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SemanticElementId != null)
            {
                yield return SemanticElementId;
            }
            if (InternalBlockDiagramContextBlockId != null)
            {
                yield return InternalBlockDiagramContextBlockId;
            }
            if (InternalBlockDiagramId != null)
            {
                yield return InternalBlockDiagramId;
            }
        }

        private EntityId _internalBlockDiagramId;
        public EntityId InternalBlockDiagramId
        {
            get { return _internalBlockDiagramId; }

            set
            {
                // Declared after GetObservedEntityIds, but it follows the same rule as the other
                // two ids: always store and validate, and notify only on a version-insensitive
                // change.
                EntityId oldValue = _internalBlockDiagramId;
                _internalBlockDiagramId = value;
                Validate();
                if ((oldValue == null && _internalBlockDiagramId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_internalBlockDiagramId)))
                {
                    FirePropertyChanged("InternalBlockDiagramId");
                }
            }
         }
        
        private void ValidateInternalBlockDiagramId()
        {
            string error = null;
            SetValidationError("InternalBlockDiagramId", error);
        }


    }
}
