/*
 * Root model of a project selection dialog. It holds a tree whose top level is organizations, each
 * of which can hold further organizations and projects, and it tracks which nodes are selected.
 * Organizations are loaded from SelectProjectsDialogData, kept in a private collection behind a
 * read-only wrapper, and fed into SubElements, a composite list that here contains only that one
 * list. SelectedElements reads and writes the IsSelected flags of the nodes that
 * GetSelectedChildren(true) returns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(SelectProjectsDialogData))]
	public class SelectProjectsDialogModel : ViewModel
	{
		public IEnumerable<ViewModel> SelectedElements
		{
			get
			{
				return GetSelectedChildren(true);
			}
			set
			{
				// Clearing the old selection first makes the result exactly the new set. For
				// example, with A selected and the value {B, null}, A ends unselected, B selected
				// and the null is skipped. A null value throws in the foreach. The notification
				// fires even if the selection was already the same.
				foreach (ViewModel oldSelected in GetSelectedChildren(true))
				{
					oldSelected.IsSelected = false;
				}
				foreach (ViewModel newSelected in value)
				{
					if(newSelected != null)
					{
						newSelected.IsSelected = true;
					}
				}
				FirePropertyChanged("SelectedElements");
			}
		}
		private ObservableCompositeList _subElements;
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PositionAndStereotype;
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
					// The setter only stores and announces the value; nothing in this class sorts
					// by it.
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			// The composite list receives the read-only wrapper, not the private collection.
			_subElements.AddList(Organizations);
		}
		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}
		private readonly ViewModelCollection<SelectProjectsOrganizationViewModel> _organizations = new ViewModelCollection<SelectProjectsOrganizationViewModel>();
		public ReadOnlyObservableCollection<SelectProjectsOrganizationViewModel> Organizations { get; private set; }
		public SelectProjectsOrganizationViewModel CreateItemInOrganizations(bool localInitialization)
		{
			SelectProjectsOrganizationViewModel newItem;
			if (localInitialization)
			{
				newItem = new SelectProjectsOrganizationViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<SelectProjectsOrganizationViewModel>(this);
			}
			_organizations.Add(this, newItem);
			return newItem;
		}
		public void RemoveItemFromOrganizations(SelectProjectsOrganizationViewModel item)
		{
			_organizations.Remove(item);
		}
		public SelectProjectsDialogModel()
		{
			Organizations = new ReadOnlyObservableCollection<SelectProjectsOrganizationViewModel>(_organizations);
			
			// This must follow the assignment of Organizations. If it ran earlier, AddList would
			// receive null.
			InitSubElements();
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectProjectsDialogData selectProjectsDialogData = (SelectProjectsDialogData)viewData;
			// Only the organizations are taken from the view data, because this model has no other
			// copied values.
			_organizations.CopyFromViewDataCollection(this, selectProjectsDialogData.Organizations);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_organizations.Cast<ViewModel>());
			return children;
		}
		
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The name must match the property exactly, and a child of another type throws on the
			// cast. The parent link is set whichever branch runs.
			if (propertyName == "Organizations")
			{
				_organizations.Add((SelectProjectsOrganizationViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing without an id, and otherwise the dialog's own id.
			if (EntityId != null) yield return EntityId;
		}
	}
}
