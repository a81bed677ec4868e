/*
 * Backs a dialog in which the user picks a pattern from a package tree, with the context element's
 * pattern variations kept in a second child list. CopyFromViewData loads both lists, refreshes
 * each browser pattern found anywhere below against this dialog, and clears the selection.
 * Selecting an element sets IsPatternSelected and refreshes IsSelectedPatternValid, which is
 * computed from the chosen pattern's flags and has no backing field. Variations can also be
 * created and removed one by one from outside, and UpdatePatterns repeats the pattern refresh
 * without reloading data. The class derives from ViewModel and has no validation step.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
	[ViewModel(typeof(SelectPatternDialogData))]
	public class SelectPatternDialogModel : ViewModel, ISelectPatternDialogModel
	{
		public SelectPatternDialogModel()
		{
			Packages = new ReadOnlyObservableCollection<PackageViewModel>(_packages);
			ContextElementVariations = new ReadOnlyObservableCollection<PatternVariationViewModel>(_contextElementVariations);
			InitSubElements();
		}

		#region Properties

		public AccessKind ContextElementAccessKind
		{
			get
			{
				return _contextElementAccessKind;
			}
			set
			{
				if (_contextElementAccessKind == value)
				{
					return;
				}

				_contextElementAccessKind = value;
				FirePropertyChanged("ContextElementAccessKind");
			}
		}

		public string ContextElementStereoTypeHierarchy
		{
			get
			{
				return _contextElementStereoTypeHierarchy;
			}
			set
			{
				if (_contextElementStereoTypeHierarchy == value)
				{
					return;
				}

				_contextElementStereoTypeHierarchy = value;
				FirePropertyChanged("ContextElementStereoTypeHierarchy");
			}
		}

		public ReadOnlyObservableCollection<PatternVariationViewModel> ContextElementVariations { get; private set; }

		/// <summary>
		/// Plain auto-property: assigning it raises no change event.
		/// </summary>
		public ViewModel DisplayedChildViewModel { get; set; }

		public bool IsPatternSelected
		{
			get
			{
				return _isPatternSelected;
			}
			set
			{
				if (_isPatternSelected == value)
				{
					return;
				}

				_isPatternSelected = value;
				FirePropertyChanged("IsPatternSelected");
			}
		}

		public bool IsSelectedPatternValid
		{
			get
			{
				var pattern = SelectedElement as BrowserPatternViewModel;
				// True only for a selected BrowserPatternViewModel whose CanBeExtensionPattern or
				// CanBeRefinementPattern is set; a selected package or no selection gives false.
				return pattern == null ? false : pattern.CanBeExtensionPattern || pattern.CanBeRefinementPattern;
			}
		}

		public ReadOnlyObservableCollection<PackageViewModel> Packages { get; private set; }

		public ViewModel SelectedElement
		{
			get
			{
				return _selectedElement;
			}
			set
			{
				// Reference comparison, so a different object holding equal data still counts as a
				// new selection.
				if (ReferenceEquals(_selectedElement, value))
				{
					return;
				}

				_selectedElement = value;
				// IsPatternSelected is updated first, then both events fire;
				// IsSelectedPatternValid needs its own event because nothing else notifies for it.
				IsPatternSelected = _selectedElement is BrowserPatternViewModel;
				FirePropertyChanged("SelectedElement");
				FirePropertyChanged("IsSelectedPatternValid");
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

		#endregion

		#region Methods

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			children.AddRange(_packages.Cast<ViewModel>());
			children.AddRange(_contextElementVariations.Cast<ViewModel>());

			return children;
		}

		/// <summary>
		/// Dispatch by property name, as in PackageViewModel; each child's parent is set to this
		/// dialog whichever branch ran.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Packages")
			{
				_packages.Add((PackageViewModel)childViewModel);
			}
			else if (propertyName == "ContextElementVariations")
			{
				_contextElementVariations.Add((PatternVariationViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		public PatternVariationViewModel CreateItemInContextElementVariations(bool localInitialization)
		{
			PatternVariationViewModel item;
			// Local initialization builds the item here and ties it to this dialog's EntityId;
			// otherwise ViewModelService creates it with arguments 0 and null.
			if (localInitialization)
			{
				item = new PatternVariationViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<PatternVariationViewModel>(this, 0, null);
			}

			// This Add takes the dialog as well as the item, unlike the single-argument Add used
			// in AddChild.
			_contextElementVariations.Add(this, item);

			return item;
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SelectPatternDialogData)viewData;

			_packages.CopyFromViewDataCollection(this, data.Packages);
			_contextElementVariations.CopyFromViewDataCollection(this, data.ContextElementVariations);

			// GetAllChildren(true) reaches patterns nested at any depth inside packages, not just
			// direct children, so each one is refreshed against the newly loaded dialog.
			foreach (BrowserPatternViewModel pattern in GetAllChildren(true).OfType<BrowserPatternViewModel>())
			{
				pattern.UpdateConfigurationAndSelectionProperties(this);
			}

			// Clearing the selection after a reload means no earlier selection survives; events
			// fire only if something was selected before.
			SelectedElement = null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private void InitSubElements()
		{
			// Only Packages feed the tree; ContextElementVariations are reported by GetChildren
			// but never appear in SubElements.
			var treeViewData = new ObservableCompositeList();
			treeViewData.AddList(Packages);
			_subElements = treeViewData;
		}

		public void RemoveItemFromContextElementVariations(PatternVariationViewModel item)
		{
			_contextElementVariations.Remove(item);
		}

		/// <summary>
		/// Same loop as the end of CopyFromViewData, without reloading the lists or touching the
		/// selection.
		/// </summary>
		public void UpdatePatterns()
		{
			foreach (BrowserPatternViewModel pattern in GetAllChildren(true).OfType<BrowserPatternViewModel>())
			{
				pattern.UpdateConfigurationAndSelectionProperties(this);
			}
		}

		#endregion

		#region ISelectPatternDialogModel Members

		/// <summary>
		/// Explicit interface member that passes on the inherited InstanceId unchanged.
		/// </summary>
		long ISelectPatternDialogModel.InstanceId => InstanceId;

        #endregion

        #region Fields

        private AccessKind _contextElementAccessKind;

		private string _contextElementStereoTypeHierarchy;

		private bool _isPatternSelected;

		private ViewModel _selectedElement;

		private ObservableCompositeList _subElements;

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

		#endregion

		#region Children-Related Fields

		private readonly ViewModelCollection<PatternVariationViewModel> _contextElementVariations = new ViewModelCollection<PatternVariationViewModel>();
		private readonly ViewModelCollection<PackageViewModel> _packages = new ViewModelCollection<PackageViewModel>();

		#endregion
	}
}
