/*
 * A view model for one pattern that mirrors a PatternViewData. It reads the name, the stereotype
 * fields, the hierarchy and two child collections from the view data, and writes back only the
 * name and the pattern compositions. Child view models are kept in two private writable
 * collections. Read-only wrappers expose them, and SubElements merges the wrappers for tree
 * display. Setters raise a property-changed notification only when the value really changes; the
 * Name and StereoTypeHierarchy setters also rerun Validate.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    /// <summary>
    /// Beschreibt Muster des Projektes
    /// </summary>
    [ViewModel(typeof(PatternViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class PatternViewModel : ValidatingViewModel
    {
		#region Fields
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private ObservableCompositeList _subElements;
		/// <summary>
		/// A new pattern sorts its tree children by name until SubElementsSortCriteria is set.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		private bool _isExpanded;
		private string _stereoTypeHierarchy;
		/// <summary>
		/// Both backing collections are created at field initialization, so the constructor can
		/// wrap them before anything else runs.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<PatternCompositionViewModel> _childPatternCompositions = new ViewModelCollection<PatternCompositionViewModel>();
		#endregion Fields

		#region Constructors
		public PatternViewModel()
		{
			// The read-only wrappers must exist before InitSubElements, because that method adds
			// these two properties to the composite list; calling it first would hand it null
			// lists.
			ChildPatternCompositions = new ReadOnlyObservableCollection<PatternCompositionViewModel>(_childPatternCompositions);
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			InitSubElements();

			ObserveChildren(_childPatternCompositions);
			ObserveChildren(_additionalChildren);
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Alle untergeordneten Elemente des Musters
		/// </summary>
		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		/// <summary>
		/// Builds SubElements from the two read-only wrappers, adding the compositions first and
		/// the additional children second.
		/// </summary>
		private void InitSubElements()
		{
			var list = new ObservableCompositeList();
			list.AddList(ChildPatternCompositions);
			list.AddList(AdditionalChildren);
			_subElements = list;
		}

		/// <summary>
		/// Name des Musters
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// String equality compares by value, so assigning the current name again skips
				// both validation and the notification.
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		/// <summary>
		/// StereoTyp
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// The setter is internal, so code outside the assembly can only read this value;
			// CopyFromViewData sets it when loading.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}
		/// <summary>
		/// Id des StereoTypen
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The field is always overwritten before the comparison. A change in version only,
				// with the same id, is stored without a notification. A change from null to an id
				// does raise one.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

            /// <summary>
            /// Runs all eight property checks in a fixed order; each one passes a null message to
            /// SetValidationError for its property name.
            /// </summary>
            protected override void Validate()
            {
                ValidateName();
                ValidateStereoTypeName();
                ValidateStereoTypeId();
                ValidateAdditionalChildren();
                ValidateSubElementsSortCriteria();
                ValidateIsExpanded();
                ValidateStereoTypeHierarchy();
                ValidateChildPatternCompositions();
            }

            private void ValidateName()
            {
                string message = null;
                SetValidationError(nameof(Name), message);
            }

            private void ValidateStereoTypeName()
            {
                string message = null;
                SetValidationError(nameof(StereoTypeName), message);
            }

            private void ValidateStereoTypeId()
            {
                string message = null;
                SetValidationError(nameof(StereoTypeId), message);
            }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Setting Name and
        /// StereoTypeHierarchy through their setters triggers Validate, and both collections are
        /// filled with this view model passed as the owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var pvd = (PatternViewData)viewData;
            this.Name = pvd.Name;
            this.StereoTypeName = pvd.StereoTypeName;
            this.StereoTypeId = pvd.StereoTypeId;
            this.StereoTypeHierarchy = pvd.StereoTypeHierarchy;
            _childPatternCompositions.CopyFromViewDataCollection(this, pvd.ChildPatternCompositions);
            _additionalChildren.CopyFromViewDataCollection(this, pvd.AdditionalChildren);
        }

        /// <summary>
        /// Writes back only Name and the pattern compositions. StereoTypeName, StereoTypeId,
        /// StereoTypeHierarchy and AdditionalChildren are not copied into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var pvd = (PatternViewData)viewData;
            pvd.Name = this.Name;
            pvd.ChildPatternCompositions = _childPatternCompositions.GetViewDataCollection<PatternCompositionViewData>();
        }

        /// <summary>
        /// Yields zero, one or two ids: the pattern's own EntityId first, then the stereotype id,
        /// skipping either when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
        }
    
        /// <summary>
        /// Untergeordnete Muster und Patternsysteme
        /// </summary>
		
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		/// <summary>
		/// Returns the base class children first, then the compositions, then the additional
		/// children.
		/// </summary>
		protected override List<RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_childPatternCompositions.Cast<RiaFramework.RiaViewModel.ViewModel>());
			children.AddRange(_additionalChildren.Cast<RiaFramework.RiaViewModel.ViewModel>());
			return children;
		}

		/// <summary>
		/// Picks the target collection by property name. A child added under
		/// ChildPatternCompositions must be a PatternCompositionViewModel, or the cast throws.
		/// </summary>
		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ChildPatternCompositions))
			{
				_childPatternCompositions.Add((PatternCompositionViewModel)childViewModel);
			}
            else if (propertyName == nameof(AdditionalChildren))
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
            // Runs after every branch, including the base fallback, so each added child gets this
            // pattern as its parent.
            childViewModel.SetParentViewModel(this);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;
            SetValidationError(nameof(SubElementsSortCriteria), message);
        }

        private void ValidateIsExpanded()
        {
            string message = null;
            SetValidationError(nameof(IsExpanded), message);
        }
		/// <summary>
        /// Sortierung innerhalb des TreeView
        /// </summary>
        
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
            {
                return _subElementsSortCriteria;
            }
            // Unlike Name, changing the sort criteria does not rerun Validate.
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
					FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
		}
        /// <summary>
        /// Ist der Knoten im TreeView expandiert?
        /// </summary>
        
		public bool IsExpanded
		{
			get
            {
                return _isExpanded;
            }
            // Holds tree expansion state only; it is neither read from nor written to the view
            // data.
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
					FirePropertyChanged(nameof(IsExpanded));
                }
            }
		}
		/// <summary>
		/// Hierarchie des StereoTypen
		/// </summary>
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			// This setter is public, unlike the other stereotype setters, and it revalidates after
			// every real change.
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}

            private void ValidateStereoTypeHierarchy()
            {
                string message = null;
                SetValidationError(nameof(StereoTypeHierarchy), message);
            }
		#endregion Properties

        #region Association ChildPatternCompositions Implementation
		public ReadOnlyObservableCollection<PatternCompositionViewModel> ChildPatternCompositions { get; private set; }
		/// <summary>
		/// With localInitialization true, the item is built directly and initialized with this
		/// pattern's EntityId and this as parent. Otherwise ViewModelService creates it. Both paths
		/// add it through the overload that also receives this.
		/// </summary>
		public PatternCompositionViewModel CreateItemInChildPatternCompositions(bool localInitialization)
        {
			PatternCompositionViewModel item;
			if (localInitialization)
			{
				item = new PatternCompositionViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = RiaFramework.RiaViewModel.ViewModelService.InitViewModel<PatternCompositionViewModel>(this);
			}
            _childPatternCompositions.Add(this, item);
            return item;
        }

		/// <summary>
		/// Removes the item from the backing collection only. The read-only
		/// ChildPatternCompositions wrapper reflects the removal, because it reads from that same
		/// collection.
		/// </summary>
		public void RemoveItemFromChildPatternCompositions(PatternCompositionViewModel item)
        {
            _childPatternCompositions.Remove(item);
		}

            private void ValidateChildPatternCompositions()
            {
                string message = null;
                SetValidationError(nameof(ChildPatternCompositions), message);
            }
        #endregion Association ChildPatternCompositions Implementation

        #region Global Container AdditionalChildren Implementation

            /// <summary>
            /// Uses the same pattern as the other checks: a null message is passed for the
            /// AdditionalChildren property.
            /// </summary>
            private void ValidateAdditionalChildren()
            {
                string message = null;
                SetValidationError(nameof(AdditionalChildren), message);
            }
        #endregion Global Container AdditionalChildren Implementation
    }
}
