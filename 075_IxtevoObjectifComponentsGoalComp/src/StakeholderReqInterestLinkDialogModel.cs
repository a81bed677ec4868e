/*
 * Wraps a single StakeholderReqInterestRshpDialogModel as the semantic element of a link dialog,
 * keeping it as a child view model that is filled from, and written back to,
 * StakeholderReqInterestLinkDialogData. CopyFromViewData builds the child through ViewModelFactory
 * and routes it through the SemanticElement setter, which parents it, revalidates and raises
 * PropertyChanged. CopyToViewData turns the child back into StakeholderReqInterestRshpDialogData.
 * Validation holds no rule of its own and only clears the SemanticElement error.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderReqInterestLinkDialogData))]
    public class StakeholderReqInterestLinkDialogModel : ValidatingViewModel
    {
        private StakeholderReqInterestRshpDialogModel _semanticElement;
        public StakeholderReqInterestRshpDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                // Reference comparison: assigning the same instance again does nothing, so no
                // revalidation or change notification occurs.
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    if (_semanticElement != null)
                    {
                        // The child is parented before Validate and the notification run; a null
                        // value skips parenting but is still stored and announced.
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }
        #region Override Methods

        protected override void Validate()
        {
            ValidateSemanticElement();
        }
        private void ValidateSemanticElement()
        {
            string errorMessage = null;        
            // Passing null clears any error stored under the SemanticElement key.
            SetValidationError(nameof(SemanticElement), errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The field is added even when it is null, so the list then holds a null entry.
            children.Add(_semanticElement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                // Writes the backing field directly, so unlike the setter this path neither
                // validates nor raises PropertyChanged.
                _semanticElement = (StakeholderReqInterestRshpDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after both branches, so a child handed to the base class is also parented to
            // this model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderReqInterestLinkDialogData StakeholderReqInterestLinkDialogData = (StakeholderReqInterestLinkDialogData)viewData;
            // A null SemanticElement in the data clears the property; otherwise the child is
            // obtained from ViewModelFactory with this model as its parent argument.
            SemanticElement = StakeholderReqInterestLinkDialogData.SemanticElement != null ? ViewModelFactory.GetOrCreate<StakeholderReqInterestRshpDialogModel>(this, StakeholderReqInterestLinkDialogData.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            StakeholderReqInterestLinkDialogData StakeholderReqInterestLinkDialogData = (StakeholderReqInterestLinkDialogData)viewData;
            StakeholderReqInterestLinkDialogData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<StakeholderReqInterestRshpDialogData>() : null;
        }

        /// <summary>
        /// Gets observed EntityIds from this <see cref="StakeholderReqInterestLinkDialogModel"/> but not from childs.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator: it yields nothing when EntityId is null, otherwise exactly that one
            // id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
