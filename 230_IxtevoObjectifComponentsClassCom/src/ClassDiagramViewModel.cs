using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Model that contains information about the ClassDiagram
    /// It is used as DataModel for the data table ClassDiagram
    /// </summary>
    [ViewModel(typeof(ClassDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic|SupportedExtendedViewModelCommandKind.Generic)]
    public class ClassDiagramViewModel : ViewModel
    {
        /// <summary>
        /// Context and main-menu commands both apply to this node, matching the
        /// ViewModelCommandSettings attribute on the class.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.ContextCommand | CommandExtensionKind.MainMenuCommand;
            }
        }

        private String _name;
        private String _stereoTypeName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// This initial list is replaced in InitSubElements, so the instance that exists after
        /// construction is the one built there.
        /// </summary>
        private ObservableCompositeList _subElements = new ObservableCompositeList();
        private TreeViewSortCriteria _subElementsSortCriteria;
        private Boolean _isExpanded;
        private String _stereoTypeHierarchy;
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private CurrentElementStateViewModel _currentElementStateView;

        public ClassDiagramViewModel()
        {
            
            // The read-only wrapper must exist before InitSubElements, which adds
            // AdditionalChildren to the composite list; the other order would add null.
            this.AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            this.InitSubElements();
        }

        /// <summary>
        /// initializes the _subElements collection
        /// since they are created only once, they must be inialized in the constructor.
        /// </summary>
        private void InitSubElements()
        {
            this._subElements = new ObservableCompositeList();
            // The composite list tracks the wrapper over _additionalChildren, so adding to or
            // clearing that backing collection shows up in SubElements with no extra notification.
            this._subElements.AddList(this.AdditionalChildren);

        }
    
        /// <summary>
        /// There is no setter, and InitSubElements runs only from the constructor, so bindings keep
        /// the same list instance for the life of the model.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// contains the current sort criteria for all sub elements
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (this._subElementsSortCriteria != value)
                {
                    this._subElementsSortCriteria = value;
                    this.FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public Boolean IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    this._isExpanded = value;
                    this.FirePropertyChanged("IsExpanded");
                }
            }

        }

        /// <summary>
        /// Stores the name
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Contains the Name of the Stereotype
        /// </summary>
        public String StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Contains the ID of the Stereotype used for this element
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Same rule as for the dialog's context id: the event is skipped when only the
                // version changes, or when null is replaced by null.
                EntityId oldVal = this._stereoTypeId;
                this._stereoTypeId = value;
                if (oldVal == null && _stereoTypeId != null || oldVal != null && !oldVal.EqualsIgnoreVersion(_stereoTypeId))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }


        /// <summary>
        /// Copy the values from the view data into this model.
        /// </summary>
        /// <param name="viewData">Source data for the view model</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ClassDiagramViewData instance = (ClassDiagramViewData)viewData;

            this.Name = instance.Name;
            this.StereoTypeName = instance.StereoTypeName;
            this.StereoTypeId = instance.StereoTypeId;

            // StereoTypeHierarchy is loaded with the other values but is not part of
            // GetObservedEntityIds; only the stereotype id is watched.
            this.StereoTypeHierarchy = instance.StereoTypeHierarchy;
            this.CurrentElementStateView = instance.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, instance.CurrentElementStateView) : null;
            // The collection is synchronised in place, without replacing it, because SubElements
            // and AdditionalChildren both wrap this same instance.
            this._additionalChildren.CopyFromViewDataCollection(this, instance.AdditionalChildren);
        }


        /// <summary>
        /// The stereotype entity is observed as well, so a change to it can refresh the name or
        /// hierarchy shown on this node.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


        /// <summary>
        /// contains the Hierarchy of all Stereotypes
        /// used for certain chapters during creation of new elements
        /// through wizard or commands on elements
        /// not used for elements with multiple stereotypes
        /// </summary>
        public String StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// containing the sub elements
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren
        {
            get;
            private set;
        }

        #region Viewmodel

        /// <summary>
        /// Returns the children of this parent ViewModel
        /// </summary>
        /// <returns>List of child ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // _currentElementStateView is added even when null, so the returned list can contain a
            // null entry.
            children.Add(_currentElementStateView);
            children.AddRange(_additionalChildren);
            return children;
        }

        /// <summary>
        /// Add a child (single out of a list)
        /// to the viewmodel with given property name
        /// </summary>
        /// <param name="childViewModel">the child ViewModel to add</param>
        /// <param name="propertyName">the property it is mapped to</param>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                case "CurrentElementStateView":
                    _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
                    break;
                case "AdditionalChildren":
                    // Adding to the backing collection flows through the read-only wrapper into
                    // SubElements.
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                if (this._currentElementStateView != value)
                {
                    this._currentElementStateView = value;
                    // The parent link is set only for a non-null value; assigning null just drops
                    // the reference.
                    if (_currentElementStateView != null) this._currentElementStateView.SetParentViewModel(this);
                    this.FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
        #endregion

    }

}
