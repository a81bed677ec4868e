/*
 * Builds a tree node for a package that holds nested packages and browser patterns, filled from
 * and written back to a PackageViewData. CopyFromViewData loads the scalar properties and both
 * child lists, and CopyToViewData writes back only TechnicalName, Name and StereoTypeId. Children
 * reach the node by name through AddChild, GetChildren reports them in package-then-pattern order,
 * and SubElements joins both lists into one observable sequence for a tree view. Setters for the
 * editable names and the stereotype id rerun Validate before raising their change event.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
	[ViewModel(typeof(PackageViewData))]
	public class PackageViewModel : ValidatingViewModel
	{
		/// <summary>
		/// The read-only wrappers must exist before InitSubElements, which hands Packages and
		/// Patterns to the composite list; with the order swapped it would receive null. The
		/// wrappers reflect later changes to the private collections.
		/// </summary>
		public PackageViewModel()
		{
			Packages = new ReadOnlyObservableCollection<PackageViewModel>(_packages);
			Patterns = new ReadOnlyObservableCollection<BrowserPatternViewModel>(_patterns);

			InitSubElements();
		}

		#region Properties

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				// Skipping equal values keeps a redundant event from reaching the tree view when
				// the same expansion state is assigned again.
				if (_isExpanded == value)
				{
					return;
				}

				_isExpanded = value;
				FirePropertyChanged("IsExpanded");
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Validate runs before the event, so a listener that reads validation state sees
				// it already updated for the new name.
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public ReadOnlyObservableCollection<PackageViewModel> Packages { get; private set; }

		public ReadOnlyObservableCollection<BrowserPatternViewModel> Patterns { get; private set; }

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		/// <summary>
		/// The field is always overwritten and validated, but the change event is gated on the
		/// comparison below.
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();

				// Event cases: old null and new non-null fires; both null does not; old non-null
				// fires only if EqualsIgnoreVersion returns false against the new value.
				if ((oldValue == null && _stereoTypeId != null) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// Only code in the same assembly can set this, mainly CopyFromViewData, and it runs no
			// validation.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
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
				if (_subElementsSortCriteria == value)
				{
					return;
				}

				_subElementsSortCriteria = value;
				FirePropertyChanged("SubElementsSortCriteria");
			}
		}

		public string TechnicalName
		{
			get
			{
				return _technicalName;
			}
			set
			{
				if (_technicalName != value)
				{
					_technicalName = value;
					Validate();
					FirePropertyChanged("TechnicalName");
				}
			}
		}

		#endregion

		#region Methods

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name must match "Packages" or "Patterns" exactly; any other name goes
			// to the base class, and a mismatched type makes the cast throw.
			if (propertyName == "Packages")
			{
				_packages.Add((PackageViewModel) childViewModel);
			}
			else if (propertyName == "Patterns")
			{
				_patterns.Add((BrowserPatternViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs on all three branches, including the base one, so every added child points back
			// to this package.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PackageViewData) viewData;

			// Each of these setters can raise its own change event, and Name, TechnicalName,
			// StereoTypeId and StereoTypeHierarchy also rerun Validate, so a single copy can
			// validate several times.
			TechnicalName = data.TechnicalName;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;

			_packages.CopyFromViewDataCollection(this, data.Packages);
			_patterns.CopyFromViewDataCollection(this, data.Patterns);

			// The node shows as expanded exactly when its lazy children are already loaded, so a
			// fresh copy never displays an expanded node with nothing under it.
			IsExpanded = AreLazyChildrenLoaded;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PackageViewData) viewData;

			// StereoTypeName, StereoTypeHierarchy and the child lists are not copied back; only
			// these three values travel to the view data.
			data.TechnicalName = TechnicalName;
			data.Name = Name;
			data.StereoTypeId = StereoTypeId;
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			// Order matters to callers that walk the list: base children first, then packages,
			// then patterns.
			children.AddRange(_packages.Cast<ViewModel>());
			children.AddRange(_patterns.Cast<ViewModel>());

			return children;
		}

		/// <summary>
		/// Yields zero, one or two ids: the package's own id and its stereotype id, each skipped
		/// when null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		private void InitSubElements()
		{
			// Packages are added before Patterns, so in SubElements all nested packages come ahead
			// of all patterns.
			var treeViewData = new ObservableCompositeList();
			treeViewData.AddList(Packages);
			treeViewData.AddList(Patterns);
			_subElements = treeViewData;
		}

		protected override void Validate()
		{
			// Runs all nine per-property checks in turn; each one passes a null error for its
			// property name to SetValidationError.
			ValidateTechnicalName();
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidatePackages();
			ValidatePatterns();
			ValidateSubElementsSortCriteria();
			ValidateIsExpanded();
		}

		private void ValidateIsExpanded()
		{
			string isExpandedValidationError = null;
			SetValidationError("IsExpanded", isExpandedValidationError);
		}

		private void ValidateName()
		{
			string nameValidationError = null;
			SetValidationError("Name", nameValidationError);
		}

		private void ValidatePackages()
		{
			string packagesValidationError = null;
			SetValidationError("Packages", packagesValidationError);
		}

		private void ValidatePatterns()
		{
			string patternsValidationError = null;
			SetValidationError("Patterns", patternsValidationError);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string stereoTypeHierarchyValidationError = null;
			SetValidationError("StereoTypeHierarchy", stereoTypeHierarchyValidationError);
		}

		private void ValidateStereoTypeId()
		{
			string stereoTypeIdValidationError = null;
			SetValidationError("StereoTypeId", stereoTypeIdValidationError);
		}

		private void ValidateStereoTypeName()
		{
			string stereoTypeNameValidationError = null;
			SetValidationError("StereoTypeName", stereoTypeNameValidationError);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string subElementsSortCriteriaValidationError = null;
			SetValidationError("SubElementsSortCriteria", subElementsSortCriteriaValidationError);
		}

		private void ValidateTechnicalName()
		{
			string technicalNameValidationError = null;
			SetValidationError("TechnicalName", technicalNameValidationError);
		}

		#endregion

		#region Fields

		private bool _isExpanded;

		private string _name;

		private string _stereoTypeHierarchy;

		private EntityId _stereoTypeId;

		private string _stereoTypeName;

		private ObservableCompositeList _subElements;

		private string _technicalName;

		/// <summary>
		/// Starts as Unknown, so a first assignment of any other criterion raises a change event.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

		#endregion

		#region Children-Related Fields

		private readonly ViewModelCollection<BrowserPatternViewModel> _patterns = new ViewModelCollection<BrowserPatternViewModel>();
		private readonly ViewModelCollection<PackageViewModel> _packages = new ViewModelCollection<PackageViewModel>();

		#endregion
	}
}
