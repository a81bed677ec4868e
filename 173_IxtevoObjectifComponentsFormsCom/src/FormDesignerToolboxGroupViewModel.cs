/*
 * Models one named, expandable toolbox group whose entries live in a private view-model collection
 * exposed read-only as Items. Items is also wrapped in an ObservableCompositeList as SubElements
 * for tree display, sorted by Position unless told otherwise. Entries arrive through
 * CreateItemInItems, AddItemInItems, AddChild or view data, and leave only through
 * RemoveItemFromItems. LocalizedName is computed on each read, so UpdateNameForCultureChange
 * raises its notification to make bindings re-read it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModel(typeof(FormDesignerToolboxGroupViewData))]
	public class FormDesignerToolboxGroupViewModel : ViewModel
	{
		public ReadOnlyObservableCollection<FormDesignerToolboxItemViewModel> Items
		{
			get;
			private set;
		}

		/// <summary>
		/// With localInitialization the item is built here with this group's entity id and this
		/// group as owner; otherwise ViewModelService creates it. Either way it is added with this
		/// group passed along.
		/// </summary>
		public FormDesignerToolboxItemViewModel CreateItemInItems(bool localInitialization)
		{
			FormDesignerToolboxItemViewModel item;

			if (localInitialization)
			{
				item = new FormDesignerToolboxItemViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<FormDesignerToolboxItemViewModel>(this);
			}

			_items.Add(this, item);

			return item;
		}

		/// <summary>
		/// No copy is made, so one item instance can belong to several groups at once, as the
		/// toolbox pane does with its pointer entries.
		/// </summary>
		public void AddItemInItems(FormDesignerToolboxItemViewModel item)
		{
			_items.Add(this, item);
		}

		public void RemoveItemFromItems(FormDesignerToolboxItemViewModel item)
		{
			_items.Remove(item);
		}

		/// <summary>
		/// Every change must go through the methods of this class, since Items is only a read-only
		/// wrapper over this collection.
		/// </summary>
		private readonly ViewModelCollection<FormDesignerToolboxItemViewModel> _items = new ViewModelCollection<FormDesignerToolboxItemViewModel>();

		public FormDesignerToolboxGroupViewModel()
		{
			// Items must exist before InitSubElements runs, because the composite list is built
			// from it.
			Items = new ReadOnlyObservableCollection<FormDesignerToolboxItemViewModel>(_items);

			InitSubElements();
		}

		private void InitSubElements()
		{
			var subElements = new ObservableCompositeList();
			subElements.AddList(Items);
			_subElements = subElements;
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}

			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_items.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Children named "Items" are appended without the owner argument that CreateItemInItems
		/// passes. Other names go to the base class. Every child gets this group as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Items")
			{
				_items.Add((FormDesignerToolboxItemViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(RiaViewData.ViewData viewData)
		{
			var data = (FormDesignerToolboxGroupViewData)viewData;

			Name = data.Name;
			// Name is copied first, then the item collection is synchronised from the view data's
			// items.
			_items.CopyFromViewDataCollection<FormDesignerToolboxItemViewData>(this, data.Items);
		}

		protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;

		/// <summary>
		/// Groups start sorted by Position, so entries with the lowest Position come first.
		/// </summary>
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

		private bool _isExpanded;

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}

			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		private string _name;

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Has no backing field; it is recomputed from Name through LocalizationService on every
		/// read.
		/// </summary>
		public string LocalizedName
		{
			get
			{
				return LocalizationService.Localize(Name);
			}
		}

		public void UpdateNameForCultureChange()
		{
			// trigger the change
			FirePropertyChanged("LocalizedName");
		}
	}
}
