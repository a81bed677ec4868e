/*
 * View model for a requirements scheduling grid that holds activity rows, grid columns, view
 * settings, a name, a stereotype hierarchy string and a free-form dictionary of extra values.
 * CopyFromViewData fills this state from a RequirementsSchedulingViewData, and CopyToViewData
 * writes the activities, view settings and extra values back. Both paths end in a sort of each
 * activity's SubElements by the current columns. A column sort change triggers the same sort
 * through the observer set up in the constructor. The indexer merges the extra values with
 * StereoTypeHierarchy so that views can bind to either by key.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsSchedulingViewData))]
	public class RequirementsSchedulingViewModel : ValidatingViewModel, ISortableTreeGridView
	{
		#region Attribute 

		private Dictionary<string, object> _additionalValues;
		private string _name;
		private string _stereoTypeHierarchy;
		private ActivityBacklogSettingsViewModel _viewSettings;
		#endregion

		#region Properties 

		/// <summary>
		/// true, wenn die Children (z.B. Collections, Property) von diesem ViewModel beim manuellen Refresh wieder aufgerufen werden sollen. Standardmäßig false.
		/// </summary>
		public override bool RefreshViewOnManualChildRefresh { get { return true; } }

		public Dictionary<string, object> AdditionalValues
		{
			get { return _additionalValues; }
			private set
			{
				// Reference comparison: assigning the same dictionary instance again does nothing.
				// "Item[]" is raised as well so that bindings through the indexer re-read after
				// the whole dictionary is swapped.
				if (_additionalValues != value)
				{
					var oldValue = _additionalValues;

					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");					
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// A read checks the dictionary first and the StereoTypeHierarchy key second. If the
		/// dictionary contains a "StereoTypeHierarchy" entry, a read returns that entry, while a
		/// write with the same key still goes to the property. Unknown keys read as null.
		/// </summary>
		public object this[string index]
		{
			get
			{
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}

				if (index == "StereoTypeHierarchy")
				{
					return StereoTypeHierarchy;
				}

				return null;
			}
			set
			{
				if (index == "StereoTypeHierarchy")
				{
					// The value must be a string or null, or this cast throws
					// InvalidCastException.
					StereoTypeHierarchy = (string)value;
					return;
				}

				// The dictionary is created on first write. Unlike the AdditionalValues setter,
				// this path runs no validation and raises only "Item[]".
				if (_additionalValues == null)
				{
					_additionalValues = new Dictionary<string, object>();
				}
				_additionalValues[index] = value;
				FirePropertyChanged("Item[]");
			}
		}

		/// <summary>
		/// Each read wraps _gridColumns in a new read-only collection, so callers see live contents
		/// but not the same instance twice.
		/// </summary>
		public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns { get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); } }

		public string Name
		{
			get { return _name; }
			private set
			{
				if (_name != value)
				{
					var oldValue = _name;

					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		#endregion

		#region Events

		public event EventHandler<EventArgs> ChildViewModelsChanged;

		public void InvokeChildViewModelsChanged(EventArgs e)
		{
			if (ChildViewModelsChanged != null)
			{
				ChildViewModelsChanged(this, e);
			}
		}
		#endregion

		#region Methoden 

		/// <summary>
		/// Returns a fresh list holding only the activities, in collection order. Columns and view
		/// settings, which GetChildren includes, are left out here.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			var result = new List<ViewModel>();
			result.AddRange(_activities.Cast<ViewModel>());
			return result;
		}
		#endregion

		#region internal Members

		private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();
		private readonly ViewModelCollection<RequirementsSchedulingActivityViewModel> _activities = new ViewModelCollection<RequirementsSchedulingActivityViewModel>();
		#endregion

		#region Konstruktoren und Initialisierung 

		public RequirementsSchedulingViewModel()
		{
			Activities = new ReadOnlyObservableCollection<RequirementsSchedulingActivityViewModel>(_activities);
			// The callback is registered with the property names SortIndex and SortOrder. It
			// raises GridColumns and, when no refresh is running, re-sorts each activity's
			// SubElements by the current column order.
			_gridColumns.Observe(this, () =>
			{
				FirePropertyChanged("GridColumns");

				if (!IsRefreshing)
				{
					foreach (var subElement in Activities)
					{
						subElement.SortSubElements(GridColumns, "SubElements");
					}
				}
			}, "SortIndex", "SortOrder");
		}
		#endregion

		#region validation 

		/// <summary>
		/// Kontrolliert abhängige Feldkombinationen
		/// </summary>
		protected override void Validate()
		{
			// Runs the five property validators in order. Each passes a null message, which
			// records no error for its property.
			ValidateAdditionalValues();
			ValidateName();
			ValidateActivities();
			ValidateStereoTypeHierarchy();
			ValidateViewSettings();
		}

		private void ValidateAdditionalValues()
		{
			var errorMessage = (string) null;
			SetValidationError("AdditionalValues", errorMessage);
		}

		private void ValidateName()
		{
			var errorMessage = (string) null;
			SetValidationError("Name", errorMessage);
		}
		#endregion

		#region ViewData-MethodOverrides 

		protected override void CopyFromViewData(ViewData viewData)
		{
			var dataViewData = (RequirementsSchedulingViewData) viewData;
			// Activities are copied before columns, but sorting waits for the loop at the end so
			// that it sees both collections fully filled.
			StereoTypeHierarchy = dataViewData.StereoTypeHierarchy;
			_activities.CopyFromViewDataCollection<RequirementsSchedulingActivityViewData>(this, dataViewData.Activities);

			// GetOrCreate receives this view model as the owner. A null ViewSettings in the data
			// clears the property, and the setter then revalidates.
			ViewSettings = dataViewData.ViewSettings != null ? ViewModelFactory.GetOrCreate<ActivityBacklogSettingsViewModel>(this, dataViewData.ViewSettings) : null;
			_gridColumns.CopyFromViewDataCollection<GridColumnViewData>(this, dataViewData.GridColumns);
			Name = dataViewData.Name;
			AdditionalValues = dataViewData.AdditionalValues;
			foreach (var subElement in Activities)
			{
				subElement.SortSubElements(GridColumns, "SubElements");
			}
		}

		/// <summary>
		/// Kopiert die Daten vom ViewModel in ein ViewData-Objekt.
		/// </summary>
		/// <param name="viewData">Das zu füllende ViewData-Objekt.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var dataViewData = (RequirementsSchedulingViewData) viewData;
			dataViewData.Activities = _activities.GetViewDataCollection<RequirementsSchedulingActivityViewData>();
			dataViewData.ViewSettings = ViewSettings != null ? ViewSettings.GetViewData<ActivityBacklogSettingsViewData>() : null;
			// The dictionary is assigned by reference, so later changes through the indexer also
			// affect this view data's AdditionalValues.
			dataViewData.AdditionalValues = AdditionalValues;
		}
		#endregion

		#region Sichtbarkeits- und Observierungslogik 

		/// <summary>
		/// Gibt die fremden Entity-Ids zurück, von denen dieses ViewModel Daten benötigt.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields zero or one id, depending on whether EntityId is set.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
		{
			// The query id is observed separately from the entity id, and only when present.
			if (QueryId != null)
			{
				yield return QueryId;
			}
		}
		#endregion

		#region Collection-Methoden 

		public ReadOnlyObservableCollection<RequirementsSchedulingActivityViewModel> Activities { get; private set; }

		public RequirementsSchedulingActivityViewModel CreateItemInActivities(bool localInitialization)
		{
			RequirementsSchedulingActivityViewModel result;
			// A local initialisation builds the activity directly and calls InitNew with this view
			// model's EntityId. Otherwise ViewModelService creates it. In both cases the new item
			// is added with this view model as owner and then returned.
			if (localInitialization)
			{
				result = new RequirementsSchedulingActivityViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<RequirementsSchedulingActivityViewModel>(this, 0, null);
			}
			_activities.Add(this, result);
			return result;
		}

		public void RemoveItemFromActivities(RequirementsSchedulingActivityViewModel item)
		{
			_activities.Remove(item);
		}

		private void ValidateActivities()
		{
			var errorMessage = (string)null;
			SetValidationError("Activities", errorMessage);
		}
		#endregion

		#region Child-ViewModel-Methoden

		protected override List<ViewModel> GetChildren()
		{
			// The base children come first, followed by activities, the view settings entry and
			// grid columns.
			var result = base.GetChildren();
			result.AddRange(_activities.Cast<ViewModel>());
			result.Add(_viewSettings);
			result.AddRange(_gridColumns.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routing is by property name. Unknown names are passed to the base class. Every
			// branch then sets this view model as the child's parent.
			if (propertyName == "Activities")
			{
				_activities.Add((RequirementsSchedulingActivityViewModel) childViewModel);
			}
			else if (propertyName == "ViewSettings")
			{
				_viewSettings = (ActivityBacklogSettingsViewModel) childViewModel;
			}
			else if (propertyName == "GridColumns")
			{
				_gridColumns.Add((GridColumnViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region stereotypeHierarchie 

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				// On change this validates and raises both the property name and "Item[]", because
				// the indexer exposes this value.
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;

					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");					
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			var errorMessage = (string)null;
			SetValidationError("StereoTypeHierarchy", errorMessage);
		}
		#endregion

		#region viewsettings 

		public ActivityBacklogSettingsViewModel ViewSettings
		{
			get { return _viewSettings; }
			set
			{
				if (_viewSettings != value)
				{
					_viewSettings = value;
					// The parent link is only set for a non-null value. The old settings object is
					// not touched.
					if (_viewSettings != null) { _viewSettings.SetParentViewModel(this); }
					Validate();
					FirePropertyChanged("ViewSettings");
				}
			}
		}

		private void ValidateViewSettings()
		{
			var errorMessage = (string)null;
			SetValidationError("ViewSettings", errorMessage);
		}
		#endregion

		#region ISortableTreeGridView

		ObservableCompositeList ISortableTreeGridView.SubElements
		{
			// Always null here. Tree grid rows for this view model come from GetTreeGridChildRows.
			get { return null; }
		}
		#endregion
	}
}
