/*
 * Holds a relation group type: Identifier, Description and LongName, plus an ordered list of
 * AttributeDefinitionViewModel children. The text setters re-run Validate before raising
 * PropertyChanged. The attribute list is private and is exposed read-only through
 * AttributeDefinitions. It changes through the two create methods,
 * RemoveItemFromAttributeDefinitions, AddChild and MoveAttributeDefinitionToStart, and GetChildren
 * reports it after the base children. CopyFromViewData and CopyToViewData move all four members to
 * and from RelationGroupTypeViewData.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(RelationGroupTypeViewData))]
	public class RelationGroupTypeViewModel : ValidatingViewModel, IIdentifiableViewModel
	{
		string _identifier;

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
					FirePropertyChanged(nameof(Identifier));
				}
			}
		}

		string _description;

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
					FirePropertyChanged(nameof(Description));
				}
			}
		}

		string _longName;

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
					FirePropertyChanged(nameof(LongName));
				}
			}
		}
		public ReadOnlyObservableCollection<AttributeDefinitionViewModel> AttributeDefinitions { get; private set; }
		
		/// <summary>
		/// With localInitialization true, the item is built here with this model's EntityId and
		/// this model as parent; otherwise ViewModelService creates it. The item is appended to the
		/// end of the list.
		/// </summary>
		public AttributeDefinitionViewModel CreateItemInAttributeDefinitions(bool localInitialization)
		{
			AttributeDefinitionViewModel item;

			if (localInitialization)
			{
				item = new AttributeDefinitionViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AttributeDefinitionViewModel>(this, 0);
			}

			_attributeDefinitions.Add(this, item);

			return item;
		}

		public void RemoveItemFromAttributeDefinitions(AttributeDefinitionViewModel item)
		{
			_attributeDefinitions.Remove(item);
		}
		readonly ViewModelCollection<AttributeDefinitionViewModel> _attributeDefinitions = new ViewModelCollection<AttributeDefinitionViewModel>();
		public RelationGroupTypeViewModel()
		{
			// Live read-only view, so adds, removes and moves on _attributeDefinitions show
			// through it.
			AttributeDefinitions = new ReadOnlyObservableCollection<AttributeDefinitionViewModel>(_attributeDefinitions);
		}

		/// <summary>
		/// Runs the four checks in a fixed order; every text setter calls this, so one change
		/// re-checks all members.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateDescription();
			ValidateLongName();
			ValidateAttributeDefinitions();
		}

		void ValidateIdentifier()
		{
			const string message = null;
			SetValidationError(nameof(Identifier), message);
		}

		void ValidateDescription()
		{
			const string message = null;
			SetValidationError(nameof(Description), message);
		}

		void ValidateLongName()
		{
			const string message = null;
			SetValidationError(nameof(LongName), message);
		}

		void ValidateAttributeDefinitions()
		{
			const string message = null;
			SetValidationError(nameof(AttributeDefinitions), message);
		}
		protected override List<ViewModel> GetChildren()
		{
			var nodes = base.GetChildren();

			nodes.AddRange(_attributeDefinitions.Cast<ViewModel>());

			return nodes;
		}

		/// <summary>
		/// Only the AttributeDefinitions property name is handled here; any other name goes to the
		/// base class. Either way, the child's parent is set afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(AttributeDefinitions))
			{
				_attributeDefinitions.Add((AttributeDefinitionViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The setters are used, so each changed text field validates and notifies before the
		/// attribute list is copied from vd.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (RelationGroupTypeViewData)viewData;

			Identifier = vd.Identifier;
			Description = vd.Description;
			LongName = vd.LongName;
			_attributeDefinitions.CopyFromViewDataCollection(this, vd.AttributeDefinitions);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (RelationGroupTypeViewData)viewData;

			vd.Identifier = Identifier;
			vd.Description = Description;
			vd.LongName = LongName;
			vd.AttributeDefinitions = _attributeDefinitions.GetViewDataCollection<AttributeDefinitionViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Nothing happens if the item is not in the list, since Remove then returns false. For
		/// example, with [A, B, C], moving C gives [C, A, B], while moving A leaves [A, B, C].
		/// </summary>
		internal void MoveAttributeDefinitionToStart(AttributeDefinitionViewModel attributeDefinition)
		{
			if (_attributeDefinitions.Remove(attributeDefinition))
			{
				_attributeDefinitions.Insert(0, attributeDefinition);
			}
		}
		
		/// <summary>
		/// Works like CreateItemInAttributeDefinitions, but initAction runs on the item before it
		/// is added, so anything observing the list sees the item already configured. A null
		/// initAction is skipped.
		/// </summary>
		public AttributeDefinitionViewModel CreateItemInAttributeDefinitionsWithInit(System.Action<AttributeDefinitionViewModel> initAction, bool localInitialization)
		{
			AttributeDefinitionViewModel item;

			if (localInitialization)
			{
				item = new AttributeDefinitionViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AttributeDefinitionViewModel>(this, 0);
			}

			initAction?.Invoke(item);

			_attributeDefinitions.Add(this, item);

			return item;
		}
	}
}
