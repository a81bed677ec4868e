/*
 * Holds one requirement for a dialog as its TargetRequirement child view model and keeps it in
 * step with RequirementDialogDependsOnViewData. CopyFromViewData turns the view data's requirement
 * into a child through ViewModelFactory, and CopyToViewData turns it back into view data; both map
 * null to null. The child is made a child of this view model either through the property setter or
 * through AddChild. It is listed by GetChildren and its id is the one used for the deviance
 * command context.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementDialogDependsOnViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public partial class RequirementDialogDependsOnViewModel
        : ValidatingViewModel
    {
        private ReqDialogRequirementViewModel _targetRequirement;
        ///<summary>
        ///Gets or sets a value of ReqDialogRequirementViewModel for the property TargetRequirement.
        ///</summary>
        public ReqDialogRequirementViewModel TargetRequirement
        {
            get { return _targetRequirement; }
            set
            {
                // Compared by reference, so assigning the same instance again skips reparenting,
                // validation and the change event.
                if (!ReferenceEquals(_targetRequirement, value))
                {
                    _targetRequirement = value;
                    if (_targetRequirement != null)
                    {
                        _targetRequirement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("TargetRequirement");
                }
            }
        }
        public RequirementDialogDependsOnViewModel()
            : base()
        {
        }

        protected override void Validate()
        {
            ValidateTargetRequirement();
        }

        private void ValidateTargetRequirement()
        {
            // The message is always null; no rule is checked for this property.
            string errorMessage = null;
            SetValidationError(nameof(TargetRequirement), errorMessage);
        }
        protected override List<ViewModel> GetChildren()
        {
            var childRows = base.GetChildren();
            // The field is added as is, so the list holds a null entry when no target requirement
            // is set.
            childRows.Add(_targetRequirement);
            return childRows;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TargetRequirement")
            {
                // Assigns the field directly, so unlike the setter this path runs no validation
                // and raises no change event; the parent link is set below for every property
                // name.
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
            var data = (RequirementDialogDependsOnViewData)viewData;
            // Goes through the setter, with this view model passed to the factory; a null
            // requirement in the view data clears the child.
            TargetRequirement = data.TargetRequirement == null ? null : ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, data.TargetRequirement);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementDialogDependsOnViewData)viewData;
            data.TargetRequirement = this.TargetRequirement == null ? null : TargetRequirement.GetViewData<ReqDialogRequirementViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when this view model has no EntityId.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Returns a one-item list with the target requirement's id, or an empty list when
            // there is none.
            if (TargetRequirement != null)
            {
                return new List<EntityId>() { TargetRequirement.EntityId };
            }

            return new List<EntityId>() { };
        }
    }
}
