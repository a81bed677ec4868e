/*
 * Holds the view state of a reference to a process state machine diagram, including the stereo
 * type chosen for it, and moves that state to and from a
 * ProcessStateMachineDiagramReferenceViewData. CopyFromViewData fills every property through its
 * setter, so each real change goes through FirePropertyChanged. CopyToViewData writes back only
 * the two ids that have public setters. The setters for the stereo type id, the stereo type
 * hierarchy and the diagram id run Validate before they notify. GetObservedEntityIds reports the
 * view model's own id and every reference id that is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(ProcessStateMachineDiagramReferenceViewData))]
    public class ProcessStateMachineDiagramReferenceViewModel
        : ValidatingViewModel
    {
        #region Member variables
        /// <summary>
        /// Backing fields for the bound properties below. In this class each field is written only
        /// inside its property setter, so the change checks, Validate calls and notifications in
        /// those setters always apply.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private EntityId _stateMachineId;
        private EntityId _processStateMachineDiagramId;
        private string _processStateMachineDiagramName;
        #endregion
        #region Bindings
        /// <summary>
        /// Gets the name of the referenced state machine diagram.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // Plain string equality: assigning the same text again, or null over null, stores
                // nothing and raises no notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets the name of the used stereo type.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                // Same rule as Name: notify only when the text differs. No validation runs here.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Gets the id of the stereo type.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // The old value is kept before it is overwritten so it can be compared after the
                // new value is stored.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Validate runs on every assignment, even when the same id is assigned again. It
                // also runs before the change notification.
                Validate();
                // Notifies when null is replaced by an id, or when a non-null old id is not
                // EqualsIgnoreVersion to the new one. Null over null raises nothing. If
                // EqualsIgnoreVersion reports the two ids equal, the new value is still stored in
                // the field but no PropertyChanged is raised.
                if (oldValue == null && _stereoTypeId !=null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Gets the full hierarchical path of the used stereo type. It display the hierarchical order of
        /// all the parent hierarchies, which is essential to understand which stereo type is used as a multi stereo type.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Unlike the id setters, this setter validates only when the text actually
                // changes.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <inheritdoc/>
        public override bool IsReferenceViewModel
        {
            get
            {
                return true;
            }
        }

        public EntityId ProcessStateMachineDiagramId
        {
            get
            {
                return _processStateMachineDiagramId;
            }
            set
            {
                // Same store, validate, then compare pattern as StereoTypeId, with the same
                // notification rule.
                var oldValue = _processStateMachineDiagramId;
                _processStateMachineDiagramId = value;
                Validate();
                if (oldValue == null && _processStateMachineDiagramId !=null || oldValue != null && !oldValue.EqualsIgnoreVersion(_processStateMachineDiagramId))
                {
                    FirePropertyChanged(nameof(ProcessStateMachineDiagramId));
                }
            }
        }
        /// <summary>
        /// The referenced state machine.
        /// </summary>
        public EntityId StateMachineId
        {
            get
            {
                return _stateMachineId;
            }
            internal set
            {
                var oldValue = _stateMachineId;
                _stateMachineId = value;
                // Same notification rule as the other id setters, but this setter does not call
                // Validate.
                if (oldValue == null && _stateMachineId !=null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stateMachineId))
                {
                    FirePropertyChanged(nameof(StateMachineId));
                }
            }
        }

        public string ProcessStateMachineDiagramName
        {
            get
            {
                return _processStateMachineDiagramName;
            }
            internal set
            {
                if (_processStateMachineDiagramName != value)
                {
                    _processStateMachineDiagramName = value;
                    FirePropertyChanged(nameof(ProcessStateMachineDiagramName));
                }
            }
        }

        #endregion
        #region Validation
        /// <summary>
        /// Performs all validations of this view model.
        /// </summary>
        protected override void Validate()
        {
            // Runs one check per bound property, in declaration order. Each check reports through
            // SetValidationError under that property's name.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateStateMachineId();
            ValidateProcessStateMachineDiagramId();
            ValidateProcessStateMachineDiagramName();
        }

        private void ValidateName()
        {
            // The result is left null and passed on for Name. Each of the checks below does the
            // same for its own property, so none of them supplies error text.
            string result = null;
            SetValidationError(nameof(Name), result);
        }

        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeName), result);
        }

        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeId), result);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeHierarchy), result);
        }

        private void ValidateStateMachineId()
        {
            string result = null;
            SetValidationError(nameof(StateMachineId), result);
        }

        private void ValidateProcessStateMachineDiagramId()
        {
            string result = null;
            SetValidationError(nameof(ProcessStateMachineDiagramId), result);
        }

        private void ValidateProcessStateMachineDiagramName()
        {
            string result = null;
            SetValidationError(nameof(ProcessStateMachineDiagramName), result);
        }

        #endregion
        #region CopyFrom
        /// <summary>
        /// Copies data from a view data to this view model.
        /// </summary>
        /// <param name="viewData">The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if another view data type is passed in.
            var data = (ProcessStateMachineDiagramReferenceViewData)viewData;
            StereoTypeName = data.StereoTypeName;
            // Each value goes through its setter. The StereoTypeId, StereoTypeHierarchy (when it
            // changes) and ProcessStateMachineDiagramId setters each call Validate, so one copy
            // can run the full validation up to three times.
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Name = data.Name;
            StateMachineId = data.StateMachineId;
            ProcessStateMachineDiagramName = data.ProcessStateMachineDiagramName;
            ProcessStateMachineDiagramId = data.ProcessStateMachineDiagramId;
        }
        #endregion
        #region CopyTo
        /// <summary>
        /// Copies data from this view model to a view data.
        /// </summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProcessStateMachineDiagramReferenceViewData)viewData;
            // Only the two publicly settable ids go back to the view data. The names, the
            // hierarchy and StateMachineId have internal or read-only setters and only ever flow
            // from view data into this model.
            data.StereoTypeId = StereoTypeId;
            data.ProcessStateMachineDiagramId = ProcessStateMachineDiagramId;
        }
        #endregion
        #region Observable
        /// <summary>
        /// Gets the ids of observed entities.
        /// </summary>
        /// <returns>The ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Each id is yielded only if it is non-null, always in this order. No duplicates are
            // removed, so if two properties hold the same id it is yielded twice.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (StateMachineId != null)
            {
                yield return StateMachineId;
            }
            if (ProcessStateMachineDiagramId != null)
            {
                yield return ProcessStateMachineDiagramId;
            }
        }
        #endregion
    }
}
