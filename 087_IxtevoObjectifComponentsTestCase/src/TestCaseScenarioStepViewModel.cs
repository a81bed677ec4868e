/*
 * Represents one step of a test-case scenario: its description text, its place in the definition
 * order and the id of the element that carries that position. CopyFromViewData and CopyToViewData
 * move these three values between the model and TestCaseScenarioStepViewData in both directions.
 * StepDescription and Position skip unchanged values and otherwise validate and notify.
 * ElementPositionId always stores the value and validates, but notifies only on a change that
 * ignores version. GetObservedEntityIds yields the step's own id and the position element's id
 * when they are set.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{   
    [ViewModel(typeof(TestCaseScenarioStepViewData))]
    public class TestCaseScenarioStepViewModel: ValidatingViewModel
    {
        /// <summary>
        /// This is a plain auto property: setting it raises no PropertyChanged and does not run
        /// Validate.
        /// </summary>
        public bool StartInEditMode { get; set; }

        public TestCaseScenarioStepViewModel() { }

        /// <summary>
        /// ステップの説明
        /// </summary>
        string _stepDescription;

        /// <summary>
        /// StepDescription
        /// ステップの説明
        /// </summary>
        public string StepDescription
        {
            get
            {
                return _stepDescription;
            }
            set
            {
                // Ordinal comparison: an unchanged description neither revalidates nor notifies,
                // but a change from null to empty does both.
                if (_stepDescription == value) return;
                _stepDescription = value;
                Validate();
                FirePropertyChanged("StepDescription");
            }
        }

        /// <summary>
        /// 要素定義順
        /// </summary>
        long _position;

        /// <summary>
        /// Position
        /// 要素定義順
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position == value) return;
                _position = value;
                Validate();
                FirePropertyChanged("Position");
            }
        }

        /// <summary>
        /// Position oder
        /// </summary>
        EntityId _elementPositionId;
        /// <summary>
        /// ElementPositionId
        /// Position oder
        /// </summary>
        public EntityId ElementPositionId
        {
            get
            {
                return _elementPositionId;
            }
            set
            {
                // Unlike the other setters, this one has no early return: the id is stored and
                // Validate runs on every assignment, even when the same id is assigned again.
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                // The notification follows the version-insensitive comparison, so re-assigning the
                // same entity at a newer version validates but fires no event.
                if (oldValue == null && _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        /// <summary>
        /// Checks the four properties in turn; each passes a null message, so no value is rejected.
        /// </summary>
        protected override void Validate()
        {
            ValidateStepDescription();
            ValidatePosition();
            ValidateElementPositionId();
            ValidateStartInEditMode();
        }

        void ValidateStepDescription()
        {
            string errorMessage = null;
            SetValidationError("StepDescription", errorMessage);
        }
        void ValidateElementPositionPosition()
        {
            string errorMessage = null;
            SetValidationError("ElementPositionPosition", errorMessage);
        }

        void ValidateElementPositionId()
        {
            string errorMessage = null;
            SetValidationError("ElementPositionId", errorMessage);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of any other type.
            var data = (TestCaseScenarioStepViewData)viewData;

            StepDescription = data.StepDescription;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (TestCaseScenarioStepViewData)viewData;
            data.StepDescription = StepDescription;
            data.Position = Position;
            data.ElementPositionId = ElementPositionId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to two ids, each only when it is set.
            if (EntityId != null) yield return EntityId;
            if (ElementPositionId != null) yield return ElementPositionId;
        }

        void ValidatePosition()
        {
            string errorMessage = null;
            SetValidationError("Position", errorMessage);
        }

        void ValidateStartInEditMode()
        {
            string errorMessage = null;
            SetValidationError("StartInEditMode", errorMessage);
        }
    }

}
