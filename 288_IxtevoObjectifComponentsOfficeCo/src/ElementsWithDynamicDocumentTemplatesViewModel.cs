/*
 * Holds a collection of elements, each an ElementWithDynamicDocumentTemplatesViewModel, bound to
 * ElementsWithDynamicDocumentTemplatesViewData, forming the top of a three-level tree whose leaves
 * are the available templates. Elements are kept in a private ViewModelCollection behind a
 * read-only wrapper and are added or removed only through the create and remove methods here. The
 * copy methods hand the list to the collection helper in both directions. GetChildren and AddChild
 * let the framework walk the tree and restore parent links.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(ElementsWithDynamicDocumentTemplatesViewData))]
	public class ElementsWithDynamicDocumentTemplatesViewModel : ValidatingViewModel
	{
		#region ElementsWithDocumentTemplates
		/// <summary>
		/// Read-only wrapper over _elementsWithDocumentTemplates; it tracks every change to that
		/// list.
		/// </summary>
		public ReadOnlyObservableCollection<ElementWithDynamicDocumentTemplatesViewModel> ElementsWithDocumentTemplates { get; private set; }
		
		private readonly ViewModelCollection<ElementWithDynamicDocumentTemplatesViewModel> _elementsWithDocumentTemplates = new ViewModelCollection<ElementWithDynamicDocumentTemplatesViewModel>();
		public ElementWithDynamicDocumentTemplatesViewModel CreateItemInElementsWithDocumentTemplates(bool localInitialization)
		{
			ElementWithDynamicDocumentTemplatesViewModel result;
			// True builds the element locally with this model's EntityId and this model as parent;
			// false lets ViewModelService create and initialize it.
			if (localInitialization)
			{
				result = new ElementWithDynamicDocumentTemplatesViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<ElementWithDynamicDocumentTemplatesViewModel>(this);
			}
			// The element is attached in both branches before being returned.
			_elementsWithDocumentTemplates.Add(this, result);
			return result;
		}
		
		public void RemoveItemFromElementsWithDocumentTemplates(ElementWithDynamicDocumentTemplatesViewModel item)
		{
			_elementsWithDocumentTemplates.Remove(item);
		}
		#endregion
		
		public ElementsWithDynamicDocumentTemplatesViewModel()
		{
			// Built in the constructor, after the field initializer has created the collection
			// being wrapped.
			this.ElementsWithDocumentTemplates = new ReadOnlyObservableCollection<ElementWithDynamicDocumentTemplatesViewModel>(_elementsWithDocumentTemplates);
		}

		protected override void Validate()
		{
			// The single check passes a null error, so the element list is never flagged here.
			ValidateElementsWithDocumentTemplates();
		}

		private void ValidateElementsWithDocumentTemplates()
		{
			string error = null;

			SetValidationError("ElementsWithDocumentTemplates", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			// Appends the elements after the base children so tree walks descend into each element
			// and from there into its templates.
			result.AddRange(_elementsWithDocumentTemplates.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "ElementsWithDocumentTemplates":
					// Only this property name lands in the element list; other names go to the
					// base handler.
					_elementsWithDocumentTemplates.Add((ElementWithDynamicDocumentTemplatesViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Set after the switch, so each child, whichever branch took it, points back to this
			// model.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ElementsWithDynamicDocumentTemplatesViewData specificViewData = (ElementsWithDynamicDocumentTemplatesViewData)viewData;
			// Rebuilds the element list from view data with this model as owner; each element then
			// fills its own template list the same way.
			_elementsWithDocumentTemplates.CopyFromViewDataCollection(this, specificViewData.ElementsWithDocumentTemplates);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ElementsWithDynamicDocumentTemplatesViewData specificViewData = (ElementsWithDynamicDocumentTemplatesViewData)viewData;
			// Converts each element back to its view data, carrying the nested template lists
			// along.
			specificViewData.ElementsWithDocumentTemplates = _elementsWithDocumentTemplates.GetViewDataCollection<ElementWithDynamicDocumentTemplatesViewData>();
		}

		/// <summary>
		/// Yields only this model's own EntityId when set; nested elements report their own ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
	}
}
