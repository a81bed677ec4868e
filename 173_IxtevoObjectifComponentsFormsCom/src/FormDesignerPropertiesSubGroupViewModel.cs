#region Header
//-------------------------------------------------------------------------------------------
//
// FormDesignerPropertiesSubGroupViewModel.cs
//
//-------------------------------------------------------------------------------------------
#endregion

using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// Begin of generated code section
	// Name: FormDesignerPropertiesSubGroupViewModel.cs
	/// <summary>
	/// Code behind for the FormDesignerPropertiesSubGroupViewModel view model.</summary>
	[ViewModel(typeof(FormDesignerPropertiesSubGroupViewData))]
	public partial class FormDesignerPropertiesSubGroupViewModel : ValidatingViewModel
	{
		/// <summary>Names of the properties this view model raises changes for.</summary>
		public static class PropNames
		{
			public const string Name = "Name";
			public const string IsExpanded = "IsExpanded";
			public const string TechnicalName = "TechnicalName";
			public const string SubElementsSortCriteria = "SubElementsSortCriteria";
		}

		private string _name;
		private readonly ViewModelCollection<FormDesignerPropertiesItemViewModel> _items = new ViewModelCollection<FormDesignerPropertiesItemViewModel>();
		private bool _isExpanded;
		private string _technicalName;
		private ObservableCompositeList _subElements;
		
		private TreeViewSortCriteria _subElementsSortCriteria
			= TreeViewSortCriteria.Name;
	
		#region Constructor
		/// <summary>
		/// Constructor of view model FormDesignerPropertiesSubGroupViewModel.</summary>
		public FormDesignerPropertiesSubGroupViewModel() 
		{
			// Items is a read-only view over _items, so it reflects every later add and remove; it
			// must exist before InitSubElements, which puts Items into the composite list.
			Items = new ReadOnlyObservableCollection<FormDesignerPropertiesItemViewModel>(_items);
			InitSubElements();	
			// Custom code section: constructor
			_items.Observe(this, (s, e) =>
			{
				// IsEmpty depends on each item's AvailableInContext, so a flag change on any item
				// must re-raise IsEmpty even when the collection itself is unchanged.
				FirePropertyChanged("IsEmpty");
			}, FormDesignerPropertiesItemViewModel.PropNames.AvailableInContext);

			// Adding or removing items can change IsEmpty, including the switch from no items to
			// some.
			_items.CollectionChanged += (sender, e) =>
			{
				FirePropertyChanged("IsEmpty");
			};
			// End of custom code section
		}	
		#endregion
		
		#region Properties
		/// <summary>
		/// Name of the property corresponding to the property Name.</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// Only a real change validates and raises the notification, so setting the same
				// name again is silent.
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged(PropNames.Name);
				}
			}
		}

		/// <summary>
		/// Collection of items.</summary>
		public ReadOnlyObservableCollection<FormDesignerPropertiesItemViewModel> Items { get; private set; }
		#region Item factories
			public FormDesignerPropertiesItemViewModel CreateItemInItems(bool localInitialization)
			{
				FormDesignerPropertiesItemViewModel res;
				if (localInitialization)
				{
					res = new FormDesignerPropertiesItemViewModel();
					// Local initialization creates the item directly under this group's entity;
					// otherwise the view model service creates and initializes it with this group
					// as parent.
					res.InitNew(EntityId, this);
				}
				else
				{
					res = ViewModelService.InitViewModel<FormDesignerPropertiesItemViewModel>(this);
				}
				
				
				_items.Add(this, res);
				return res;
			}

			public void RemoveItemFromItems(FormDesignerPropertiesItemViewModel item)
			{
				_items.Remove(item);
			}

		#endregion
		
		#endregion

		#region General method(s)
		/// <summary>
		/// Validates the properties of this view model.</summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateItems();
			ValidateSubElementsSortCriteria();
			ValidateTechnicalName();
			ValidateIsExpanded();
		}
		
		/// <summary>
		/// Validates the property Name.</summary>
		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		/// <summary>
		/// Validates the property Items.</summary>
		private void ValidateItems()
		{
			string error = null;
			SetValidationError("Items", error);
		}

		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			
			// Items are reported as children in addition to whatever the base class returns.
			children.AddRange(_items.Cast<ViewModel>());

			return children;
		}
		
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
			case "Items":
				// Children restored under the "Items" key go into _items, which also raises
				// IsEmpty through the collection handler.
				_items.Add((FormDesignerPropertiesItemViewModel) childViewModel);
				break;
			default:
				base.AddChild(childViewModel, propertyName);
				break;
			}

			// Every child gets this view model as parent, whichever collection received it.
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			FormDesignerPropertiesSubGroupViewData localViewData = 
				(FormDesignerPropertiesSubGroupViewData) viewData;
				
			// Setting Name through the property validates and notifies; TechnicalName is not
			// copied here, so this step does not derive Name from it.
			Name = localViewData.Name;
			_items.CopyFromViewDataCollection(
					this, 
					localViewData.Items);
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			FormDesignerPropertiesSubGroupViewData localViewData = 
				(FormDesignerPropertiesSubGroupViewData) viewData;
				
			localViewData.Name = Name;
			localViewData.Items = _items.GetViewDataCollection<FormDesignerPropertiesItemViewData>();
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
		#region Specific property methods
		/// <summary>
		/// Handles the set method to change the property IsExpanded.</summary>
		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged(PropNames.IsExpanded);
				}
			}
		}
		/// <summary>
		/// Handles the set method to change the property TechnicalName.</summary>
		public string TechnicalName
		{
			get { return _technicalName; }
			set
			{
				if (_technicalName != value)
				{
					// The technical name is stored before Name is derived from it, so a failing
					// lookup still leaves the new technical name in place.
					_technicalName = value;
					// Custom code section: wrap set method of property TechnicalName
					string[] parts = _technicalName.Split('#');
					// A three-part name "type#x#attribute" becomes "type attribute"; the middle
					// part is ignored. For example "Order#7#Order_Total" with no translations
					// gives "Order Total".
					if (parts.Count() == 3)
					{
						string typeName = LocalizationService.Localize(parts[0]);
						string attributeName = LocalizationService.Localize(parts[2]);					
						// A null or "@"-prefixed lookup result counts as untranslated, and the raw
						// part is used instead.
						if(typeName == null || typeName.StartsWith("@")) 
							typeName = parts[0];						
						if(attributeName == null || attributeName.StartsWith("@")) 
							attributeName = parts[2].Split('_').Last();
						Name = string.Format("{0} {1}",typeName,attributeName);
					}
					else
					{
						// Any other form is localized whole; if untranslated, the text after the
						// last underscore is used, so "Form_Caption" becomes "Caption".
						string name = LocalizationService.Localize(_technicalName);
						if (name == null || name.StartsWith("@"))
							Name = _technicalName.Split('_').Last();
						else
							Name = name;
					}
					// End of custom code section

					Validate();					
					FirePropertyChanged(PropNames.TechnicalName);
				}
			}
		}
		/// <summary>
		/// Validates the property SubElementsSortCriteria.</summary>
		private void ValidateSubElementsSortCriteria()
		{
			string error = null;
			SetValidationError("SubElementsSortCriteria", error);
		}

		/// <summary>
		/// Validates the property TechnicalName.</summary>
		private void ValidateTechnicalName()
		{
			string error = null;
			SetValidationError("TechnicalName", error);
		}

		/// <summary>
		/// Validates the property IsExpanded.</summary>
		private void ValidateIsExpanded()
		{
			string error = null;
			SetValidationError("IsExpanded", error);
		}

		/// <summary>
		/// Initializes the collection SubElements.
		/// Return a collection of sub element for left tree collection</summary>
		private void InitSubElements()
		{
			var subElements = new ObservableCompositeList();
			// The composite list holds the read-only Items view, so later changes to _items appear
			// in SubElements.
			subElements.AddList(Items);
			_subElements = subElements;
		}
		
		/// <summary>
		/// Exposes collection SubElements.
		/// Return a collection of all sub elements for left tree collection</summary>
		public ObservableCompositeList SubElements 
		{
			get { return _subElements; }
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set 
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged(PropNames.SubElementsSortCriteria);
				}
			}
		}

		/// <summary>
		/// True if there are no items or none of them is available in the current context.</summary>
		public bool IsEmpty
		{
			get
			{
				// An empty list counts as empty, and so does a list whose items are all
				// unavailable in the current context.
				if (Items.Count != 0)
				{
					return Items.All(item => !item.AvailableInContext);
				}
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Refreshes the names of this group and its items after the culture changed.</summary>
		public void UpdateNamesForCultureChange()
		{
			// Name is derived again from TechnicalName in the new culture, and each item
			// localizes its own name and description.
			string technicalName = _technicalName;
			if (technicalName != null)
			{
				_technicalName = null;
				TechnicalName = technicalName;
			}
			FirePropertyChanged(PropNames.Name);
			foreach (FormDesignerPropertiesItemViewModel item in Items)
			{
				item.LocalizeNameAndDescription();
			}
		}

		internal void AddItem(FormDesignerPropertiesItemViewModel item)
		{
			// Unlike CreateItemInItems, this adds the given item without passing this group as
			// owner.
			_items.Add(item);
		}
	}
	// End of generated code section
}
