#pragma warning disable CS8019 // not all using statements are neccessary depending on implementation
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
#pragma warning restore CS8019 // got this warning due to possible un-used using statements

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// View model for the SystemProcessStateMachineViewData.
    /// Also known as a SystemProcessStateMachineView.
    /// </summary>
    [ViewModel(typeof(SystemProcessStateMachineViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemProcessStateMachineViewModel : ValidatingViewModel
    {
        // Basic data
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        /// <summary>
        /// The collection is readonly and exposed only through StateMachineDiagrams, so changes go
        /// through CreateItemInStateMachineDiagrams, RemoveItemFromStateMachineDiagrams, AddChild
        /// or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SystemProcessStateMachineDiagramViewModel> _stateMachineDiagrams = new ViewModelCollection<SystemProcessStateMachineDiagramViewModel>();

        /// <summary>
        /// Replaced once in InitSubElements; the property has no setter, so bindings see the
        /// instance made in the constructor.
        /// </summary>
        private ObservableCompositeList _subElements = new ObservableCompositeList();
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;

        // --- Constructors ---
        /// <inheritdoc />
        public SystemProcessStateMachineViewModel()
        {
            // The wrappers are built over the backing collections once, so later changes to those
            // collections show through them without reassigning these properties.
            StateMachineDiagrams = new ReadOnlyObservableCollection<SystemProcessStateMachineDiagramViewModel>(_stateMachineDiagrams);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            // Sub-elements are built from AdditionalChildren, so that property has to be assigned
            // before this call or the composite list would wrap null.
            InitSubElements();

            // Observe children which don't implement IExtendableListViewModel
            ObserveChildren(_stateMachineDiagrams);
            // Only the diagram and additional-child collections are observed; the current element
            // state view is a single reference and is reported through its own property setter.
            ObserveChildren(_additionalChildren);
        }

        // --- Properties ---
         // Basic Data Properties

        /// <inheritdoc />
        public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.Other;

        /// <summary>
        /// Name of the component.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Ordinal string comparison; setting the same text again skips validation and
                // raises no notification.
                if (_name != value)
                {
                    // oldValue is not read after this point.
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Stereotype name of the component.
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
        /// Stereotype reference of the <see cref="Components.ProcessStateMachineComponent.StateComponents.SystemProcessStateMachine"/> component.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // Unlike the other setters, the new value is always stored and validated, even
                // when it equals the old one; only the change notification is guarded.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Ids that differ only in version count as unchanged, so no notification is raised
                // for them. Going from a non-null id to null goes to EqualsIgnoreVersion with
                // null, and its result decides whether listeners hear about it.
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// StateMachineDiagrams of the SystemProcessStateMachine.
        /// </summary>
        public ReadOnlyObservableCollection<SystemProcessStateMachineDiagramViewModel> StateMachineDiagrams { get; private set; }

        /// <summary>
        /// Creates a new <see cref="Components.ProcessStateMachineComponent.ProcessStateMachineDiagram"/> entity and adds it to the StateMachineDiagrams list.
        /// </summary>
        /// <param name="localInitialization">
        /// true: property values will be set by TypedInitialization with defaults. 
        /// false: property values must be set by the calling client.
        /// Recommended in ViewModel context: true. Default: false.
        /// </param>
        /// <returns>The new <see cref="SystemProcessStateMachineDiagramViewModel"/>.</returns>
        public SystemProcessStateMachineDiagramViewModel CreateItemInStateMachineDiagrams(bool localInitialization)
        {
            SystemProcessStateMachineDiagramViewModel result;
            // With localInitialization the new diagram is given this element's EntityId and this
            // view model as parent; otherwise the view model service sets it up against this
            // parent.
            if (localInitialization)
            {
                result = new SystemProcessStateMachineDiagramViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<SystemProcessStateMachineDiagramViewModel>(this);
            }
            // The diagram is added with this view model as owner, so the caller gets back an item
            // that is already in StateMachineDiagrams.
            _stateMachineDiagrams.Add(this, result);
            return result;
        }

        /// <summary>
        /// Validates all properties.
        /// </summary>
        protected override void Validate()
        {
            // Each property validator sets or clears its own entry, so running them all after any
            // single change keeps every validation entry current.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();

            ValidateStateMachineDiagrams();
            ValidateStereoTypeHierarchy();
            ValidateAdditionalChildren();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateCurrentElementStateView();
        }

        // --- Basic Data Validation ---

        /// <summary>
        /// Validates the <see cref="Name"/> property.
        /// </summary>
        private void ValidateName()
        {
            string errorMsg = null;
            SetValidationError(nameof(Name), errorMsg);
        }

        /// <summary>
        /// Validates the <see cref="StereoTypeName"/> property.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeName), errorMsg);
        }

        /// <summary>
        /// Validates the <see cref="StereoTypeId"/> property.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeId), errorMsg);
        }

        // --- ViewModel relations and children integration ---

        /// <summary>
        /// Gets the child view models.
        /// </summary>
        /// <returns>Child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_stateMachineDiagrams.Cast<ViewModel>());
            // May add null when no current element state view is set, because the field is added
            // without a null check.
            result.Add(_currentElementStateView);
            result.AddRange(_additionalChildren.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Adds the specified child to specified collection.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The child view model property name, which the specified view model should be added to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Property names are matched by exact string; a name that fits no case goes to the
            // base class.
            if (propertyName == nameof(StateMachineDiagrams))
            {
                _stateMachineDiagrams.Add((SystemProcessStateMachineDiagramViewModel)childViewModel);
            }
            else if (propertyName == nameof(CurrentElementStateView))
            {
                // Assigned straight to the field, so the property setter's Validate call and
                // change notification are skipped here.
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else if (propertyName == nameof(AdditionalChildren))
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent is set for every branch, including the one handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        // --- Database integration ---

        /// <summary>
        /// Copies the state data of the specified view data to this view model.
        /// This marks this view model as dirty.
        /// </summary>
        /// <param name="viewData">The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SystemProcessStateMachineViewData)viewData;
            // Each assignment goes through its property setter, so validation and change
            // notifications fire while the view data is copied in.
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            _stateMachineDiagrams.CopyFromViewDataCollection(this, data.StateMachineDiagrams);
            // An existing view model for the same view data is reused by the factory rather than
            // always being replaced; null view data clears the reference.
            CurrentElementStateView = data.CurrentElementStateView != null
                ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView)
                : null;
            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
        }

        /// <summary>
        /// Copies the state data to the specified view data of this view model.
        /// </summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Name, StereoTypeId and the diagrams go back into the view data; stereotype
            // name, hierarchy, current element state and additional children stay one-way from
            // view data to view model.
            var data = (SystemProcessStateMachineViewData)viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.StateMachineDiagrams = _stateMachineDiagrams.GetViewDataCollection<SystemProcessStateMachineDiagramViewData>();
        }

        /// <summary>
        /// Returns entity ids which are observed for changes triggered by any clients.
        /// </summary>
        /// <returns>Entity ids observed for changes triggered by any clients.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Either id may be null and is then skipped, so the sequence may be empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string errorMsg = null;

            SetValidationError(nameof(SubElementsSortCriteria), errorMsg);
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            // The tree shows only AdditionalChildren; diagrams and the current element state view
            // are not part of SubElements.
            subElements.AddList(AdditionalChildren);
            _subElements = subElements;
        }

        /// <summary>
        /// Gets SubElements defines a collection of this element's children to be displayed in a TreeView as presentable child elements.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Gets or sets the sorting criteria of this element's children to be displayed in a TreeView as presentable child elements.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // TreeViewSortCriteria is compared with !=, so a notification only fires when the
                // criteria actually change.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Gets or sets if the corresponding tree node of this element is expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        // --- Methods for relation management ---

        /// <summary>
        /// Removes specified item from the <see cref="StateMachineDiagrams"/> list.
        /// </summary>
        /// <param name="item">Item to be removed from the list.</param>
        public void RemoveItemFromStateMachineDiagrams(SystemProcessStateMachineDiagramViewModel item)
        {
            _stateMachineDiagrams.Remove(item);
        }

        /// <summary>
        /// Gets or sets the stereotype InheritanceHierarchy of the component.
        /// </summary>
        /// <remarks>
        /// This property is introduced only to support the overridden "StereotypeHierarchy" property in the model view.
        /// It is not really settable in the business, it is calculated field.
        /// </remarks>
        public string StereoTypeHierarchy
        {
            // Calls Validate like Name does, though StereoTypeName does not.
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Validates the <see cref="StereoTypeHierarchy"/> property.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorMsg);
        }

        /// <summary>
        /// Validates the <see cref="StateMachineDiagrams"/> property.
        /// </summary>
        private void ValidateStateMachineDiagrams()
        {
            string errorMsg = null;
            SetValidationError(nameof(StateMachineDiagrams), errorMsg);
        }

        /// <summary>
        /// Returns all children that are not specified as properties in the model.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Validates the <see cref="AdditionalChildren"/> property.
        /// </summary>
        private void ValidateAdditionalChildren()
        {
            string errorMsg = null;
            SetValidationError(nameof(AdditionalChildren), errorMsg);
        }

        /// <summary>
        /// A sub-element that informs the user about the currently selected element.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get => _currentElementStateView;
            private set
            {
                // Reference comparison means an equal but distinct instance still counts as a
                // change and gets re-parented.
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;
                    // Setting null skips parenting but still validates and notifies.
                    _currentElementStateView?.SetParentViewModel (this);
                    Validate();
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }

        /// <summary>
        /// Validates the <see cref="IsExpanded"/> property.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string errorMsg = null;

            SetValidationError(nameof(IsExpanded), errorMsg);
        }

        /// <summary>
        /// Validates the <see cref="CurrentElementStateView"/> property.
        /// </summary>
        private void ValidateCurrentElementStateView()
        {
            string errorMsg = null;

            SetValidationError(nameof(CurrentElementStateView), errorMsg);
        }
    }
}
#pragma warning restore CS8019
