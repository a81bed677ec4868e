using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Interface/Implementation for Block diagram Satisfies Requirement link dialog.
    /// </summary>
    [ViewModelAttribute(typeof(BlockDiagramSatisfiesReqLinkDialogData))]
    public class BlockDiagramSatisfiesReqLinkDialogModel : ValidatingViewModel
    {
		/// <summary>
		/// The inner relationship model; null when the stored data carries none.
		/// </summary>
		private SatisfiesReqRshipDialogModel _semanticElement;

        /// <summary>
        /// Creates an instance of BlockDiagramSatisfiesReqLinkDialogModel.
        /// </summary>
        public BlockDiagramSatisfiesReqLinkDialogModel() : base()
        {
        }

		/// <summary>
		/// A new instance gets this model as parent and is revalidated before change is raised.
		/// </summary>
		public SatisfiesReqRshipDialogModel SemanticElement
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
        /// Read-only only when an inner model exists and reports itself read-only; with none the
        /// dialog is editable.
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

            SetValidationError("SemanticElement", validationError);
        }

        /// <summary>
        /// The inner model is appended even when null, so callers walking the children must allow a
        /// null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// Direct field assignment: no validation or notification; every child gets this model as
        /// parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SemanticElement":
                    _semanticElement = (SatisfiesReqRshipDialogModel)childViewModel;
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
            var data = (BlockDiagramSatisfiesReqLinkDialogData)viewData;
            // Null data maps to a null model; otherwise the factory reuses or creates one owned by
            // this model.
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<SatisfiesReqRshipDialogModel>(this, data.SemanticElement) : null;
        }

        /// <summary>
        /// Copies the contents of this dialog model to a view data object.
        /// </summary>
        /// <param name="viewData">Data object to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (BlockDiagramSatisfiesReqLinkDialogData)viewData;
            // Null model writes null back, mirroring the load.
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<SatisfiesReqRshipDialogData>() : null;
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
