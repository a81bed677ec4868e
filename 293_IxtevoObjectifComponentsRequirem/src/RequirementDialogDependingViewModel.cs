/*
 * Holds one requirement for a dialog as its SourceRequirement child view model and keeps it in
 * step with RequirementDialogDependingViewData. CopyFromViewData turns the view data's requirement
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
    [ViewModel(typeof(RequirementDialogDependingViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public partial class RequirementDialogDependingViewModel
        : ValidatingViewModel
    {
        private ReqDialogRequirementViewModel _sourceRequirement;
        ///<summary>
        ///Gets or sets a value of ReqDialogRequirementViewModel for the property SourceRequirement.
        ///</summary>
        public ReqDialogRequirementViewModel SourceRequirement
        {
            get { return _sourceRequirement; }
            set
            {
                // Compared by reference, so assigning the same instance again skips reparenting,
                // validation and the change event.
                if (!ReferenceEquals(_sourceRequirement, value))
                {
                    _sourceRequirement = value;
                    if (_sourceRequirement != null)
                    {
                        _sourceRequirement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SourceRequirement");
                }
            }
        }
        public RequirementDialogDependingViewModel()
            : base()
        {
        }

        protected override void Validate()
        {
            ValidateSourceRequirement();
        }

        private void ValidateSourceRequirement()
        {
            // The message is always null; no rule is checked for this property.
            string errorMessage = null;
            SetValidationError(nameof(SourceRequirement), errorMessage);
        }
        protected override List<ViewModel> GetChildren()
        {
            var childRows = base.GetChildren();
            // The field is added as is, so the list holds a null entry when no source requirement
            // is set.
            childRows.Add(_sourceRequirement);
            return childRows;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SourceRequirement")
            {
                // Assigns the field directly, so unlike the setter this path runs no validation
                // and raises no change event; the parent link is set below for every property
                // name.
                _sourceRequirement = (ReqDialogRequirementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementDialogDependingViewData)viewData;
            // Goes through the setter, with this view model passed to the factory; a null
            // requirement in the view data clears the child.
            SourceRequirement = data.SourceRequirement == null ? null : ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, data.SourceRequirement);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementDialogDependingViewData)viewData;
            data.SourceRequirement = this.SourceRequirement == null ? null : SourceRequirement.GetViewData<ReqDialogRequirementViewData>();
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
            // Returns a one-item list with the source requirement's id, or an empty list when
            // there is none.
            if (SourceRequirement != null)
            {
                return new List<EntityId>() { SourceRequirement.EntityId };
            }

            return new List<EntityId>() { };
        }
    }
}
