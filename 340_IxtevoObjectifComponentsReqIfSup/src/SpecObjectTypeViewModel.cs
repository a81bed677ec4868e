/*
 * Edits one spec object type: identifier, description and long name, plus an ordered, observable
 * list of attribute definitions. Every scalar change reruns Validate before raising
 * PropertyChanged, and Validate refreshes the error entry of all four properties. CopyFromViewData
 * and CopyToViewData move the three strings and the attribute list between this model and a
 * SpecObjectTypeViewData. GetChildren and AddChild expose and rebuild the list for the framework.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System;
	
	[ViewModel(typeof(SpecObjectTypeViewData))]
	public class SpecObjectTypeViewModel : ValidatingViewModel, IIdentifiableViewModel
	{
		private        string                                          _identifier;
		private        string                                          _description;
		private        string                                          _longName;
		private readonly ViewModelCollection<AttributeDefinitionViewModel> _attributeDefinitions = new ViewModelCollection<AttributeDefinitionViewModel>();
	
		public SpecObjectTypeViewModel()
		{
			AttributeDefinitions = new ReadOnlyObservableCollection<AttributeDefinitionViewModel>(_attributeDefinitions);
		}
	
		/// <summary>
		/// Assigning an equal value does nothing. Otherwise the field is stored first, Validate
		/// runs on the new value, and only then are listeners told, so a handler that reads the
		/// validation state sees the result for the new value.
		/// </summary>
		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				if (_identifier != value)
				{
					_identifier = value;
					Validate();
					FirePropertyChanged("Identifier");
				}
			}
		}
	
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description != value)
				{
					_description = value;
					Validate();
					FirePropertyChanged("Description");
				}
			}
		}
	
		public string LongName
		{
			get
			{
				return _longName;
			}
			set
			{
				if (_longName != value)
				{
					_longName = value;
					Validate();
					FirePropertyChanged("LongName");
				}
			}
		}
	
		public ReadOnlyObservableCollection<AttributeDefinitionViewModel> AttributeDefinitions
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Works like CreateItemInAttributeDefinitions, but runs initAction on the new definition
		/// before it is added, so observers of AttributeDefinitions first see the item already
		/// configured. A null initAction skips that step.
		/// </summary>
		public AttributeDefinitionViewModel CreateItemInAttributeDefinitionsWithInit(Action<AttributeDefinitionViewModel> initAction, bool localInitialization)
		{
			AttributeDefinitionViewModel viewModel;
			if( localInitialization )
			{
				viewModel = new AttributeDefinitionViewModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<AttributeDefinitionViewModel>( this );
			}
			if( initAction != null)
			initAction(viewModel);
			_attributeDefinitions.Add( this, viewModel );
			return viewModel;
		}
	
		public AttributeDefinitionViewModel CreateItemInAttributeDefinitions(bool localInitialization)
		{
			AttributeDefinitionViewModel viewModel;
			if( localInitialization )
			{
				viewModel = new AttributeDefinitionViewModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<AttributeDefinitionViewModel>( this );
			}
			_attributeDefinitions.Add( this, viewModel );
			return viewModel;
		}
	
		/// <summary>
		/// Removing an item that is not in the list leaves the list unchanged and raises no change.
		/// </summary>
		public void RemoveItemFromAttributeDefinitions(AttributeDefinitionViewModel item)
		{
			_attributeDefinitions.Remove(item);
		}
	
		/// <summary>
		/// Runs all four property checks on every change; each check writes its property's entry
		/// through SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateDescription();
			ValidateLongName();
			ValidateAttributeDefinitions();
		}
	
		/// <summary>
		/// Passes a null error for Identifier, so this check reports no error for any value.
		/// </summary>
		private void ValidateIdentifier()
		{
			string error = null;
			SetValidationError("Identifier", error);
		}
	
		private void ValidateDescription()
		{
			string error = null;
			SetValidationError("Description", error);
		}
	
		private void ValidateLongName()
		{
			string error = null;
			SetValidationError("LongName", error);
		}
	
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> retValue = base.GetChildren();
			retValue.AddRange(_attributeDefinitions.Cast<ViewModel>());
			return retValue;
		}
	
		/// <summary>
		/// Only the name AttributeDefinitions is handled here; other names go to the base class,
		/// and the parent is set for every child either way.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "AttributeDefinitions":
					_attributeDefinitions.Add((AttributeDefinitionViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
	
		/// <summary>
		/// Scalars pass through the validating setters, so each differing value triggers a full
		/// Validate before the attribute list is copied in.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SpecObjectTypeViewData)viewData;
			Identifier = data.Identifier;
			Description = data.Description;
			LongName = data.LongName;
			_attributeDefinitions.CopyFromViewDataCollection(this, data.AttributeDefinitions);
		}
	
		/// <summary>
		/// Writes the three strings back and replaces the view data's attribute list with one built
		/// from the current collection, in its current order.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SpecObjectTypeViewData)viewData;
			data.Identifier = Identifier;
			data.Description = Description;
			data.LongName = LongName;
			data.AttributeDefinitions = _attributeDefinitions.GetViewDataCollection<AttributeDefinitionViewData>();
		}
	
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
		}
	
		private void ValidateAttributeDefinitions()
		{
			string error = null;
			SetValidationError("AttributeDefinitions", error);
		}
	
		/// <summary>
		/// Remove returns false for an item not in the list, so an unknown definition is never
		/// inserted. Example: moving C in [A, B, C] gives [C, A, B], and observers see a removal
		/// followed by an insert at index 0.
		/// </summary>
		internal void MoveAttributeDefinitionToStart(AttributeDefinitionViewModel attributeDefinition)
		{
			if (_attributeDefinitions.Remove(attributeDefinition))
				_attributeDefinitions.Insert(0, attributeDefinition);
		}
	}
}
