/*
 * Acts as the root view model of the requirements-with-history grid, holding one package subtree,
 * the view settings and the grid columns. CopyFromViewData loads all of them, rebuilds SubElements
 * around the package, applies the settings to the columns and sorts the rows; CopyToViewData
 * writes values back to the view data. A change to a column's SortIndex or SortOrder re-sorts
 * SubElements at once unless IsRefreshing is true. A string indexer exposes StereoTypeHierarchy,
 * WorkloadUnit and any AdditionalValues entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsWithHistoryViewData))]
	public class RequirementsWithHistoryViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
	{
		private Dictionary<string, object> _additionalValues;

		private string _name;

		private RequirementsWithHistoryPackageViewModel _package;

		public RequirementsWithHistoryPackageViewModel Package
		{
			get
			{
				return _package;
			}
			// A new package gets this instance as parent, but SubElements is not rebuilt here;
			// that happens only in the constructor and in CopyFromViewData.
			set
			{
				if(_package != value)
				{
					_package = value;
					if(_package != null)
					{
						_package.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Package");
				}
			}
		}   

		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}
			private set
			{
				if(_additionalValues != value)
				{
					var oldValue = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}

		public object this[string index]
		{
			get
			{
				// Dictionary entries win over the two named keys, so an entry "WorkloadUnit" hides
				// the property when read. Name is reachable through the indexer only if the
				// dictionary holds it; other unknown keys yield null.
				if((_additionalValues != null) && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				if(index == "StereoTypeHierarchy")
				{
					return StereoTypeHierarchy;
				}
				if(index == "WorkloadUnit")
				{
					return WorkloadUnit;
				}
				return null;
			}
			// The named keys route to the typed properties so they validate and raise their own
			// change events; any other key writes into AdditionalValues, which is created if it
			// is still null.
			set
			{
				if(index == "StereoTypeHierarchy")
				{
					StereoTypeHierarchy = (string) value;
					return;
				}
				if(index == "WorkloadUnit")
				{
					// Unboxing throws InvalidCastException for a boxed value that is neither the
					// enum nor its underlying type, and NullReferenceException for null.
					WorkloadUnit = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit) value;
					return;
				}
				(_additionalValues ??= new Dictionary<string, object>())[index] = value;
				FirePropertyChanged("Item[]");
			}
		}   

		public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
		{
			get
			{
				// A new read-only wrapper is made on each get; every wrapper views the same live
				// column collection.
				return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			private set
			{
				if(_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		} 	

		private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

		public RequirementsWithHistoryViewModel()
		{

			// Runs while _package is still null, so SubElements starts as one empty inner list and
			// is never null.
			InitSubElements();
			// The callback is registered for the columns' SortIndex and SortOrder; while
			// IsRefreshing is true only the GridColumns change is raised and sorting is skipped,
			// and CopyFromViewData sorts once at its end.
			_gridColumns.Observe(this, () =>
			{
				FirePropertyChanged("GridColumns");
				if(IsRefreshing == false)
				{
					TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
				}
			}, "SortIndex", "SortOrder");
             
		}

		public event EventHandler<EventArgs> ChildViewModelsChanged;

		public void InvokeChildViewModelsChanged(EventArgs e)
		{
			// Does nothing when no handler is attached.
			if(ChildViewModelsChanged != null)
			{
				ChildViewModelsChanged(this, e);
			}
		}

		public List<ViewModel> GetTreeGridChildRows()
		{
			var childRows = new List<ViewModel>();
			// Always a one-entry list holding the package field, even when that field is null.
			childRows.Add(_package);
			return childRows;
		}

		/// <summary>
		/// Every typed setter calls this, so one assignment reruns all six checks.
		/// </summary>
		protected override void Validate()
		{
			ValidateStereoTypeHierarchy();
			ValidatePackage();
			ValidateAdditionalValues();
			ValidateName();
			ValidateSettings();
			ValidateWorkloadUnit();
		}

		private void ValidatePackage()
		{
			string error = null;

			SetValidationError("Package", error);
		}  

		private void ValidateAdditionalValues()
		{
			string error = null;

			SetValidationError("AdditionalValues", error);
		} 

		private void ValidateName()
		{
			string error = null;

			SetValidationError("Name", error);
		}		

		protected override List<ViewModel> GetChildren()
		{
			// Adds the package and settings fields as single entries, null or not, followed by
			// every grid column.
			var children = base.GetChildren();
			children.Add(_package);
			children.Add(_settings);
			children.AddRange(_gridColumns);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "Package":
					// Package and Settings are written to their fields directly, bypassing the
					// setters, so no Validate run, change event or SubElements rebuild follows.
					_package = (RequirementsWithHistoryPackageViewModel) childViewModel;
					break;
				case "Settings":
					_settings = (CustomizedViewTypeSettingsViewModel) childViewModel;
					break;
				case "GridColumns":
					_gridColumns.Add((GridColumnViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs for every route, including the base fallback, so each child gets this as
			// parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var requirementsWithHistoryViewData = (RequirementsWithHistoryViewData) viewData;

			StereoTypeHierarchy = requirementsWithHistoryViewData.StereoTypeHierarchy;

			WorkloadUnit = requirementsWithHistoryViewData.WorkloadUnit;
			// GetOrCreate is given this as parent; a null package in the view data clears Package.
			Package = requirementsWithHistoryViewData.Package == null ? null : ViewModelFactory.GetOrCreate<RequirementsWithHistoryPackageViewModel>(this, requirementsWithHistoryViewData.Package);
			Settings = requirementsWithHistoryViewData.Settings == null ? null : ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, requirementsWithHistoryViewData.Settings);
			_gridColumns.CopyFromViewDataCollection(this, requirementsWithHistoryViewData.GridColumns);
			Name = requirementsWithHistoryViewData.Name;
			AdditionalValues = requirementsWithHistoryViewData.AdditionalValues;
			// Must follow the Package assignment so the rebuilt list holds the newly loaded
			// package.
			InitSubElements();
			// Needs both the synchronised GridColumns and the loaded Settings, so it comes after
			// both.
			GridSettingsHandler.ApplySettings(GridColumns, Settings);
			// Sorting last works on the fresh SubElements with the column settings already
			// applied.
			TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
		}

		/// <summary>
		/// StereoTypeHierarchy, WorkloadUnit, Package, Settings and AdditionalValues are written
		/// back; the dictionary is passed by reference, not copied.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var requirementsWithHistoryViewData = (RequirementsWithHistoryViewData) viewData;

			requirementsWithHistoryViewData.StereoTypeHierarchy = StereoTypeHierarchy;
			requirementsWithHistoryViewData.WorkloadUnit = WorkloadUnit;
			// Child values are written back as view data taken from the child view models; a null
			// child writes null.
			requirementsWithHistoryViewData.Package = Package == null ? null : Package.GetViewData<RequirementsWithHistoryPackageViewData>();
			requirementsWithHistoryViewData.Settings = Settings == null ? null : Settings.GetViewData<CustomizedViewTypeSettingsViewData>();
			requirementsWithHistoryViewData.AdditionalValues = AdditionalValues;
		}

		/// <summary>
		/// Yields only this view model's own id, and nothing when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}

		private ObservableCompositeList _subElements;

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		private void InitSubElements()
		{
			// Each call replaces the composite with a new instance and raises no change
			// notification for SubElements.
			_subElements = new ObservableCompositeList();

			// Either branch adds exactly one inner list, so SubElements has the same shape with or
			// without a package.
			if(_package != null)
			{
				_subElements.AddList(new ViewModelCollection<RequirementsWithHistoryPackageViewModel> { _package });
			}
			else
			{
				_subElements.AddList(new ViewModelCollection<RequirementsWithHistoryPackageViewModel>());
			}
		}


		private CustomizedViewTypeSettingsViewModel _settings;

		public CustomizedViewTypeSettingsViewModel Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				// Same pattern as Package: non-null settings get this as parent, and null is
				// accepted.
				if(_settings != value)
				{
					_settings = value;
					if(_settings != null)
					{
						_settings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Settings");
				}
			}
		}

		private void ValidateSettings()
		{
			string error = null;

			SetValidationError("Settings", error);
		}
		public IEnumerable<ViewModel> GetSettings()
		{
			return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
		}

		private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				// Also raises "Item[]" because the indexer exposes this value by name.
				if(_stereoTypeHierarchy != value)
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
			string error = null;

			SetValidationError("StereoTypeHierarchy", error);
		}

		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit _workloadUnit;

		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit
		{
			get
			{
				return _workloadUnit;
			}
			set
			{
				// Enum values compare by value, so an equal unit raises nothing; "Item[]" is
				// raised because the indexer exposes WorkloadUnit.
				if(_workloadUnit != value)
				{
					var oldValue = _workloadUnit;
					_workloadUnit = value;
					Validate();
					FirePropertyChanged("WorkloadUnit");
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateWorkloadUnit()
		{
			string error = null;

			SetValidationError("WorkloadUnit", error);
		}

	}
}
