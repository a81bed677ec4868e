/*
 * Keeps a goal diagram's view state in step with GoalDiagramViewData. CopyFromViewData pulls in
 * the name, the stereotype fields, the current element state and the extra child view models,
 * while CopyToViewData writes back only Name and StereoTypeId. Most setters run Validate before
 * raising their change notification, and each per-property validator passes a null message to
 * SetValidationError. Child view models sit in _additionalChildren, which is exposed read-only
 * through AdditionalChildren and fed into SubElements. GetChildren and AddChild route children by
 * property name and set this instance as their parent.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

    /// <summary>
    /// Goal diagram view model
    /// </summary>
    [ViewModel(typeof(GoalDiagramViewData)),
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class GoalDiagramViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Indicates in which contexts the command opportunities of this specific 
        /// viewmodel should be evaluated.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            // Both flags are combined, so command opportunities are evaluated in the performer
            // context as well as the diagram controller context.
            get { return CommandExtensionKind.Performer | 
                         CommandExtensionKind.DiagramController; }
        }

        private string _name;
        /// <summary>
        /// the name/leave empty for anonymous
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // An unchanged value returns early, so a binding that writes the same string
                // triggers neither Validate nor a notification.
                if (_name != value)
                {
                    _name = value;

                    // Validate runs before the notification, so listeners reacting to "Name"
                    // already see the validation state for the new value.
                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;
        /// <summary>
        /// the status of the goal declaration using stereotype
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The internal setter skips Validate and only notifies; in this class it is set from
            // CopyFromViewData.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;
        /// <summary>
        /// Defines the goal declaration kind from system point of view
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The new id is stored and validated on every call; only the notification depends
                // on the comparison below.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // A change from null to an id notifies, and null to null does not. Between two
                // ids, notification follows EqualsIgnoreVersion, so ids it treats as equal raise
                // nothing.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// This initial list is replaced in the constructor by InitSubElements, and the property
        /// has no setter or notification for that swap.
        /// </summary>
        private ObservableCompositeList _subElements = new ObservableCompositeList();
        /// <summary>
        /// the entites defining this goal
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        private TreeViewSortCriteria _subElementsSortCriteria;
        /// <summary>
        /// current applied sorting
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;

                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }


        private bool _isExpanded;
        /// <summary>
        /// flags that the view capsule should be in expanded state so the content
        /// within the capsule is visible when the capsule is selected by default.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;

                    FirePropertyChanged("IsExpanded");
                }
            }
        }


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GoalDiagramViewModel"/> class.
        /// </summary>
        public GoalDiagramViewModel()
        {
            // The wrapper must exist before InitSubElements runs, because that method adds
            // AdditionalChildren to the composite list and would otherwise pass null.
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
            // The mutable backing collection is passed here, not the read-only wrapper that
            // callers see.
            ObserveChildren(_additionalChildren);
        }

        private void InitSubElements()
        {
            var children = new ObservableCompositeList();
            // The read-only wrapper reflects every change to _additionalChildren, so children
            // added later through AddChild or CopyFromViewData reach SubElements without
            // rebuilding it.
            children.AddList(AdditionalChildren);
            _subElements = children;
        }

        #endregion

        #region Copying

        /// <summary>
        /// Updates the view model from the specified viewData instance.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <remarks>
        /// Relationships are not copied.
        /// Use AttachRelations for attaching.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when the view data is not a
            // GoalDiagramViewData.
            var typedViewData = ((GoalDiagramViewData)(viewData));
            // Values go through the property setters, so Name, StereoTypeId, StereoTypeHierarchy
            // and CurrentElementStateView each rerun Validate and may raise notifications during
            // the copy.
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            // A null state view in the data clears the child. Otherwise the factory returns an
            // existing or new view model with this instance as parent, and the setter then links
            // it back.
            CurrentElementStateView = typedViewData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, typedViewData.CurrentElementStateView);
            // The child collection is rebuilt from the view data's AdditionalChildren list, with
            // this instance passed as owner.
            _additionalChildren.CopyFromViewDataCollection(this, typedViewData.AdditionalChildren);
        }

        /// <summary>
        /// Copies the data from the view model to the specified view data instance.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = ((GoalDiagramViewData)(viewData));
            // Only Name and StereoTypeId flow back. StereoTypeName, StereoTypeHierarchy, the state
            // view and the extra children are copied in only.
            typedViewData.Name = Name;
            typedViewData.StereoTypeId = StereoTypeId;
        }

        #endregion

        /// <summary>
        /// Runs the validations of all properties.
        /// </summary>
        protected override void Validate()
        {
            // Each validator is called in this fixed order whenever a validating setter fires. For
            // example, setting Name produces eight SetValidationError calls, one per property
            // name.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateAdditionalChildren();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateCurrentElementStateView();
        }

        private void ValidateName()
        {
            string errorMessage = null;
           
            SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
           
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
           
            SetValidationError("StereoTypeId", errorMessage);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The ids are yielded lazily and null ids are skipped, so the sequence holds zero, one
            // or two entries.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.StereoTypeId != null) yield return this.StereoTypeId;
        }

        private string _stereoTypeHierarchy;
        /// <summary>
        /// the hierarchy of the goal declaration using stereotype
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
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

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        /// <summary>
        /// These are manually managed by the view model. If the programmer adds elements here,
        /// he'll need to implement add/remove observing methods.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        
        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;
            
            SetValidationError("AdditionalChildren", errorMessage);
        }

        #region Handling child relationships

        protected override List<ViewModel> GetChildren()
        {
            // The base list is extended, not replaced: first the state view, then every additional
            // child in collection order.
            var children = base.GetChildren();
            children.Add(_currentElementStateView);
            children.AddRange(_additionalChildren);
            
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routing depends on the exact property name string, so renaming a property requires
            // updating this literal too.
            if (propertyName == "CurrentElementStateView")
            {
                // The field is assigned directly, bypassing the setter, so this path runs neither
                // Validate nor a change notification.
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else if (propertyName == "AdditionalChildren")
            {
                // The child goes into the backing collection, so it appears in AdditionalChildren
                // and, through the wrapper, in SubElements.
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set after each branch, including children handed to the base
            // class.
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        private CurrentElementStateViewModel _currentElementStateView;

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    // Only a non-null new view is re-parented. The previous view's parent link is
                    // left as it was.
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    // Validation and notification follow the assignment, so listeners see the new
                    // child already attached to this parent.
                    Validate();

                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string errorMessage = null;
            
            SetValidationError("SubElementsSortCriteria", errorMessage);
        }

        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            
            SetValidationError("IsExpanded", errorMessage);
        }

        private void ValidateCurrentElementStateView()
        {
            string errorMessage = null;
            
            SetValidationError("CurrentElementStateView", errorMessage);
        }

    }
}
