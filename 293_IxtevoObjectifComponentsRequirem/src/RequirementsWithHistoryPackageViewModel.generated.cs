/*
 * Provides the other half of the package row view model: construction, child bookkeeping and
 * copying to and from RequirementsWithHistoryPackageViewData. CopyFromViewData pushes scalar
 * values through the typed setters and synchronises the three child collections with this instance
 * as parent; CopyToViewData writes scalar values back. GetChildren, GetTreeGridChildRows and
 * AddChild all work on the same three private collections, so a child added by any route shows up
 * in each.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsWithHistoryPackageViewData))]
	public partial class RequirementsWithHistoryPackageViewModel : ValidatingViewModel
	{
		public RequirementsWithHistoryPackageViewModel()
		{

			// Field initializers have already created the private collections, so these read-only
			// views wrap live lists; both views must exist before InitSubElements, which adds them
			// to SubElements.
			Requirements = new ReadOnlyObservableCollection<RequirementsWithHistoryRequirementViewModel>(_requirements);
			Packages = new ReadOnlyObservableCollection<RequirementsWithHistoryPackageViewModel>(_packages);
			InitSubElements();
		}

		public ReadOnlyObservableCollection<RequirementsWithHistoryRequirementViewModel> Requirements
		{
			get; private set;
		}
		public ReadOnlyObservableCollection<RequirementsWithHistoryPackageViewModel> Packages
		{
			get; private set;
		}
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
		{
			get
			{
				// Returns a new read-only wrapper on each get, each one a live view of the same
				// collection.
				return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
			}
		}

		public List<ViewModel> GetTreeGridChildRows()
		{
			// Order is requirements, then packages, then additional rows; each call returns a new
			// snapshot list.
			var childRows = new List<ViewModel>();
			childRows.AddRange(_requirements);
			childRows.AddRange(_packages);
			childRows.AddRange(_additionalChildRows);
			return childRows;
		}

		/// <summary>
		/// Every typed setter calls this, so one assignment reruns all nine per-property checks.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateRequirements();
			ValidatePackages();
			ValidateAdditionalValues();
			ValidateIsExpanded();
			ValidateTimeStamp();
		}

		private void ValidateName()
		{
			string error = null;

			SetValidationError("Name", error);
		} 		

		private void ValidateStereoTypeName()
		{
			string error = null;

			SetValidationError("StereoTypeName", error);
		} 		

		private void ValidateStereoTypeId()
		{
			string error = null;

			SetValidationError("StereoTypeId", error);
		} 

		private void ValidateRequirements()
		{
			string error = null;

			SetValidationError("Requirements", error);
		} 		

		private void ValidatePackages()
		{
			string error = null;

			SetValidationError("Packages", error);
		} 		

		private void ValidateAdditionalValues()
		{
			string error = null;

			SetValidationError("AdditionalValues", error);
		} 

		protected override List<ViewModel> GetChildren()
		{
			// Extends the base list with the three collections in the same order as
			// GetTreeGridChildRows.
			var children = base.GetChildren();
			children.AddRange(_requirements);
			children.AddRange(_packages);
			children.AddRange(_additionalChildRows);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target collection; a child of the wrong type makes the
			// cast throw InvalidCastException before anything is added.
			switch(propertyName)
			{
				case "Requirements":
					_requirements.Add((RequirementsWithHistoryRequirementViewModel) childViewModel);
					break;
				case "Packages":
					_packages.Add((RequirementsWithHistoryPackageViewModel) childViewModel);
					break;
				case "AdditionalChildRows":
					_additionalChildRows.Add((ViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs for every route, including the base fallback, so each added child points back
			// to this instance.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var requirementsWithHistoryPackageViewData = (RequirementsWithHistoryPackageViewData) viewData;

			// Each value goes through its setter, so every changed value reruns Validate and
			// raises its events.
			Name = requirementsWithHistoryPackageViewData.Name;
			StereoTypeName = requirementsWithHistoryPackageViewData.StereoTypeName;
			StereoTypeId = requirementsWithHistoryPackageViewData.StereoTypeId;
			StereoTypeHierarchy = requirementsWithHistoryPackageViewData.StereoTypeHierarchy;
			TimeStamp = requirementsWithHistoryPackageViewData.TimeStamp;
			_requirements.CopyFromViewDataCollection(this, requirementsWithHistoryPackageViewData.Requirements);
			_packages.CopyFromViewDataCollection(this, requirementsWithHistoryPackageViewData.Packages);
			_additionalChildRows.CopyFromViewDataCollection(this, requirementsWithHistoryPackageViewData.AdditionalChildRows);
			// Stored by reference, so when it is not null, later indexer writes to unknown keys
			// edit the view data's own dictionary.
			AdditionalValues = requirementsWithHistoryPackageViewData.AdditionalValues;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var requirementsWithHistoryPackageViewData = (RequirementsWithHistoryPackageViewData) viewData;

			// Only scalar values and the dictionary are written back; the child collections are
			// not copied here.
			requirementsWithHistoryPackageViewData.Name = Name;
			requirementsWithHistoryPackageViewData.StereoTypeName = StereoTypeName;
			requirementsWithHistoryPackageViewData.StereoTypeId = StereoTypeId;
			requirementsWithHistoryPackageViewData.TimeStamp = TimeStamp;
			requirementsWithHistoryPackageViewData.AdditionalValues = AdditionalValues;
		}

		/// <summary>
		/// Lazily yields up to two ids, this view model's own EntityId and the stereotype id,
		/// skipping either when null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
			if(StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

		private readonly ViewModelCollection<RequirementsWithHistoryPackageViewModel> _packages = new ViewModelCollection<RequirementsWithHistoryPackageViewModel>();

		private readonly ViewModelCollection<RequirementsWithHistoryRequirementViewModel> _requirements = new ViewModelCollection<RequirementsWithHistoryRequirementViewModel>();
	}
}
