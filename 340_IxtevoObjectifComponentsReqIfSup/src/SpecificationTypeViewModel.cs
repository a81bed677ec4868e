/*
 * Edits one specification type: identifier, description, long name and an ordered, observable list
 * of attribute definitions. Each scalar setter stores the value, reruns Validate over all four
 * properties and then raises PropertyChanged. The attribute list changes through the CreateItemIn
 * methods, RemoveItemFromAttributeDefinitions, MoveAttributeDefinitionToStart and AddChild.
 * CopyFromViewData and CopyToViewData exchange the same state with a SpecificationTypeViewData.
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
	
	[ViewModel(typeof(SpecificationTypeViewData))]
	public class SpecificationTypeViewModel : ValidatingViewModel, IIdentifiableViewModel
	{
		private        string                                          _identifier;
		private        string                                          _description;
		private        string                                          _longName;
		/// <summary>
		/// The ordered list of attribute definitions; outside code sees it only through the
		/// read-only AttributeDefinitions wrapper created in the constructor.
		/// </summary>
		private readonly ViewModelCollection<AttributeDefinitionViewModel> _attributeDefinitions = new ViewModelCollection<AttributeDefinitionViewModel>();
	
		public SpecificationTypeViewModel()
		{
			AttributeDefinitions = new ReadOnlyObservableCollection<AttributeDefinitionViewModel>(_attributeDefinitions);
		}
	
		/// <summary>
		/// An unchanged value returns at once. A new one is stored, validated and only then
		/// announced, so listeners read validation results that match it.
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
		/// With localInitialization true, the definition is built here and InitNew gets this type's
		/// EntityId and this as parent; otherwise ViewModelService builds it. The new item is
		/// appended at the end and returned.
		/// </summary>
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
	
		public void RemoveItemFromAttributeDefinitions(AttributeDefinitionViewModel item)
		{
			_attributeDefinitions.Remove(item);
		}
	
		/// <summary>
		/// Every property change reruns all four checks, and each one updates its own entry through
		/// SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateDescription();
			ValidateLongName();
			ValidateAttributeDefinitions();
		}
	
		/// <summary>
		/// The error handed to SetValidationError is null, so Identifier never carries an error
		/// from this check.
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
		/// Children whose name is AttributeDefinitions join the list; other names go to the base
		/// class. SetParentViewModel runs afterwards for every child.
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
		/// Throws at the cast for any view data other than SpecificationTypeViewData. Each
		/// differing string triggers Validate through its setter.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SpecificationTypeViewData)viewData;
			Identifier = data.Identifier;
			Description = data.Description;
			LongName = data.LongName;
			_attributeDefinitions.CopyFromViewDataCollection(this, data.AttributeDefinitions);
		}
	
		/// <summary>
		/// The view data receives a fresh attribute list built from the collection in its present
		/// order.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SpecificationTypeViewData)viewData;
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
		/// Does nothing for a definition that is not in the list. Example: moving B in [A, B, C]
		/// yields [B, A, C].
		/// </summary>
		internal void MoveAttributeDefinitionToStart(AttributeDefinitionViewModel attributeDefinition)
		{
			if (_attributeDefinitions.Remove(attributeDefinition))
				_attributeDefinitions.Insert(0, attributeDefinition);
		}
	
		/// <summary>
		/// initAction, when not null, runs before the item is appended, so collection observers see
		/// it already set up.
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
	}
}
