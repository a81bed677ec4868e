/*
 * Represents one project row beneath an organization in the performance chart, owning its packages
 * and extra rows plus a dictionary of additional values. CopyFromViewData sets the project kind
 * first, then fills packages and extra rows, then replaces the dictionary. The string indexer
 * serves dictionary keys first and falls back to the project kind. For that reason both the kind
 * setter and the dictionary setter raise the Item[] notice that makes indexer bindings read again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/** ViewModel for OrganizationPerformanceChartProjectData. */
	[ViewModel(typeof(OrganizationPerformanceChartProjectDataViewData))]
	public class OrganizationPerformanceChartProjectDataViewModel : ViewModel
	{
		private Dictionary<string, object> _additionalValues;

		private ProjectKind _projectKind;
		
		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();


		private readonly ViewModelCollection<OrganizationPerformanceChartPackageDataViewModel> _packages = new ViewModelCollection<OrganizationPerformanceChartPackageDataViewModel>();

		public OrganizationPerformanceChartProjectDataViewModel()
		{
            // Packages gets one wrapper for the object's lifetime, whereas AdditionalChildRows
            // builds a new one on every read.
            Packages = new ReadOnlyObservableCollection<OrganizationPerformanceChartPackageDataViewModel>(_packages);
		}
		
		public Dictionary<string, object> AdditionalValues
		{
			get => _additionalValues;
			private set
			{
				if (ReferenceEquals(_additionalValues, value))
					return;

				_additionalValues = value;
				FirePropertyChanged(nameof(AdditionalValues));
				FirePropertyChanged($"Item[]");
			}
		}

		public object this[string index]
		{
			get
			{
				// Return first current value for the property in any of the current values
				if(_additionalValues != null && _additionalValues.ContainsKey(index))
					return _additionalValues[index];
				// Reached only when the dictionary lacks the key, so a dictionary entry named
				// "ProjectKind" shadows the property; this literal has to match the property name
				// exactly.
				if(index == "ProjectKind")
					return ProjectKind;
				// Not a current value
				return null;
			}
		}

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

		protected override List<ViewModel> GetChildren()
		{
			var childList = base.GetChildren();
			// Packages come before extra rows, after whatever the base class returns.
			childList.AddRange(_packages.Cast<ViewModel>());
			childList.AddRange(_additionalChildRows.Cast<ViewModel>());
			return childList;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Any other property name is passed to the base class; the parent link is set in every
			// case.
			if (propertyName == nameof(Packages))
				_packages.Add((OrganizationPerformanceChartPackageDataViewModel)childViewModel);
			else if (propertyName == nameof(AdditionalChildRows))
				_additionalChildRows.Add(childViewModel);
			else
				base.AddChild(childViewModel, propertyName);

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (OrganizationPerformanceChartProjectDataViewData) viewData;
            // The kind is copied first, so its Item[] notice fires before the dictionary swap can
            // raise another.
            ProjectKind = data.ProjectKind;
			_packages.CopyFromViewDataCollection(this, data.Packages);
			_additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
			AdditionalValues = data.AdditionalValues;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
				yield return EntityId;
		}

		public List<ViewModel> GetTreeGridChildRows()
		{
			var childList = new List<ViewModel>();
			// Same order as GetChildren but without the base class's children.
			childList.AddRange(_packages.Cast<ViewModel>());
			childList.AddRange(_additionalChildRows.Cast<ViewModel>());
			return childList;
		}

    /** Specific data */
		public ReadOnlyObservableCollection<OrganizationPerformanceChartPackageDataViewModel> Packages { get; private set; }
		public ProjectKind ProjectKind { get => _projectKind;
			internal set
			{
				// An unchanged kind raises nothing; a changed one also raises Item[] because
				// this["ProjectKind"] returns it when the dictionary has no such key.
				if(_projectKind == value)
					return;

				_projectKind = value;
				FirePropertyChanged(nameof(ProjectKind));
				FirePropertyChanged($"Item[]");
			} }
	}
}
