/*
 * View model for the organization process browser, filled from OrganizationProcessViewData.
 * CopyFromViewData takes the preload entity id and the package list from the view data. AddChild
 * puts children named "Packages" into a private collection that Packages exposes read-only, and
 * GetChildren reports them after the base children. SubElements is built once in the constructor
 * as a composite list over Packages. GetObservedEntityIds yields the own entity id and the preload
 * id, each only when set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels
{
	[ViewModel(typeof(OrganizationProcessViewData))]
	public class OrganizationProcessViewModel: ViewModel
	{
		public EntityId EntityIdToPreload
		{
			get
			{
				return _entityIdToPreload;
			}
			internal set
			{
				// The old value is kept so that a change notice is raised only on a real change.
				// Null to an id raises it, and so does an id to one that EqualsIgnoreVersion does
				// not match. Null to null raises nothing, and neither do two ids that differ only
				// in version.
				EntityId oldValue = this._entityIdToPreload;
				this._entityIdToPreload = value;
				if (oldValue == null && this._entityIdToPreload != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._entityIdToPreload)))
					FirePropertyChanged("EntityIdToPreload");
			}
		}
		private Ixtevo.RiaFramework.RiaViewData.EntityId _entityIdToPreload;

		public ReadOnlyObservableCollection<ViewModel> Packages
		{
			get;
			private set;
		}

		/// <summary>
		/// Writable backing list for Packages; only AddChild and CopyFromViewData change it.
		/// </summary>
		private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();

		/// <see cref="CoreViewServices.Enumerations.TreeViewSortCriteria"/>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;


		public OrganizationProcessViewModel()
		{
			// Packages must exist before InitSubElements runs, because InitSubElements adds
			// Packages to the composite list; swapping these two lines would add a null list.
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

			InitSubElements();
		}


		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}
		private ObservableCompositeList _subElements;


		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				// The guard skips the notice when the same criteria is set again.
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}


		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// Packages are appended after whatever the base class already tracks, so both kinds of
			// children are reported.
			children.AddRange(_packages.Cast<ViewModel>());

			return children;
		}


		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Packages")
			{
				_packages.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent link is set for every child, whichever collection received it.
			childViewModel.SetParentViewModel(this);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if view data of another type arrives.
			var organizationProcessViewData = (OrganizationProcessViewData)viewData;
			// Assigning through the property lets its setter decide whether to raise a change
			// notice.
			EntityIdToPreload = organizationProcessViewData.EntityIdToPreload;

			_packages.CopyFromViewDataCollection(this, organizationProcessViewData.Packages);
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Both ids are optional, so zero, one or two ids may be yielded.
			if (EntityId != null)
				yield return EntityId;

			if (EntityIdToPreload != null)
				yield return EntityIdToPreload;
		}


		private void InitSubElements()
		{
			ObservableCompositeList newSubElements = new ObservableCompositeList();

			// Reihenfolge der Packages / Identifikatoren in der Anzeige ist aus der Businesslogik nicht ersichtlich
			newSubElements.AddList(Packages);
			_subElements = newSubElements;
		}
	}
}
