/*
 * Relationship view model that wraps a single RequirementSliceViewModel as its child. The
 * requirement is linked either through the Requirement setter, which also makes this view model
 * its parent, or through AddChild from the framework. CopyFromViewData obtains the child from
 * ViewModelFactory for the nested view data, and CopyToViewData writes the child's view data back.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(UseCaseSliceStoryRshpViewData))]
    public class UseCaseSliceStoryRshpViewModel : ValidatingViewModel
    {
        #region Fields
        /// <summary>
        /// Single child association; GetChildren reports it and CopyFromViewData fills it.
        /// </summary>
        private RequirementSliceViewModel _requirement;
        #endregion

        #region Properties
        public RequirementSliceViewModel Requirement
        {
            get { return _requirement; }
            set
            {
                // Reference comparison decides the change. A new non-null requirement becomes a
                // child of this view model before validation and notification run.
                if (_requirement != value)
                {
                    _requirement = value;
                    if (_requirement != null)
                    {
                        _requirement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Requirement));
                }
            }
        }

        #endregion

        #region Constructors & Initialization
        public UseCaseSliceStoryRshpViewModel()
        {
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateRequirement();
        }

        private void ValidateRequirement()
        {

            string messageText = null;

            SetValidationError(nameof(Requirement), messageText);
        }
        #endregion





        /// <summary>
        /// Returns all child viewModels stored in associations.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_requirement);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Requirement))
            {
                // Assigns the field directly and bypasses the property setter, so no Validate or
                // change notification runs here; the parent link is still set below.
                _requirement = (RequirementSliceViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            UseCaseSliceStoryRshpViewData ownViewData = (UseCaseSliceStoryRshpViewData)viewData;
            // GetOrCreate receives this view model and the nested view data. A null nested value
            // sets Requirement to null through the setter.
            Requirement = ownViewData.Requirement != null ? ViewModelFactory.GetOrCreate<RequirementSliceViewModel>(this, ownViewData.Requirement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            UseCaseSliceStoryRshpViewData ownViewData = (UseCaseSliceStoryRshpViewData)viewData;
            ownViewData.Requirement = Requirement != null ? Requirement.GetViewData<RequirementSliceViewData>() : null;
        }

        /// <summary>
        /// Reports only this view model's own id, when set; the nested requirement's id is not
        /// listed here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
