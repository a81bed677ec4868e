/*
 * A validating view model for ItemFlowRelationshipDialogData that holds a Description, a Name, an
 * optional Element child view model and a read-only flag. CopyFromViewData fills the properties
 * from the data object through their setters, so each change re-runs validation and raises change
 * notification. CopyToViewData writes the values back and turns the Element child into its
 * ElementViewData. The Element child gets this model as its parent on every path that attaches it:
 * the setter, AddChild, and the factory call during the copy from data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModelAttribute(typeof(ItemFlowRelationshipDialogData))]
	public class ItemFlowRelationshipDialogModel : ValidatingViewModel
	{
		private string _description;
		private string _name;
		private ElementViewModel _element;
		private bool _isReadOnly;
		/// <summary>
		/// A setter that receives its current value returns early, so it neither re-validates nor
		/// raises PropertyChanged.
		/// </summary>
		public string Description { get { return _description; } set { if (_description != value) { var oldValue = _description; _description = value; Validate(); FirePropertyChanged("Description"); } } }
		public string Name { get { return _name; } set { if (_name != value) { var oldValue = _name; _name = value; Validate(); FirePropertyChanged("Name"); } } }
		/// <summary>
		/// Only a non-null element is re-parented; assigning null just clears the reference before
		/// validating and notifying.
		/// </summary>
		public ElementViewModel Element { get { return _element; } set { if (_element != value) { _element = value; if (_element != null) _element.SetParentViewModel(this); Validate(); FirePropertyChanged("Element"); } } }

		public ItemFlowRelationshipDialogModel()
		{
		}

		/// <summary>
		/// All four per-property validators run on any validated change, even though the IsReadOnly
		/// setter never calls Validate itself.
		/// </summary>
		protected override void Validate()
		{
			ValidateDescription();
			ValidateName();
			ValidateElement();
			ValidateIsReadOnly();
		}

		private void ValidateDescription()
		{
			string validationError = null;
			SetValidationError("Description", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateElement()
		{
			string validationError = null;
			SetValidationError("Element", validationError);
		}

		/// <summary>
		/// Appends the element to the base child list so traversals over children reach it.
		/// </summary>
		protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
			children.Add(_element);
            return children;
        }

		/// <summary>
		/// A child registered as "Element" is stored straight in the field, bypassing the setter's
		/// validation and notification; any other name goes to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
				_element = (ElementViewModel)childViewModel;
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
        {
			var itemFlowRelationshipDialogData = (ItemFlowRelationshipDialogData)viewData;
			Description = itemFlowRelationshipDialogData.Description;
			Name = itemFlowRelationshipDialogData.Name;
			// A null Element in the data clears the child instead of calling the factory.
			Element = (itemFlowRelationshipDialogData.Element == null) ? null : ViewModelFactory.GetOrCreate<ElementViewModel>(this, itemFlowRelationshipDialogData.Element);
		}

		protected override void CopyToViewData(ViewData viewData)
        {
			var itemFlowRelationshipDialogData = (ItemFlowRelationshipDialogData)viewData;
			itemFlowRelationshipDialogData.Description = this.Description;
			itemFlowRelationshipDialogData.Name = this.Name;
			// IsReadOnly is not written to the data; it exists only on the view model.
			itemFlowRelationshipDialogData.Element = (this.Element == null) ? null : this.Element.GetViewData<ElementViewData>();
		}

		/// <summary>
		/// Observes only this model's own entity, yielding nothing while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
		}
		public bool IsReadOnly { get { return _isReadOnly; } set { if (_isReadOnly != value) { _isReadOnly = value; FirePropertyChanged("IsReadOnly"); } } }

		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError("IsReadOnly", validationError);
		}

    }
}
