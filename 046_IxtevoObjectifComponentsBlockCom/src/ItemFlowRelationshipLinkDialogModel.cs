/*
 * Wraps a single ItemFlowRelationshipDialogModel as its SemanticElement child and adds a read-only
 * flag, mirroring ItemFlowRelationshipLinkDialogData. Copying from data creates or reuses the
 * nested dialog model through the factory, and that model then fills its own fields. Copying back
 * asks the child for its ItemFlowRelationshipDialogData. AddChild and GetChildren expose the child
 * to the framework under the name "SemanticElement".
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModelAttribute(typeof(ItemFlowRelationshipLinkDialogData))]
	public class ItemFlowRelationshipLinkDialogModel : ValidatingViewModel
	{
		private ItemFlowRelationshipDialogModel _semanticElement;
		private bool _isReadOnly;
		/// <summary>
		/// Only a non-null value gets this model as parent; null simply detaches the reference.
		/// </summary>
		public ItemFlowRelationshipDialogModel SemanticElement { get { return _semanticElement; } set { if (_semanticElement != value) { _semanticElement = value; if (_semanticElement != null) _semanticElement.SetParentViewModel(this); Validate(); FirePropertyChanged("SemanticElement"); } } }

		public ItemFlowRelationshipLinkDialogModel()
		{
		}

		protected override void Validate()
		{
			ValidateSemanticElement();
			ValidateIsReadOnly();
		}

		private void ValidateSemanticElement()
		{
			string validationError = null;
			SetValidationError("SemanticElement", validationError);
		}

		protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
			children.Add(_semanticElement);
            return children;
        }

		/// <summary>
		/// Stores a "SemanticElement" child directly in the field without validation or
		/// notification; other names are passed to the base.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "SemanticElement")
				_semanticElement = (ItemFlowRelationshipDialogModel)childViewModel;
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
        {
			var itemFlowRelationshipLinkDialogData = (ItemFlowRelationshipLinkDialogData)viewData;
			// When the data holds no semantic element, the child is cleared rather than created.
			SemanticElement = (itemFlowRelationshipLinkDialogData.SemanticElement == null) ? null : ViewModelFactory.GetOrCreate<ItemFlowRelationshipDialogModel>(this, itemFlowRelationshipLinkDialogData.SemanticElement);
		}

		protected override void CopyToViewData(ViewData viewData)
        {
			var itemFlowRelationshipLinkDialogData = (ItemFlowRelationshipLinkDialogData)viewData;
			// The nested model produces its own data object, so its Name, Description and Element
			// travel with it.
			itemFlowRelationshipLinkDialogData.SemanticElement = (this.SemanticElement == null) ? null : this.SemanticElement.GetViewData<ItemFlowRelationshipDialogData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
		}
		/// <summary>
		/// Toggling only notifies, runs no validation, and is not copied to or from the data.
		/// </summary>
		public bool IsReadOnly { get { return _isReadOnly; } set { if (_isReadOnly != value) { _isReadOnly = value; FirePropertyChanged("IsReadOnly"); } } }

		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError("IsReadOnly", validationError);
		}
    }
}
