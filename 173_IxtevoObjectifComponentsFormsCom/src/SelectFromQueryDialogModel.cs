/*
 * Wraps one QueryGridViewModel from which the user picks entities in a dialog, and decides whether
 * the current pick may be accepted. CopyFromViewData takes the name, the context stereotype
 * hierarchy and the type name from SelectFromQueryDialogData, gets or creates the grid model, and
 * clears the accepted stereotype hierarchies. The selection is always read from the grid and cut
 * to its first item unless IsMultiSelection is set. IsValidViewModel applies in turn an optional
 * list of allowed view-model types, a stereotype hierarchy check and an optional access-kind
 * requirement. Auto and manual refresh are both disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModel(typeof(SelectFromQueryDialogData))]
    public class SelectFromQueryDialogModel : ViewModel, IBrowserWithSelectionValidation, IBrowserWithStereoTypeValidation
    {
        /// <summary>
        /// Filled by the AddValidViewModelType methods; used only while CheckForValidViewModelType
        /// is true.
        /// </summary>
        private readonly List<Type> _validViewModelTypes = new List<Type>();

        private string _name;
        private QueryGridViewModel _queryGridView;
        private bool _isMultiSelection;
        private bool _isResetDisabled;
        private string _queryContextEntityStereoTypeHierarchy;
        private string _queryContextEntityTypeName;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public QueryGridViewModel QueryGridView
		{
			get { return _queryGridView; }
			// A non-null grid gets this model as parent before the change is announced.
			set
			{
				if (_queryGridView != value)
				{
					_queryGridView = value;
					
					if (_queryGridView != null)
					{
						_queryGridView.SetParentViewModel(this);
					}
					FirePropertyChanged("QueryGridView");
				}
			}
		}


		/// <summary>
		/// Appends the grid field after the base children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();

			result.Add(_queryGridView);

			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Assigns the field directly, so no QueryGridView change notice is raised; the parent
			// is still set below for every branch.
			if (propertyName == "QueryGridView")
				_queryGridView = (QueryGridViewModel)childViewModel;
			else 
				base.AddChild(childViewModel, propertyName);

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var selectFromQueryDialogData = (SelectFromQueryDialogData) viewData;

			Name = selectFromQueryDialogData.Name;
			QueryContextEntityStereoTypeHierarchy = selectFromQueryDialogData.QueryContextEntityStereoTypeHierarchy;
			QueryContextEntityTypeName = selectFromQueryDialogData.QueryContextEntityTypeName;

            // A null grid in the view data clears the grid here.
            QueryGridView = selectFromQueryDialogData.QueryGridView != null
                                ? ViewModelFactory.GetOrCreate<QueryGridViewModel>(this, selectFromQueryDialogData.QueryGridView)
                                : null;

			// Runs on every copy, so accepted hierarchies must be added again after each copy of
			// view data.
			ClearAcceptedStereoTypeHierarchies();
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public bool IsMultiSelection
		{
			get { return _isMultiSelection; }
			set
			{
				if (_isMultiSelection != value)
				{
					_isMultiSelection = value;
					FirePropertyChanged("IsMultiSelection");
				}
			}
		}

        public bool IsResetDisabled
        {
            get { return _isResetDisabled; }
            set
            {
                if (_isResetDisabled != value)
                {
                    _isResetDisabled = value;
                    FirePropertyChanged("IsResetDisabled");
                }
            }
        }

        /// <summary>
        /// Returns null when there is no grid. Example: the grid has 3 selected children; with
        /// IsMultiSelection all 3 come back, otherwise a new list holding only the first. A null or
        /// empty grid selection is passed through unchanged.
        /// </summary>
        public override IEnumerable<ViewModel> GetSelectedChildren(bool recursive)
        {
			if (QueryGridView == null)
			{
				return null;
			}

            var selection = QueryGridView.GetSelectedChildren(recursive);
            if (selection == null || !selection.Any() || IsMultiSelection)
            {
                return selection;
            }

            return new List<ViewModel> {selection.First()};
        }

        /// <summary>
        /// Clears the current selection, then selects each given child whose EntityId the grid can
        /// resolve; children the grid does not know are skipped.
        /// </summary>
        public void SetSelectedChildren(IEnumerable<ViewModel> selectedChildren)
        {
	        if (QueryGridView == null)
	        {
		        return;
	        }

            ResetSelection();

            foreach (var selectedChild in selectedChildren)
			{
				ViewModel child;
				if (QueryGridView.TryGetChildViewModel(selectedChild.EntityId, out child))
				{
					child.IsSelected = true;
				}
			}
		}

        public void ResetSelection()
        {
			// Reads the selection from the grid directly, so every selected element is cleared
			// regardless of the selection mode.
			var selection = QueryGridView != null ? QueryGridView.GetSelectedChildren(true) : null;
            if (selection == null)
            {
                return;
            }

            foreach (var viewModel in selection)
            {
                viewModel.IsSelected = false;
            }
		}
		public void ForceValidityCheck()
		{
			FirePropertyChanged("SelectionIsValid");
		}

        /// <summary>
        /// False on a null or empty selection; otherwise every selected item must pass
        /// IsValidViewModel. In single-selection mode only the first item is checked.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                var selection = GetSelectedChildren(true);
                if (selection == null || !selection.Any())
                {
                    return false;
                }

                return selection.All(viewModel => IsValidViewModel(viewModel)); 
            }
        }

		/// <summary>
		/// Adds a valid view model type.
		/// </summary>
		public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
		{
			if (viewModelTypeFullName == null)
			{
				throw new ArgumentNullException("viewModelTypeFullName");
			}

			// A name the factory cannot resolve is ignored and leaves the type check off; a type
			// already listed is not added twice.
			Type viewModelType;
			if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewModelType))
			{
				if (!_validViewModelTypes.Contains(viewModelType))
				{
					_validViewModelTypes.Add(viewModelType);
				}

				CheckForValidViewModelType = true;
			}
		}


        /// <summary>
        /// Checks run in order and stop at the first failure: allowed type, only when type checking
        /// is on; then stereotype hierarchy; then access kind. When an access kind is required, a
        /// view model with no EntityId fails.
        /// </summary>
        public bool IsValidViewModel(ViewModel viewModel)
        {
            if (CheckForValidViewModelType)
            {
                var viewModelType = viewModel.GetType();
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    return false;
                }
            }

            if (!this.HasViewModelValidStereoTypeHierarchy(viewModel))
            {
                return false;
            }

            if (_requiredAccessKind == AccessKind.NotDefined)
            {
                return true;
            }

            return viewModel.EntityId != null && viewModel.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual);
        }

		/// <summary>
		/// Adds the type without looking for duplicates and always turns the type check on.
		/// </summary>
		public void AddValidViewModelType(Type viewModelType)
		{
			if (viewModelType == null)
			{
				throw new ArgumentNullException("viewModelType");
			}

			CheckForValidViewModelType = true;
			_validViewModelTypes.Add(viewModelType);
		}

		/// <summary>
		/// Searches the factory's known types for an exact FullName match; with no match, nothing
		/// is added and the type check is left as it was.
		/// </summary>
		public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
		{
			if (viewModelTypeFullName == null)
			{
				throw new ArgumentNullException("viewModelTypeFullName");
			}

			var vmType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);

			if (vmType != null)
			{
				CheckForValidViewModelType = true;
				_validViewModelTypes.Add(vmType);
			}
		}
		

        /// <summary>
        /// Can be set directly; setting it to false turns the type check off even when types are
        /// listed.
        /// </summary>
        public bool CheckForValidViewModelType { get; set; }
        private AccessKind _requiredAccessKind = AccessKind.NotDefined;

        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }
            set
            {
                if (_requiredAccessKind == value) { return; }

                _requiredAccessKind = value;
                FirePropertyChanged("RequiredAccessKind");
            }
        }

        private bool _requiredAccessKindCheckEqual;
        public bool RequiredAccessKindCheckEqual
        {
            get { return _requiredAccessKindCheckEqual; }
            set
            {
                if (_requiredAccessKindCheckEqual == value) { return; }

                _requiredAccessKindCheckEqual = value;
                FirePropertyChanged("RequiredAccessKindCheckEqual");
            }
        }

        /// <summary>
        /// Both refresh paths are switched off for this dialog.
        /// </summary>
        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }

        public override bool IsManualRefreshDisabled
        {
            get
            {
                return true;
            }
        }

        private readonly IList<string> _acceptedStereoTypeHierarchies = new List<string>();
        private readonly List<string> _validStereotypes = new List<string>();

        /// <summary>
        /// Null or empty names are ignored, and duplicates are kept out of the list.
        /// </summary>
        public void AddValidStereotype(string stereotype)
		{
			if (string.IsNullOrEmpty(stereotype))
			{
				return;
			}

			if (!_validStereotypes.Contains(stereotype))
			{
				_validStereotypes.Add(stereotype);
			}
		}

	    /// <summary>
	    /// First item of the selection, or null when there is no grid or nothing is selected.
	    /// </summary>
	    public ViewModel SelectedElement
	    {
            get
            {
                var selection = GetSelectedChildren(true);
                return selection != null ? selection.FirstOrDefault() : null;
            }
	    }

        /// <summary>
        /// Gives an empty sequence when there is no grid, otherwise the selection filtered through
        /// IsValidViewModel; the filter runs lazily when the result is enumerated.
        /// </summary>
        public IEnumerable<ViewModel> GetValidSelectedViewModels()
        {
            var selection = GetSelectedChildren(true);
            if (selection == null)
            {
                return Enumerable.Empty<ViewModel>();
            }

            return selection.Where(IsValidViewModel);
        }

        public string QueryContextEntityStereoTypeHierarchy
        {
            get { return _queryContextEntityStereoTypeHierarchy; }
            internal set
            {
                if (_queryContextEntityStereoTypeHierarchy != value)
                {
                    _queryContextEntityStereoTypeHierarchy = value;
                    FirePropertyChanged("QueryContextEntityStereoTypeHierarchy");
                }
            }
        }

        public string QueryContextEntityTypeName
        {
            get { return _queryContextEntityTypeName; }
            internal set
            {
                if (_queryContextEntityTypeName != value)
                {
                    _queryContextEntityTypeName = value;
                    FirePropertyChanged("QueryContextEntityTypeName");
                }
            }
        }

        public void ClearAcceptedStereoTypeHierarchies()
        {
            _acceptedStereoTypeHierarchies.Clear();
        }

        /// <summary>
        /// Null or empty hierarchies are ignored and duplicates are skipped.
        /// </summary>
        public void AddAcceptedStereoTypeHierarchy(string stereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return;
            }

            if (!_acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
            {
                _acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
            }
        }

        /// <summary>
        /// Delegates to the IsValidStereoTypeHierarchy extension, called on this model.
        /// </summary>
        public bool IsStereoTypeHierarchyAccepted(string stereoTypeHierarchyToCheck)
        {
            return this.IsValidStereoTypeHierarchy(stereoTypeHierarchyToCheck);
        }

        /// <summary>
        /// Returns the live list, so changes a caller makes to it affect this model.
        /// </summary>
        public IList<string> GetAcceptedStereoTypeHierarchies()
        {
            return _acceptedStereoTypeHierarchies;
        }
	}
}
