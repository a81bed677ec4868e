/*
 * View model for the project process browser, filled from ProcessViewData. It has the same
 * structure as the organization variant: a read-only Packages view over a private collection,
 * filled by AddChild and CopyFromViewData. It also has a preload entity id with a
 * version-insensitive change notice, and a SubElements composite list built once over Packages. It
 * differs only in its view data type and in asking for a view refresh on manual child refresh.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels
{
	[ViewModel(typeof(ProcessViewData))]
	public class ProcessViewModel: ViewModel
	{
		public ProcessViewModel()
		{
			// Packages has to be set before InitSubElements, which adds it to the composite list.
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

			InitSubElements();
		}


		private void InitSubElements()
		{
			ObservableCompositeList newSubElements = new ObservableCompositeList();

			// Reihenfolge der Packages / Identifikatoren in der Anzeige ist aus der Businesslogik nicht ersichtlich
			newSubElements.AddList(Packages);
			_subElements = newSubElements;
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
			List<ViewModel> children = base.GetChildren();
			// Base children come first, followed by every package view model.
			children.AddRange(_packages.Cast<ViewModel>());

			return children;
		}


		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children added under the "Packages" property go into the private list; all others
			// are handled by the base class.
			if (propertyName == "Packages")
			{
				_packages.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Every child gets this view model as its parent, in either branch.
			childViewModel.SetParentViewModel(this);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if a different view data type is passed in.
			var processViewData = (ProcessViewData)viewData;
			// Assigning through the internal setter raises EntityIdToPreload only when the id
			// changes beyond its version.
			EntityIdToPreload = processViewData.EntityIdToPreload;

			_packages.CopyFromViewDataCollection(this, processViewData.Packages);
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The own id and the preload id are each yielded only when not null.
			if (EntityId != null)
				yield return EntityId;

			if (EntityIdToPreload != null)
				yield return EntityIdToPreload;
		}


		/// <summary>
		/// da die ID "geteilt" pro Preload Ansicht aktuell von Server kommt und nicht so wie sonst vom Modell übertragen wird, kann diese im Moment noch nicht konsistent gehalten werden
		/// </summary>
		public EntityId EntityIdToPreload
		{
			get
			{
				return _entityIdToPreload;
			}
			internal set
			{
				EntityId oldValue = this._entityIdToPreload;
				this._entityIdToPreload = value;
				// A notice is raised on null to an id, or on an id to one that EqualsIgnoreVersion
				// rejects. Ids that differ only in version, and null to null, raise no notice.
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
		/// Only AddChild and CopyFromViewData write to this list; outside code sees it through
		/// Packages.
		/// </summary>
		private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();

		/// <see cref="CoreViewServices.Enumerations.TreeViewSortCriteria"/>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

		private ObservableCompositeList _subElements;

		/// <summary>
		/// Always true here, unlike the organization variant, which does not override it.
		/// </summary>
		public override bool RefreshViewOnManualChildRefresh { get { return true; } }
	}
}
