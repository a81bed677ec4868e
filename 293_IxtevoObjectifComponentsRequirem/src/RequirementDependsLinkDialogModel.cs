using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Interface/Implementation for Requirement depends link dialog.
    /// </summary>
    [ViewModelAttribute(typeof(RequirementDependsLinkDialogData))]
    public class RequirementDependsLinkDialogModel : ValidatingViewModel
    {
		/// <summary>
		/// The inner dialog model this link dialog wraps; null when the stored data carries none.
		/// </summary>
		private RequirementDependsDialogModel _semanticElement;

        /// <summary>
        /// Creates an instance of RequirementDependsLinkDialogModel.
        /// </summary>
        public RequirementDependsLinkDialogModel() : base()
        {
        }

		/// <summary>
		/// Setting a new instance makes this model its parent and revalidates before change is
		/// raised, so listeners see the updated validation state.
		/// </summary>
		public RequirementDependsDialogModel SemanticElement
		{
			get
			{
                return _semanticElement;
			}
			set
			{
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
        /// Read-only only when an inner model exists and reports itself read-only; with no inner
        /// model the dialog is editable.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return SemanticElement != null && SemanticElement.IsReadOnly;
            }
        }

        /// <summary>
        /// Validates all properties in the dialog model.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
        }

        private void ValidateSemanticElement()
        {
            string validationError = null;

            // Passing null marks the property as having no error.
            SetValidationError("SemanticElement", validationError);
        }

        /// <summary>
        /// The wrapped model is appended even when it is null, so callers walking the children must
        /// allow a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// Writes the field directly, so neither validation nor change notification runs; the
        /// parent link is set for every child, including those the base class takes.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SemanticElement":
                    _semanticElement = (RequirementDependsDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the contents of a view data object to this dialog model.
        /// </summary>
        /// <param name="viewData">Data object to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementDependsLinkDialogData)viewData;
            // Null data maps to a null model; otherwise the factory reuses or creates the model
            // for that data with this as owner.
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<RequirementDependsDialogModel>(this, data.SemanticElement) : null;
        }

        /// <summary>
        /// Copies the contents of this dialog model to a view data object.
        /// </summary>
        /// <param name="viewData">Data object to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementDependsLinkDialogData)viewData;
            // Null model writes null back, mirroring the copy in the other direction.
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<RequirementDependsDialogData>() : null;
        }

        /// <summary>
        /// Returns the collection of entity ids of the entities that this dialog model observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this dialog's own entity is observed, and nothing when it has no id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
