/*
 * Holds the stakeholder on the "to" side of a stakeholder correlation as one child view model,
 * mirroring the from-side model. The child arrives from view data through ViewModelFactory in
 * CopyFromViewData and goes back out through its own GetViewData in CopyToViewData. GetChildren
 * and AddChild expose it to the framework, and GetDevianceCommandContextEntityIds offers its id.
 * Validation records no error for the single property.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderCorrelationToRshipViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic)]
    public class StakeholderCorrelationToRshipViewModel : ValidatingViewModel
    {
        private StakeholderDialogStakeholderViewModel _correlationToStakeholder;

        public StakeholderCorrelationToRshipViewModel() { }

        #region Validation
        /// <summary>
        /// Passes null as the error for CorrelationToStakeholder, so this check never flags the
        /// link.
        /// </summary>
        private void ValidateCorrelationToStakeholder()
        {
            string validationError = null;
            SetValidationError("CorrelationToStakeholder", validationError);
        }

        /// <summary>
        /// Appends the target stakeholder, which is null when none is set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_correlationToStakeholder);
            return children;
        }

        /// <summary>
        /// Writing the field directly skips the setter, so a child attached by the framework
        /// triggers neither Validate nor a change notification. The parent link is still set for
        /// every child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CorrelationToStakeholder":
                    _correlationToStakeholder = (StakeholderDialogStakeholderViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void Validate()
        {
            ValidateCorrelationToStakeholder();
        }
        #endregion

        public StakeholderDialogStakeholderViewModel CorrelationToStakeholder
        {
            get
            {
                return _correlationToStakeholder;
            }
            // A different instance is parented here when non-null, then validated and announced;
            // reassigning the same instance does nothing.
            set
            {
                if (_correlationToStakeholder != value)
                {
                    _correlationToStakeholder = value;
                    if (_correlationToStakeholder != null)
                    {
                        _correlationToStakeholder.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CorrelationToStakeholder");
                }
            }
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderCorrelationToRshipViewData data = (StakeholderCorrelationToRshipViewData)viewData;

            // Null view data clears the link; otherwise the factory supplies a model for that
            // data, parented to this one.
            CorrelationToStakeholder = data.CorrelationToStakeholder != null ? ViewModelFactory.GetOrCreate<StakeholderDialogStakeholderViewModel>(this, data.CorrelationToStakeholder) : null;

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            StakeholderCorrelationToRshipViewData data = (StakeholderCorrelationToRshipViewData)viewData;
            data.CorrelationToStakeholder = CorrelationToStakeholder != null ? CorrelationToStakeholder.GetViewData<StakeholderDialogStakeholderViewData>() : null;

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
{
            if (EntityId != null)
    {
                yield return EntityId;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when no target stakeholder is linked.
            if (CorrelationToStakeholder != null)
            {
                yield return CorrelationToStakeholder.EntityId;
            }
        }
    }
}
