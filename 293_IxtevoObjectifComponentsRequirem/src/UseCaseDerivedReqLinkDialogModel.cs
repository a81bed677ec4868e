/*
 * Holds one UseCaseDerivedReqRshpDialogModel as the semantic element of a use case derived
 * requirement link, copies it to and from UseCaseDerivedReqLinkDialogData, and reports read-only
 * state from that element. Every route that attaches the element, whether the setter or AddChild,
 * also sets this link as its parent.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Interface/Implementation for Use case derived requirement link dialog.
    /// </summary>
    [ViewModelAttribute(typeof(UseCaseDerivedReqLinkDialogData))]
    public class UseCaseDerivedReqLinkDialogModel : ValidatingViewModel
    {
		private UseCaseDerivedReqRshpDialogModel _semanticElement;

        public UseCaseDerivedReqLinkDialogModel() : base()
        {
        }

		public UseCaseDerivedReqRshpDialogModel SemanticElement
		{
			get
			{
                return _semanticElement;
			}
			set
			{
				// A reference comparison guards against repeat assignments. Null clears the
				// element without parenting, yet it still validates and raises the change event.
				if (_semanticElement != value)
				{
                    _semanticElement = value;
					if (_semanticElement != null)
					{
						_semanticElement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SemanticElement");
				}
			}
		}

        /// <summary>
        /// Derived, not stored: false with no semantic element, otherwise the element's IsReadOnly;
        /// no change event is raised for it.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return SemanticElement != null && SemanticElement.IsReadOnly;
            }
        }

        protected override void Validate()
        {
            ValidateSemanticElement();
        }

        private void ValidateSemanticElement()
        {
            string validationError = null;

            SetValidationError("SemanticElement", validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// Restores children by property name, writing the field directly so that no Validate call
        /// or change event runs; unknown names are handed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SemanticElement":
                    _semanticElement = (UseCaseDerivedReqRshpDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <param name="viewData">Data object to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UseCaseDerivedReqLinkDialogData)viewData;
            // Null element data clears the property; otherwise the factory is asked for the
            // element view model, with this link as owner.
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<UseCaseDerivedReqRshpDialogModel>(this, data.SemanticElement) : null;
        }

        /// <param name="viewData">Data object to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UseCaseDerivedReqLinkDialogData)viewData;
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<UseCaseDerivedReqRshpDialogData>() : null;
        }

        /// <summary>
        /// Observes only this link's own entity, and yields nothing while it has no EntityId.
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
