/*
 * Represents a requirements diagram as a tree entry. It loads the name, stereotype and
 * current-state data from RequirementsDiagramViewData, and it exposes extra child view models
 * through a read-only AdditionalChildren collection that is also composed into SubElements. The
 * constructor must build AdditionalChildren before InitSubElements, because the composite list is
 * formed from that collection. Children enter either through CopyFromViewData or by name through
 * AddChild, and both routes make this object their parent. Only Name and StereoTypeId go back to
 * view data; tree state such as IsExpanded and the sort criteria stays on the view model.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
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
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

    /// <summary>
    /// Requirements diagram view model, the tree entry of a requirements diagram.
    /// </summary>
    [ViewModel(typeof(RequirementsDiagramViewData)),
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class RequirementsDiagramViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The flags are combined with bitwise or, so both Performer and DiagramController command
        /// extensions are accepted for this view model.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.Performer | 
                         CommandExtensionKind.DiagramController; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;

                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Settable only inside the assembly and, unlike Name, runs no validation pass before
            // its change event.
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
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Always stores and validates the new id, but raises the change event only when the
            // entity differs. Null to non-null fires, while an id for the same entity at another
            // version is stored without an event.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Replaced before the constructor returns by the list that InitSubElements builds.
        /// </summary>
        private ObservableCompositeList _subElements = new ObservableCompositeList();
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        private TreeViewSortCriteria _subElementsSortCriteria;
        /// <summary>
        /// Plain notifying property: it is not validated on set, and neither copy method touches
        /// it.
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
        /// Order matters here. _additionalChildren already exists from its field initializer, the
        /// read-only wrapper over it must exist before InitSubElements adds it to the composite
        /// list, and ObserveChildren then watches the same backing collection.
        /// </summary>
        public RequirementsDiagramViewModel()
        {
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
            ObserveChildren(_additionalChildren);
        }

        /// <summary>
        /// Builds the composite list over the read-only AdditionalChildren wrapper, which shows the
        /// live contents of _additionalChildren.
        /// </summary>
        private void InitSubElements()
        {
            var children = new ObservableCompositeList();
            children.AddList(AdditionalChildren);
            _subElements = children;
        }

        #endregion

        #region Copying

        /// <summary>
        /// The Name and StereoTypeHierarchy setters each run Validate. CurrentElementStateView is
        /// cleared when the data has none, and AdditionalChildren are copied last into the backing
        /// collection with this view model as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = ((RequirementsDiagramViewData)(viewData));
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            CurrentElementStateView = typedViewData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, typedViewData.CurrentElementStateView);
            _additionalChildren.CopyFromViewDataCollection(this, typedViewData.AdditionalChildren);
        }

        /// <summary>
        /// Writes back only Name and StereoTypeId; the stereotype name, hierarchy, current state
        /// and children are read from view data but never written to it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = ((RequirementsDiagramViewData)(viewData));
            typedViewData.Name = Name;
            typedViewData.StereoTypeId = StereoTypeId;
        }

        #endregion

        /// <summary>
        /// Every property validator runs on each call, and each passes a null message, so all eight
        /// property errors are cleared together.
        /// </summary>
        protected override void Validate()
        {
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

        /// <summary>
        /// Besides its own entity, the diagram also observes its stereotype entity whenever
        /// StereoTypeId is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null) yield return this.EntityId;
            if (this.StereoTypeId != null) yield return this.StereoTypeId;
        }

        private string _stereoTypeHierarchy;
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
        /// Read-only view of _additionalChildren, created in the constructor; callers cannot add to
        /// it, so additions go through AddChild or CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        
        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;
            
            SetValidationError("AdditionalChildren", errorMessage);
        }

        #region Handling child relationships

        /// <summary>
        /// Returns whatever the base class lists, followed by the current-state view and then the
        /// additional children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_currentElementStateView);
            children.AddRange(_additionalChildren);
            
            return children;
        }

        /// <summary>
        /// Matches child property names by literal string. CurrentElementStateView is set on the
        /// field without a change event, AdditionalChildren is appended, and any child is parented
        /// to this view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion

        private CurrentElementStateViewModel _currentElementStateView;

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            // The setter is private, so the value is only set from CopyFromViewData; a non-null
            // value gets this view model as parent before validation and the change event.
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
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
