/*
 * Holds the semantic part of an any-state node in a process state machine diagram: an editable
 * pseudo-state name, plus a stereotype name and id that only code in this assembly can set.
 * CopyFromViewData fills all three values from the view data through the setters. CopyToViewData
 * writes back only the pseudo-state name, so stereotype values set here never reach the view data.
 * The node view model in this document attaches an instance as its child and becomes its parent
 * through SetParentViewModel.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(ProcessStateMachineAnyStateNodeSemanticViewData))]
    public class ProcessStateMachineAnyStateNodeSemanticViewModel : ValidatingViewModel
    {
        #region Private Fields

        private string _pseudoStateName;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        #endregion

        #region Properties
        /// <summary>
        /// Only a real change to the string revalidates and raises PropertyChanged. Assigning the
        /// same value does nothing.
        /// </summary>
        public string PseudoStateName
        {
            get
            {
                return _pseudoStateName;
            }
            set
            {
                if (_pseudoStateName != value)
                {
                    _pseudoStateName = value;
                    Validate();
                    FirePropertyChanged("PseudoStateName");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new id is always stored, but the event fires only when the entity differs
                // ignoring version. A change from null to an id fires. An id replaced by the same
                // entity in another version is stored without notice.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null) && (_stereoTypeId != null) ||
                    ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion

        #region Constructors

        public ProcessStateMachineAnyStateNodeSemanticViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each check passes a null error, so these calls clear any earlier error for the property
        /// instead of rejecting values.
        /// </summary>
        protected override void Validate()
        {
            ValidatePseudoStateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
        }

        private void ValidatePseudoStateName()
        {
            string error = null;
            SetValidationError("PseudoStateName", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var semanticViewData = (ProcessStateMachineAnyStateNodeSemanticViewData)viewData;
            PseudoStateName = semanticViewData.PseudoStateName;
            StereoTypeName = semanticViewData.StereoTypeName;
            StereoTypeId = semanticViewData.StereoTypeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var semanticViewData = (ProcessStateMachineAnyStateNodeSemanticViewData)viewData;
            semanticViewData.PseudoStateName = PseudoStateName;
        }
        /// <summary>
        /// Yields the model's own id and, when set, the stereotype id. Null ids are skipped, so an
        /// unset stereotype adds nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        #endregion
    }
}
