/*
 * Presents an activity context's child view models to a tree view and records one extra entity id
 * to watch. CopyFromViewData copies EntityIdToPreload and loads the children into the private
 * _activities collection. AddChild routes children named "Activities" into that same collection,
 * and GetChildren lists them after the base children. Activities and SubElements both read that
 * collection, so the constructor must create Activities before InitSubElements builds the
 * composite list on it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(ActivityContextViewData))]
	public class ActivityContextViewModel : ViewModel
	{
		private ObservableCompositeList _subElements;

		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();

			_subElements.AddList(Activities);
		}

		public string Name
		{
			get
			{
				// The key is the runtime type's full name, so a subclass gets its own text; a
				// result beginning with "@" gives an empty name.
				string name = LocalizationService.Localize(GetType().FullName);

                if (name.StartsWith("@"))
                {
					return string.Empty;
                }

				return name;
			}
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
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
		private ViewModelCollection<ViewModel> _activities = new ViewModelCollection<ViewModel>();

		public ActivityContextViewModel()
		{
			// The read-only wrapper reflects later additions to _activities, so Activities is
			// assigned only once, here.
			Activities = new ReadOnlyObservableCollection<ViewModel>(_activities);
			InitSubElements();
		}

		public ReadOnlyObservableCollection<ViewModel> Activities { get; private set; }

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_activities.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Activities")
			{
				_activities.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Runs for every child, whichever collection it went into.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ActivityContextViewData data = (ActivityContextViewData)viewData;
			EntityIdToPreload = data.EntityIdToPreload;
			_activities.CopyFromViewDataCollection(this, data.Activities);
		}

		/// <summary>
		/// Yields EntityId first, then EntityIdToPreload, skipping nulls; when both are null the
		/// sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (EntityIdToPreload != null)
			{
				yield return EntityIdToPreload;
			}
		}

		public ViewModel DisplayedChildViewModel { get; set; }

		private EntityId _entityIdToPreload;
		public EntityId EntityIdToPreload
		{
			get
			{
				return _entityIdToPreload;
			}
			internal set
			{
				EntityId oldValue = _entityIdToPreload;
				_entityIdToPreload = value;
				// Notifies when the id goes from null to a value, or when EqualsIgnoreVersion
				// reports the old id unequal to the new one. Null to null, or an id it reports
				// equal, stores the new value without a notice.
				if (oldValue == null && _entityIdToPreload != null || oldValue != null && oldValue.EqualsIgnoreVersion(_entityIdToPreload) == false)
				{
					FirePropertyChanged("EntityIdToPreload");
				}
			}
		}
	}
}
