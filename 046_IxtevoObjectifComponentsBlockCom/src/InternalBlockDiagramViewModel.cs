/*
 * Presents an internal block diagram as a view model for diagram and tree use, filled from
 * InternalBlockDiagramViewData by CopyFromViewData. The view data's additional children go into a
 * private collection. That collection is exposed read-only through AdditionalChildren and, through
 * that same wrapper, as the only list inside SubElements, so both show the same items. The
 * current-element-state child and the additional children arrive either through AddChild or
 * through the factory during copying, and GetChildren reports both. The observed entities are the
 * diagram's own id and its stereotype id.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic | Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class InternalBlockDiagramViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {
        #region Fields

        private System.String _name;
        private System.String _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        private System.String _stereoTypeHierarchy;
        /// <summary>
        /// Set either through the CurrentElementStateView setter or directly by AddChild, and
        /// included by GetChildren.
        /// </summary>
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel _currentElementStateView;

        #endregion

        public override Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                // Combines the Diagram and Tree flags, so command extensions of either kind are
                // accepted for this model.
                return Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind.Diagram | Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind.Tree;
            }
        }

        /// <summary>
        /// The constructor replaces this through InitSubElements, so the list created here is not
        /// the one SubElements returns.
        /// </summary>
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
        /// <summary>
        /// Backing store for the additional children; field initializers run before the constructor
        /// body, so it already exists when the read-only wrapper and SubElements are built on it.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalChildren = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

        /// <summary>
        /// The order matters: AdditionalChildren must be assigned before InitSubElements, which
        /// adds that property's value to the composite list; with the calls reversed, AddList would
        /// receive null.
        /// </summary>
        public InternalBlockDiagramViewModel()
        {
            this.AdditionalChildren = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(_additionalChildren);
            InitSubElements();
        }

        private void InitSubElements()
        {
            // A fresh composite holding one member list; the read-only wrapper is added rather
            // than a copy, so items later added to _additionalChildren also show up in
            // SubElements.
            var subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();

            subElements.AddList(this.AdditionalChildren);
            _subElements = subElements;
        }


        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// Only stored and announced here; nothing in this class reorders SubElements by it.
        /// </summary>
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }

            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;

                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;

                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public System.String Name
        {
            get
            {
                return _name;
            }

            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged("Name");
                }
            }
        }

        public System.String StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            // The field is always overwritten, but notification depends on identity ignoring
            // version: null to an id fires, and null to null never does. Replacing id A at one
            // version with A at another stores the new id without notifying when
            // EqualsIgnoreVersion reports them equal. Going from an id to null depends on what
            // EqualsIgnoreVersion returns for null.
            internal set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if ((oldValue == null) && (_stereoTypeId != null) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type; each scalar then
            // goes through its internal setter, so only values that differ raise notifications.
            var internalBlockDiagramViewData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramViewData)viewData;

            this.StereoTypeHierarchy = internalBlockDiagramViewData.StereoTypeHierarchy;
            this.Name = internalBlockDiagramViewData.Name;
            this.StereoTypeName = internalBlockDiagramViewData.StereoTypeName;
            this.StereoTypeId = internalBlockDiagramViewData.StereoTypeId;
            // A null state view in the data clears the child; otherwise the factory returns an
            // existing or new model for it, and the private setter makes this model its parent.
            this.CurrentElementStateView = internalBlockDiagramViewData.CurrentElementStateView != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel>(this, internalBlockDiagramViewData.CurrentElementStateView) : null;
            // The collection object is not replaced here, so the read-only wrapper and SubElements
            // keep referring to it while its contents are refreshed from the data's list.
            _additionalChildren.CopyFromViewDataCollection(this, internalBlockDiagramViewData.AdditionalChildren);
        }

        /// <summary>
        /// Yields zero, one or two ids: the model's own id, then the stereotype id, each skipped
        /// when null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null) 
            {
                yield return this.StereoTypeId;
            }
        }

        public System.String StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalChildren
        {
            get;
            private set;
        }

        /// <summary>
        /// Extends the base list with the current-element-state child followed by every additional
        /// child, in that order.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_currentElementStateView);
            children.AddRange(_additionalChildren.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());

            return children;
        }

        /// <summary>
        /// Routes a child by the property it belongs to. The state view replaces the field
        /// directly, with no change notification; additional children are appended; any other name
        /// goes to the base. The parent is set on all three routes.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, System.String propertyName)
        {
            if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel)childViewModel;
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

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }

            // Compares by reference, so assigning the same instance does nothing; a new non-null
            // instance gets this model as parent before the notification.
            private set
            {
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;

                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }

                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
    }
}
