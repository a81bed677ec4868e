using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    ///     Automatically generated view model for <see cref="RequirementDialogContainedInViewData" />.
    /// </summary>
    [ViewModel(typeof(RequirementDialogContainedInViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Dynamic,
        SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementDialogContainedInViewModel : ValidatingViewModel
    {
        /// <summary>
        ///     Automatically generated. Do not edit!
        /// </summary>
        public RequirementDialogContainedInViewModel()
        {
        }

        #region Automatically generated methods. Do not modify!

        private ReqDialogRequirementViewModel _sourceRequirement;

        /// <summary>
        ///     Gets or sets the SourceRequirement property of this RequirementDialogContainedInViewModel associated
        ///     with the RequirementDialogContainedInViewData.SourceRequirement property of the view data.
        ///     A special reference where the trace relation originate from (only fed in case of sub-requirement involvement)
        /// </summary>
        public ReqDialogRequirementViewModel SourceRequirement
        {
            get { return _sourceRequirement; }
            set
            {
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

        /// <summary>
        ///     Automatically generated. Do not edit!
        /// </summary>
        protected override void Validate()
        {
            ValidateSourceRequirement();
        }

        private void ValidateSourceRequirement()
        {
            string content = null;

            SetValidationError("SourceRequirement", content);
        }

        protected override List<ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();
            childViewModels.Add(_sourceRequirement);
            return childViewModels;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SourceRequirement")
            {
                _sourceRequirement = (ReqDialogRequirementViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementDialogContainedInViewData) viewData;

            SourceRequirement = viewDataTyped.SourceRequirement != null
                ? ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, viewDataTyped.SourceRequirement)
                : null
                ;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementDialogContainedInViewData) viewData;

            viewDataTyped.SourceRequirement = SourceRequirement != null
                ? SourceRequirement.GetViewData<ReqDialogRequirementViewData>()
                : null
                ;
        }

        #endregion Automatically generated methods. Do not modify!

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (SourceRequirement != null)
            {
                return new List<EntityId> { SourceRequirement.EntityId };
            }

            return new List<EntityId>();
        }
    }
}
