/*
 * Holds one element together with the dynamic document templates available for it, as a list of
 * AvailableDynamicDocumentTemplateViewModel children bound to
 * ElementWithDynamicDocumentTemplatesViewData. The list is private and exposed read-only, so items
 * are added through CreateItemInAvailableDynamicDocumentTemplates and removed through
 * RemoveItemFromAvailableDynamicDocumentTemplates. The copy methods hand the whole list to the
 * collection helper in each direction, and GetChildren and AddChild expose and reattach the
 * children for the framework's tree handling.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(ElementWithDynamicDocumentTemplatesViewData))]
	public class ElementWithDynamicDocumentTemplatesViewModel : ValidatingViewModel
	{
		#region AvailableDynamicDocumentTemplates
		
		/// <summary>
		/// Read-only wrapper over _availableDynamicDocumentTemplates, so changes made through the
		/// create and remove methods show up here at once.
		/// </summary>
		public ReadOnlyObservableCollection<AvailableDynamicDocumentTemplateViewModel> AvailableDynamicDocumentTemplates { get; private set; }
		
		private readonly ViewModelCollection<AvailableDynamicDocumentTemplateViewModel> _availableDynamicDocumentTemplates = new ViewModelCollection<AvailableDynamicDocumentTemplateViewModel>();
		public AvailableDynamicDocumentTemplateViewModel CreateItemInAvailableDynamicDocumentTemplates(bool localInitialization)
		{
			AvailableDynamicDocumentTemplateViewModel result;
			// True constructs the template model locally and initializes it with this element's
			// EntityId and this model as parent; false delegates creation to ViewModelService.
			if (localInitialization)
			{
				result = new AvailableDynamicDocumentTemplateViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<AvailableDynamicDocumentTemplateViewModel>(this);
			}
			// Added in both branches, so every template returned here is already part of the list.
			_availableDynamicDocumentTemplates.Add(this, result);
			return result;
		}
		
		public void RemoveItemFromAvailableDynamicDocumentTemplates(AvailableDynamicDocumentTemplateViewModel item)
		{
			_availableDynamicDocumentTemplates.Remove(item);
		}
		#endregion
		
		public ElementWithDynamicDocumentTemplatesViewModel()
		{
			// The wrapper must be built after the field initializer, which the constructor body
			// guarantees.
			this.AvailableDynamicDocumentTemplates = new ReadOnlyObservableCollection<AvailableDynamicDocumentTemplateViewModel>(_availableDynamicDocumentTemplates);
		}

		protected override void Validate()
		{
			// The single check passes a null error, so the template list is never flagged by this
			// class.
			ValidateAvailableDynamicDocumentTemplates();
		}

		private void ValidateAvailableDynamicDocumentTemplates()
		{
			string error = null;

			SetValidationError("AvailableDynamicDocumentTemplates", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			// Base children come first, then each template, so framework walks cover the nested
			// templates.
			result.AddRange(_availableDynamicDocumentTemplates.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "AvailableDynamicDocumentTemplates":
					_availableDynamicDocumentTemplates.Add((AvailableDynamicDocumentTemplateViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, whichever branch took it, gets this element as parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ElementWithDynamicDocumentTemplatesViewData specificViewData = (ElementWithDynamicDocumentTemplatesViewData)viewData;
			// The template list is replaced from the view data collection, with this model passed
			// as owner.
			_availableDynamicDocumentTemplates.CopyFromViewDataCollection(this, specificViewData.AvailableDynamicDocumentTemplates);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ElementWithDynamicDocumentTemplatesViewData specificViewData = (ElementWithDynamicDocumentTemplatesViewData)viewData;
			// Each template is turned back into its view data, so nested values flow out through
			// the templates' own CopyToViewData.
			specificViewData.AvailableDynamicDocumentTemplates = _availableDynamicDocumentTemplates.GetViewDataCollection<AvailableDynamicDocumentTemplateViewData>();
		}

		/// <summary>
		/// Yields only this model's own EntityId when set; the templates' ids are observed by the
		/// templates themselves.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
	}
}
