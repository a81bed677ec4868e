/*
 * Backs one row of an attribute mapping. The row pairs a ReqIfObject with a Property and holds a
 * child list of EnumValueMappingRowModel rows. The rows live in a private collection that other
 * code sees through the read-only EnumValueMappingRows wrapper and through SubElements, a
 * composite list built over that wrapper. Rows are added through CreateItemInEnumValueMappingRows
 * or AddChild and are copied to and from AttributeDefinitionMappingRowData. When
 * IsSelectedThreeState has a value, a selection change on the row is pushed down into every child
 * row.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(AttributeDefinitionMappingRowData))]
	public class AttributeDefinitionMappingRowModel : ValidatingViewModel
	{
		AttributeDefinitionViewModel _attributeDefinition;
		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}
		public AttributeDefinitionViewModel ReqIfObject
		{
			get
			{
				return _attributeDefinition;
			}
			set
			{
				if (_attributeDefinition != value)
				{
					_attributeDefinition = value;
					FirePropertyChanged(nameof(ReqIfObject));
				}
			}
		}
		ViewModel _property;
		public ViewModel Property
		{
			get
			{
				return _property;
			}
			// Unlike the ReqIfObject setter, this setter re-runs Validate before raising
			// PropertyChanged, so listeners already see the result of validation.
			set
			{
				if (_property != value)
				{
					_property = value;
					Validate();
					FirePropertyChanged(nameof(Property));
				}
			}
		}
		ObservableCompositeList _subElements;
		/// <summary>
		/// Only this class adds or removes rows. The public EnumValueMappingRows is a live
		/// read-only view over this same list, so its changes show through.
		/// </summary>
		readonly ViewModelCollection<EnumValueMappingRowModel> _enumValueMappingRows = new ViewModelCollection<EnumValueMappingRowModel>();
		public AttributeDefinitionMappingRowModel()
		{
			// Must be assigned before InitSubElements, which adds this wrapper to the composite
			// list and would otherwise receive null.
			EnumValueMappingRows = new ReadOnlyObservableCollection<EnumValueMappingRowModel>(_enumValueMappingRows);
			InitSubElements();
			PropertyChanged += AttributeMappingRowModel_PropertyChanged;
		}

		bool _isEditingChildThreeState;
		/// <summary>
		/// Runs for every property change on this row, but only IsSelected and IsSelectedThreeState
		/// matter. A null IsSelectedThreeState is skipped so the bool cast cannot throw. For
		/// example, setting the row to true sets each child's IsSelectedThreeState to true.
		/// </summary>
		void AttributeMappingRowModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if ((e.PropertyName == nameof(IsSelectedThreeState) || e.PropertyName == nameof(IsSelected)) &&
			    IsSelectedThreeState != null)
			{
				// The finally block resets the flag even if a child setter throws.
				try
				{
					_isEditingChildThreeState = true;

					foreach (var enumValueMappingRow in EnumValueMappingRows)
					{
						enumValueMappingRow.IsSelectedThreeState = (bool) IsSelectedThreeState;
					}
				}
				finally
				{
					_isEditingChildThreeState = false;
				}
			}
		}
		
		void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(EnumValueMappingRows);
		}

		protected override void Validate()
		{
			ValidateReqIfObject();
			ValidateProperty();
			ValidateEnumValueMappingRows();
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (AttributeDefinitionMappingRowData) viewData;

			// Only the child rows are read from the view data; ReqIfObject and Property keep their
			// current values.
			_enumValueMappingRows.CopyFromViewDataCollection(this, vd.EnumValueMappingRows);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			((AttributeDefinitionMappingRowData) viewData).EnumValueMappingRows = _enumValueMappingRows.GetViewDataCollection<EnumValueMappingRowData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		void ValidateReqIfObject()
		{
			const string message = null;
			SetValidationError(nameof(ReqIfObject), message);
		}

		void ValidateProperty()
		{
			const string message = null;
			SetValidationError(nameof(Property), message);
		}

		public ReadOnlyObservableCollection<EnumValueMappingRowModel> EnumValueMappingRows { get; private set; }

		public EnumValueMappingRowModel CreateItemInEnumValueMappingRows(bool localInitialization)
		{
			EnumValueMappingRowModel item;

			// A local item is initialised with this row's EntityId and this row as parent;
			// otherwise ViewModelService builds it. Either way the item is appended last.
			if (localInitialization)
			{
				item = new EnumValueMappingRowModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<EnumValueMappingRowModel>(this, 0);
			}

			_enumValueMappingRows.Add(this, item);

			return item;
		}

		public void RemoveItemFromEnumValueMappingRows(EnumValueMappingRowModel item)
		{
			_enumValueMappingRows.Remove(item);
		}

		void ValidateEnumValueMappingRows()
		{
			const string message = null;
			SetValidationError(nameof(EnumValueMappingRows), message);
		}

		/// <summary>
		/// The child rows follow whatever the base class returns.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var nodes = base.GetChildren();

			nodes.AddRange(_enumValueMappingRows.Cast<ViewModel>());

			return nodes;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(EnumValueMappingRows))
			{
				_enumValueMappingRows.Add((EnumValueMappingRowModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Runs after both branches, so every child added here, routed or not, gets this row as
			// parent.
			childViewModel.SetParentViewModel(this);
		}
	}
}
