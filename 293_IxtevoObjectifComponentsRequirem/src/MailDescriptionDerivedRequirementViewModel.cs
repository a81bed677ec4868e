/*
 * Wraps a single child MailDescriptionRequirementViewModel exposed as Requirement. The child is
 * obtained from view data through ViewModelFactory.GetOrCreate, registered with this model as
 * parent, and written back as its own view data. Command context ids for deviance come from the
 * child rather than from this model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Pairs the model with MailDescriptionDerivedRequirementViewData and limits it to generic
    /// extended commands.
    /// </summary>
    [ViewModelAttribute(typeof(MailDescriptionDerivedRequirementViewData))]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
    public class MailDescriptionDerivedRequirementViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Single child slot, filled either by the Requirement setter or by AddChild.
        /// </summary>
        private MailDescriptionRequirementViewModel _requirement;

        private void ValidateRequirement()
        {
            string validationResult = null;
            SetValidationError(nameof(Requirement), validationResult);
        }

        /// <summary>
        /// Appends whatever the slot holds after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.Add(_requirement);

            return childViewModels;
        }

        /// <summary>
        /// A child registered under the name Requirement fills the slot directly, bypassing the
        /// setter, so no validation or change event runs; every child still gets this as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Requirement))
            {
                _requirement = (MailDescriptionRequirementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void Validate()
        {
            ValidateRequirement();
        }

        public MailDescriptionRequirementViewModel Requirement
        {
            get
            {
                return _requirement;
            }

            set
            {
                // Reference comparison: a different instance with the same content counts as a
                // change. Null is accepted and skips the parent call.
                if (!ReferenceEquals(_requirement, value))
                {
                    _requirement = value;
                    if (!ReferenceEquals(_requirement, null))
                    {
                        _requirement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Requirement));
                }
            }
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = ((MailDescriptionDerivedRequirementViewData)viewData);
            // Null view data gives a null child; otherwise the factory returns an existing or new
            // model for it, and the setter attaches it as a child.
            Requirement = ReferenceEquals(viewDataLocal.Requirement, null) ? null : ViewModelFactory.GetOrCreate<MailDescriptionRequirementViewModel>(this, viewDataLocal.Requirement);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = ((MailDescriptionDerivedRequirementViewData)viewData);
            // A null child writes null; otherwise the child's own view data is produced and
            // stored.
            viewDataLocal.Requirement = ReferenceEquals(Requirement, null) ? null : Requirement.GetViewData<MailDescriptionRequirementViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Yields the child's EntityId, or nothing when there is no child.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (!ReferenceEquals(Requirement, null))
            {
                yield return Requirement.EntityId;
            }
        }
    }
}
