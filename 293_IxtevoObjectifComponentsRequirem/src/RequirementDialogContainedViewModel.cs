/*
 * Wraps one optional target requirement, a ReqDialogRequirementViewModel, for a requirement
 * dialog. The child can arrive through the TargetRequirement setter, through AddChild, or through
 * CopyFromViewData, which gets it from ViewModelFactory, and in each case this model becomes its
 * parent. CopyToViewData writes the child's own view data back, and the child's entity id is the
 * context for deviance commands.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>Kravdialog - ingående krav</summary>
    [ViewModel(typeof(RequirementDialogContainedViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementDialogContainedViewModel : ValidatingViewModel
    {
        private ReqDialogRequirementViewModel _targetRequirement;
        public ReqDialogRequirementViewModel TargetRequirement
        {
            get => _targetRequirement;
            // Reparenting, validation and notification run only when the reference changes, and
            // setting null clears the target without touching any parent link.
            set
            {
                if (_targetRequirement != value)
                {
                    _targetRequirement = value;
                    if (_targetRequirement != null)
                    {
                        _targetRequirement.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        protected override void Validate()
        {
            ValidateTargetRequirement();
        }

        private void ValidateTargetRequirement()
        {
            string? errorMessage = null;
            // errorMessage stays null, so this clears any validation error recorded for
            // TargetRequirement.
            SetValidationError(nameof(TargetRequirement), errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_targetRequirement);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TargetRequirement")
            {
                // Assigns the field directly, skipping the setter's validation and notification;
                // the parent link is set after the branch.
                _targetRequirement = (ReqDialogRequirementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementDialogContainedViewData myViewData = (RequirementDialogContainedViewData)viewData;

            // Null view data clears the target; otherwise the model comes from
            // ViewModelFactory.GetOrCreate and goes through the setter, which parents and
            // validates it.
            TargetRequirement = myViewData.TargetRequirement != null ? ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, myViewData.TargetRequirement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementDialogContainedViewData myViewData = (RequirementDialogContainedViewData)viewData;

            // The child produces its own view data, and a missing target writes null.
            myViewData.TargetRequirement = TargetRequirement != null ? TargetRequirement.GetViewData<ReqDialogRequirementViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Returns a list holding the target's entity id when a target exists, and an empty list
        /// otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (TargetRequirement != null)
            {
                return new List<EntityId>
                {
                    TargetRequirement.EntityId
                };
            }
            return new List<EntityId>();
        }
    }
}
