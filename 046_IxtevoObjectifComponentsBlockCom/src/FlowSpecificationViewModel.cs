using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// View model for a flow specification containing flow properties.
    /// </summary>
    [ViewModel(typeof(FlowSpecificationViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic
                              | SupportedExtendedViewModelCommandKind.Generic
                              | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class FlowSpecificationViewModel : ViewModel
    {
        private readonly ViewModelCollection<FlowPropertyViewModel> _flowProperties = new ViewModelCollection<FlowPropertyViewModel>();

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private ObservableCompositeList _subElements;
        private bool _isExpanded;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;

        /// <summary>
        /// Initializes a new instance of <see cref="FlowSpecificationViewModel"/>.
        /// </summary>
        public FlowSpecificationViewModel()
        {
            // FlowProperties must be created before InitSubElements, which adds it to the
            // composite list; swapping the order would hand a null list to AddList.
            FlowProperties = new ReadOnlyObservableCollection<FlowPropertyViewModel>(_flowProperties);
            InitSubElements();
        }

        private void InitSubElements()
        {
            var combinedList = new ObservableCompositeList();
            // The composite wraps the read-only view, so later changes to _flowProperties appear
            // in SubElements without rebuilding it.
            combinedList.AddList(FlowProperties);
            _subElements = combinedList;
        }

        /// <summary>
        /// Gets the composite list of sub-elements (FlowProperties).
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// Name of flow specification.
        /// Read-only property.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Indicates whether the node is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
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
        /// The name of stereo type to display.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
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
        /// The id of the stereo type used for selection.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Compares ignoring version, so a new version of the same stereotype raises no
                // change event. The field is stored before the check, so the new instance is kept
                // even when no event fires. A change from non-null to null reaches
                // EqualsIgnoreVersion with a null argument.
                if (oldValue == null && _stereoTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>Reads the contents of the supplied ViewData into this ViewModel.</summary>
        /// <param name="viewData">The ViewData where the contents are read from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var flowSpecificationView = (FlowSpecificationViewData) viewData;

            Name = flowSpecificationView.Name;
            StereoTypeName = flowSpecificationView.StereoTypeName;
            StereoTypeId = flowSpecificationView.StereoTypeId;
            StereoTypeHierarchy = flowSpecificationView.StereoTypeHierarchy;
            // The collection is synchronised from the view data in place rather than replaced, so
            // bindings to FlowProperties and SubElements stay attached.
            _flowProperties.CopyFromViewDataCollection(this,
                                                       flowSpecificationView.FlowProperties);

            // A null state view in the view data clears the child; otherwise the factory may
            // return an existing instance, and the setter skips the change event when it is the
            // same reference.
            CurrentElementStateView = flowSpecificationView.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, flowSpecificationView.CurrentElementStateView) : null;
        }

        /// <summary>
        /// Gets the associated entity ids of the instance.
        /// Returns the set of associated EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Both the element and its stereotype are observed, so a change to either one
            // refreshes this view model.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Gets the collection of child view datas.
        /// </summary>
        public ReadOnlyObservableCollection<FlowPropertyViewModel> FlowProperties { get; private set; }

        /// <summary>
        /// Get all child ViewModels which are a part of the ViewModel.
        /// </summary>
        /// <returns>the child ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_flowProperties.Cast<ViewModel>());
            // Added even when null, so callers of GetChildren may receive a null entry.
            children.Add(_currentElementStateView);

            return children;
        }

        /// <summary>
        /// Add a child viewmodel to the viewmodel.
        /// </summary>
        /// <param name="childViewModel">the child viewmodel to add.</param>
        /// <param name="propertyName">The name of the child viewmodel collection to which the child is added.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(FlowProperties):
                    _flowProperties.Add((FlowPropertyViewModel)childViewModel);
                    break;
                case nameof(CurrentElementStateView):
                    // Assigns the field directly, bypassing the setter, so no change event fires;
                    // the parent is set after the switch.
                    _currentElementStateView = (CurrentElementStateViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs for every property name, including ones handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The stereo type hierarchy to be visualized in the list view.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy == value)
                {
                    return;
                }

                _stereoTypeHierarchy = value;
                FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
        }

        /// <summary>
        /// This viewmodel holds information about insight validations of the current element.
        /// Additionally it comes with information about child elements.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get => _currentElementStateView;
            private set
            {
                // Reference comparison, so an equal but separate instance still replaces the
                // current one and re-parents it.
                if (ReferenceEquals(_currentElementStateView, value))
                {
                    return;
                }
                _currentElementStateView = value;
                _currentElementStateView?.SetParentViewModel(this);
                FirePropertyChanged(nameof(CurrentElementStateView));
            }
        }
    }
}
