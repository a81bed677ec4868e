/*
 * Holds the stakeholder on the "from" side of a stakeholder correlation as a single child view
 * model. CopyFromViewData builds the child from view data through ViewModelFactory, and
 * CopyToViewData writes the child's own view data back. Data therefore flows both ways through the
 * one CorrelationFromStakeholder property. Validation covers only that property and always records
 * no error.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderCorrelationFromRshipViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic)]
    public class StakeholderCorrelationFromRshipViewModel : ValidatingViewModel
    {
        private StakeholderDialogStakeholderViewModel _correlationFromStakeholder;
        public StakeholderDialogStakeholderViewModel CorrelationFromStakeholder
        {
            get
            {
                return _correlationFromStakeholder;
            }
            // On a change, a non-null new stakeholder is parented to this model, then Validate
            // runs before the notification. Assigning the same instance does nothing.
            set
            {
                if (_correlationFromStakeholder != value)
                {
                    _correlationFromStakeholder = value;
                    if (_correlationFromStakeholder != null)
                    {
                        _correlationFromStakeholder.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CorrelationFromStakeholder");
                }
            }
        }

        public StakeholderCorrelationFromRshipViewModel() { }


        #region Validation
        protected override void Validate()
        {
            ValidateCorrelationFromStakeholder();
        }

        /// <summary>
        /// Passes null as the error for CorrelationFromStakeholder, so this check never reports a
        /// problem.
        /// </summary>
        private void ValidateCorrelationFromStakeholder()
        {
            string validationError = null;
            SetValidationError("CorrelationFromStakeholder", validationError);
        }

        /// <summary>
        /// Appends the stakeholder child, which is null when none is set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_correlationFromStakeholder);
            return children;
        }

        /// <summary>
        /// A "CorrelationFromStakeholder" child is stored straight into the field, skipping the
        /// setter's validation and notification. Other names go to the base class, and every child
        /// gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CorrelationFromStakeholder":
                    _correlationFromStakeholder = (StakeholderDialogStakeholderViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderCorrelationFromRshipViewData data = (StakeholderCorrelationFromRshipViewData)viewData;

            CorrelationFromStakeholder = data.CorrelationFromStakeholder != null ? ViewModelFactory.GetOrCreate<StakeholderDialogStakeholderViewModel>(this, data.CorrelationFromStakeholder) : null;

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            StakeholderCorrelationFromRshipViewData data = (StakeholderCorrelationFromRshipViewData)viewData;
            // The child supplies its view data through GetViewData; a null stakeholder writes
            // null.
            data.CorrelationFromStakeholder = CorrelationFromStakeholder != null ? CorrelationFromStakeholder.GetViewData<StakeholderDialogStakeholderViewData>() : null;

        }

        /// <summary>
        /// Yields only this model's own EntityId when set; the stakeholder's id is reported
        /// separately by GetDevianceCommandContextEntityIds.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
{
            if (EntityId != null)
    {
                yield return EntityId;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields the source stakeholder's id, or nothing when there is no source stakeholder.
            if (CorrelationFromStakeholder != null)
            {
                yield return CorrelationFromStakeholder.EntityId;
            }
        }
    }
}
