/*
 * Holds the state shown for one class node as a view model that mirrors a ClassNodeClassViewData:
 * a name, stereotype details, flags, and seven child lists (attributes, class properties, methods,
 * delegates, events, extension points and enumerations). Data comes in through CopyFromViewData,
 * which runs the scalar values through their public setters and then refreshes each child list. It
 * goes back out through CopyToViewData, which writes a subset of the values and every child list
 * to the view data. Each child list is a private ViewModelCollection, changed by the
 * CreateItemIn…/RemoveItemFrom… pairs, AddChild and CopyFromViewData, and exposed through a
 * read-only observable wrapper built once in the constructor. Every scalar setter except
 * StereoTypeName reruns Validate over all properties before raising its change notification.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The attribute ties this view model to ClassNodeClassViewData, the type both copy methods
    /// cast their argument to; passing any other ViewData makes those casts throw
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ClassNodeClassViewData))]
    public class ClassNodeClassViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// May be null; GetObservedEntityIds yields it only when set, and its setter decides
        /// whether to notify by comparing ids with EqualsIgnoreVersion.
        /// </summary>
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        /// <summary>
        /// Each of the seven child lists is private and readonly; outside code reads it only
        /// through the matching wrapper property created in the constructor.
        /// </summary>
        private readonly ViewModelCollection<ClassNodeAttributeViewModel> _attributes = new ViewModelCollection<ClassNodeAttributeViewModel>();
        private readonly ViewModelCollection<ClassNodeClassPropertyViewModel> _classProperties = new ViewModelCollection<ClassNodeClassPropertyViewModel>();
        private readonly ViewModelCollection<ClassNodeMethodViewModel> _methods = new ViewModelCollection<ClassNodeMethodViewModel>();
        private readonly ViewModelCollection<ClassNodeDelegateViewModel> _delegates = new ViewModelCollection<ClassNodeDelegateViewModel>();
        private readonly ViewModelCollection<ClassNodeClassEventViewModel> _classEvents = new ViewModelCollection<ClassNodeClassEventViewModel>();
        private string _stereoTypeHierarchy;
        private readonly ViewModelCollection<ClassNodeClassExtensionPointViewModel> _classExtensionPoints = new ViewModelCollection<ClassNodeClassExtensionPointViewModel>();
        private readonly ViewModelCollection<ClassNodeEnumerationViewModel> _enumerations = new ViewModelCollection<ClassNodeEnumerationViewModel>();
        private string _assignedLanguage;
        /// <summary>
        /// Loaded by CopyFromViewData but not written back by CopyToViewData.
        /// </summary>
        private long? _stereoTypeCustomColor;

        public ClassNodeClassViewModel()
        {
            // A ReadOnlyObservableCollection is a live view of the list it wraps, so items added
            // or removed later appear in these properties without reassigning them.
            this.Attributes = new ReadOnlyObservableCollection<ClassNodeAttributeViewModel>(_attributes);
            this.ClassProperties = new ReadOnlyObservableCollection<ClassNodeClassPropertyViewModel>(_classProperties);
            this.Methods = new ReadOnlyObservableCollection<ClassNodeMethodViewModel>(_methods);
            this.Delegates = new ReadOnlyObservableCollection<ClassNodeDelegateViewModel>(_delegates);
            this.ClassEvents = new ReadOnlyObservableCollection<ClassNodeClassEventViewModel>(_classEvents);
            this.ClassExtensionPoints = new ReadOnlyObservableCollection<ClassNodeClassExtensionPointViewModel>(_classExtensionPoints);
            this.Enumerations = new ReadOnlyObservableCollection<ClassNodeEnumerationViewModel>(_enumerations);
            // Registers each list with the base class's ObserveChildren; a new child list needs
            // this call plus matching entries in GetChildren, AddChild and both copy methods to be
            // handled like the others.
            ObserveChildren(_attributes);
            ObserveChildren(_classProperties);
            ObserveChildren(_methods);
            ObserveChildren(_delegates);
            ObserveChildren(_classEvents);
            ObserveChildren(_classExtensionPoints);
            ObserveChildren(_enumerations);
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Strings compare by value here, so assigning the current name returns early
                // without revalidating or notifying; null and an empty string count as different.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate runs before the notification, so handlers reacting to "Name" see
                    // validation state already recomputed for the new value.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Internal, and unlike the other scalar setters it skips Validate; it only raises its
            // notification when the value differs.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Sets the id before the name, so handlers for the "StereoTypeId" notification run while
        /// StereoTypeName still holds the previous name.
        /// </summary>
        internal void SetStereoType(EntityId id, string name)
        {
            this.StereoTypeId = id;
            this.StereoTypeName = name;
        }

        public EntityId StereoTypeId
        {
            get
            {
               return _stereoTypeId;
            }
            set
            {
                // Unlike the other setters, the value is always stored and Validate always runs,
                // even when the same id is assigned again.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                this.Validate();
                // Notifies when the id goes from null to non-null, or from non-null to an id that
                // EqualsIgnoreVersion does not accept as equal; an id it accepts as equal is
                // stored with no notification, and null over null raises nothing.
                if ((null == oldValue && null != _stereoTypeId) || (null != oldValue && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Wrapper over _attributes, assigned once in the constructor; the private setter keeps
        /// callers from swapping it out.
        /// </summary>
        public ReadOnlyObservableCollection<ClassNodeAttributeViewModel> Attributes { get; private set; }

        /// <summary>
        /// Adds and returns a new attribute child. When localInitialization is true, the child is
        /// constructed here and given this node's EntityId and this as parent via InitNew. When
        /// false, ViewModelService.InitViewModel builds it for this parent and InitNew is skipped.
        /// In both cases it goes into _attributes through the Add overload that takes this as
        /// owner.
        /// </summary>
        public ClassNodeAttributeViewModel CreateItemInAttributes(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeAttributeViewModel() : ViewModelService.InitViewModel<ClassNodeAttributeViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _attributes.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Counterpart of CreateItemInAttributes; removal goes straight to the private list, and
        /// the Attributes wrapper reflects it.
        /// </summary>
        public void RemoveItemFromAttributes(ClassNodeAttributeViewModel item)
        {
            _attributes.Remove(item);
        }
        
        public ReadOnlyObservableCollection<ClassNodeClassPropertyViewModel> ClassProperties { get; private set; }

        /// <summary>
        /// Same two ways of creating a child as CreateItemInAttributes, for the class-property
        /// list.
        /// </summary>
        public ClassNodeClassPropertyViewModel CreateItemInClassProperties(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeClassPropertyViewModel() : ViewModelService.InitViewModel<ClassNodeClassPropertyViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _classProperties.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromClassProperties(ClassNodeClassPropertyViewModel item)
        {
            _classProperties.Remove(item);
        }
        
        public ReadOnlyObservableCollection<ClassNodeMethodViewModel> Methods { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInAttributes, for methods.
        /// </summary>
        public ClassNodeMethodViewModel CreateItemInMethods(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeMethodViewModel() : ViewModelService.InitViewModel<ClassNodeMethodViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _methods.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromMethods(ClassNodeMethodViewModel item)
        {
            _methods.Remove(item);
        }
        
        public ReadOnlyObservableCollection<ClassNodeDelegateViewModel> Delegates { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInAttributes, for delegates.
        /// </summary>
        public ClassNodeDelegateViewModel CreateItemInDelegates(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeDelegateViewModel() : ViewModelService.InitViewModel<ClassNodeDelegateViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _delegates.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromDelegates(ClassNodeDelegateViewModel item)
        {
            _delegates.Remove(item);
        }
        
        public ReadOnlyObservableCollection<ClassNodeClassEventViewModel> ClassEvents { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInAttributes, for class events.
        /// </summary>
        public ClassNodeClassEventViewModel CreateItemInClassEvents(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeClassEventViewModel() : ViewModelService.InitViewModel<ClassNodeClassEventViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _classEvents.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromClassEvents(ClassNodeClassEventViewModel item)
        {
            _classEvents.Remove(item);
        }
        
        /// <summary>
        /// Reruns every property's check, not just the one that changed, so any setter refreshes
        /// the error state of all fourteen entries: seven scalar properties and seven child lists.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateAttributes();
            this.ValidateClassProperties();
            this.ValidateMethods();
            this.ValidateDelegates();
            this.ValidateClassEvents();
            this.ValidateIsQueryOnly();
            this.ValidateClassExtensionPoints();
            this.ValidateStereoTypeHierarchy();
            this.ValidateEnumerations();
            this.ValidateAssignedLanguage();
            this.ValidateStereoTypeCustomColor();
        }

        /// <summary>
        /// Each Validate… helper has this shape: build an error message, then pass it to
        /// SetValidationError under the property's name. Here the message is always null; a rule
        /// for Name would assign errorMessage before the call.
        /// </summary>
        private void ValidateName()
        {
            String errorMessage = null;
            this.SetValidationError("Name", errorMessage);
        }
        private void ValidateStereoTypeName()
        {
            String errorMessage = null;
            this.SetValidationError("StereoTypeName", errorMessage);
        }
        private void ValidateStereoTypeId()
        {
            String errorMessage = null;
            this.SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Returns the base class's children followed by every item of the seven lists in a fixed
        /// order: attributes, class properties, methods, delegates, events, extension points,
        /// enumerations. For example, two attributes and one method give the base entries, then
        /// those two attributes, then the method.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.AddRange(_attributes.Cast<ViewModel>());
            childViewModels.AddRange(_classProperties.Cast<ViewModel>());
            childViewModels.AddRange(_methods.Cast<ViewModel>());
            childViewModels.AddRange(_delegates.Cast<ViewModel>());
            childViewModels.AddRange(_classEvents.Cast<ViewModel>());
            childViewModels.AddRange(_classExtensionPoints.Cast<ViewModel>());
            childViewModels.AddRange(_enumerations.Cast<ViewModel>());
            return childViewModels;
        }

        /// <summary>
        /// Routes a child by the name of the property it belongs to; the names match the public
        /// collection properties. The cast throws InvalidCastException if the child's type does not
        /// fit the named list. Unlike CreateItemIn…, this uses the Add overload without an owner,
        /// and the parent link is set afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Attributes":
                    _attributes.Add((ClassNodeAttributeViewModel)childViewModel);
                    break;
                case "ClassProperties":
                    _classProperties.Add((ClassNodeClassPropertyViewModel)childViewModel);
                    break;
                case "Methods":
                    _methods.Add((ClassNodeMethodViewModel)childViewModel);
                    break;
                case "Delegates":
                    _delegates.Add((ClassNodeDelegateViewModel)childViewModel);
                    break;
                case "ClassEvents":
                    _classEvents.Add((ClassNodeClassEventViewModel)childViewModel);
                    break;
                case "ClassExtensionPoints":
                    _classExtensionPoints.Add((ClassNodeClassExtensionPointViewModel)childViewModel);
                    break;
                case "Enumerations":
                    _enumerations.Add((ClassNodeEnumerationViewModel)childViewModel);
                    break;
                default:
                    // Property names not matched above are handed to the base implementation.
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after every branch, including the base default, so each child added this way
            // ends up with this view model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #region CopyFromViewData/CopyToViewData

        /// <summary>
        /// Scalars are assigned through the properties, so each differing value triggers Validate
        /// and a change notification, and StereoTypeId is revalidated even when unchanged. The
        /// lists are then refreshed from the view data's collections, with this as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var classViewData = (ClassNodeClassViewData)viewData;
            this.Name = classViewData.Name;
            this.StereoTypeName = classViewData.StereoTypeName;
            this.StereoTypeId = classViewData.StereoTypeId;
            this.IsQueryOnly = classViewData.IsQueryOnly;
            this.StereoTypeHierarchy = classViewData.StereoTypeHierarchy;
            this.AssignedLanguage = classViewData.AssignedLanguage;
            this.StereoTypeCustomColor = classViewData.StereoTypeCustomColor;
            // Lists are refreshed after all scalars, so handlers for the scalar notifications
            // raised above still see the previous child items.
            _attributes.CopyFromViewDataCollection(this, classViewData.Attributes);
            _classProperties.CopyFromViewDataCollection(this, classViewData.ClassProperties);
            _methods.CopyFromViewDataCollection(this, classViewData.Methods);
            _delegates.CopyFromViewDataCollection(this, classViewData.Delegates);
            _classEvents.CopyFromViewDataCollection(this, classViewData.ClassEvents);
            _classExtensionPoints.CopyFromViewDataCollection(this, classViewData.ClassExtensionPoints);
            _enumerations.CopyFromViewDataCollection(this, classViewData.Enumerations);
        }

        /// <summary>
        /// Writes the name, stereotype id, the seven lists, IsQueryOnly and AssignedLanguage.
        /// StereoTypeName, StereoTypeHierarchy and StereoTypeCustomColor are read in
        /// CopyFromViewData but left untouched on the view data here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var classViewData = (ClassNodeClassViewData)viewData;
            classViewData.Name = this.Name;
            classViewData.StereoTypeId = this.StereoTypeId;
            // Each list property on the view data receives whatever GetViewDataCollection returns
            // for the matching child list.
            classViewData.Attributes = _attributes.GetViewDataCollection<ClassNodeAttributeViewData>();
            classViewData.ClassProperties = _classProperties.GetViewDataCollection<ClassNodeClassPropertyViewData>();
            classViewData.Methods = _methods.GetViewDataCollection<ClassNodeMethodViewData>();
            classViewData.Delegates = _delegates.GetViewDataCollection<ClassNodeDelegateViewData>();
            classViewData.ClassEvents = _classEvents.GetViewDataCollection<ClassNodeClassEventViewData>();
            classViewData.ClassExtensionPoints = _classExtensionPoints.GetViewDataCollection<ClassNodeClassExtensionPointViewData>();
            classViewData.Enumerations = _enumerations.GetViewDataCollection<ClassNodeEnumerationViewData>();
            classViewData.IsQueryOnly = this.IsQueryOnly;
            classViewData.AssignedLanguage = this.AssignedLanguage;
        }

        /// <summary>
        /// An iterator, so the ids are read when the sequence is enumerated, not when the method is
        /// called. It yields zero, one or two ids: this node's EntityId, then the stereotype id,
        /// each skipped when null. With no EntityId but a stereotype set, it yields only the
        /// stereotype id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (this.StereoTypeId != null)
                yield return this.StereoTypeId;
        }
        #endregion

        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                // Same early-return rule as Name: only a real flip of the flag validates and
                // notifies.
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        /// <summary>
        /// Always passes a null message, like the other Validate… helpers.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
            String errorMessage = null;
            this.SetValidationError("IsQueryOnly", errorMessage);
        }
        
        /// <summary>
        /// Wrapper over _classExtensionPoints; items arrive through
        /// CreateItemInClassExtensionPoints, AddChild or CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ClassNodeClassExtensionPointViewModel> ClassExtensionPoints { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInAttributes, for extension points.
        /// </summary>
        public ClassNodeClassExtensionPointViewModel CreateItemInClassExtensionPoints(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeClassExtensionPointViewModel() : ViewModelService.InitViewModel<ClassNodeClassExtensionPointViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _classExtensionPoints.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromClassExtensionPoints(ClassNodeClassExtensionPointViewModel item)
        {
            _classExtensionPoints.Remove(item);
        }
        
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Value comparison of strings: switching between null and an empty string counts
                // as a change and triggers Validate and a notification.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Passes a null message for StereoTypeHierarchy; the value is loaded from view data but
        /// not copied back.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            String errorMessage = null;
            this.SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        /// <summary>
        /// The list-level checks such as this one report under the collection's name, separately
        /// from any errors the child view models hold.
        /// </summary>
        private void ValidateAttributes()
        {
            String errorMessage = null;
            this.SetValidationError("Attributes", errorMessage);
        }

        private void ValidateMethods()
        {
            String errorMessage = null;
            this.SetValidationError("Methods", errorMessage);
        }

        private void ValidateDelegates()
        {
            String errorMessage = null;
            this.SetValidationError("Delegates", errorMessage);
        }

        private void ValidateClassEvents()
        {
            String errorMessage = null;
            this.SetValidationError("ClassEvents", errorMessage);
        }

        private void ValidateClassExtensionPoints()
        {
            String errorMessage = null;
            this.SetValidationError("ClassExtensionPoints", errorMessage);
        }

        private void ValidateClassProperties()
        {
            String errorMessage = null;
            this.SetValidationError("ClassProperties", errorMessage);
        }
        
        /// <summary>
        /// Wrapper over _enumerations, filled by CreateItemInEnumerations, AddChild or
        /// CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ClassNodeEnumerationViewModel> Enumerations { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInAttributes, for enumerations.
        /// </summary>
        public ClassNodeEnumerationViewModel CreateItemInEnumerations(bool localInitialization)
        {
            var viewModel = localInitialization ? new ClassNodeEnumerationViewModel() : ViewModelService.InitViewModel<ClassNodeEnumerationViewModel>(this);
            if (localInitialization) viewModel.InitNew(this.EntityId, this);
            _enumerations.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromEnumerations(ClassNodeEnumerationViewModel item)
        {
            _enumerations.Remove(item);
        }

        private void ValidateEnumerations()
        {
            String errorMessage = null;
            this.SetValidationError("Enumerations", errorMessage);
        }
        
        public string AssignedLanguage
        {
            get
            {
                return _assignedLanguage;
            }
            set
            {
                // Same early-return rule as Name; unlike StereoTypeHierarchy, this value is
                // written back by CopyToViewData.
                if (_assignedLanguage != value)
                {
                    var oldValue = _assignedLanguage;
                    _assignedLanguage = value;
                    this.Validate();
                    this.FirePropertyChanged("AssignedLanguage");
                }
            }
        }

        private void ValidateAssignedLanguage()
        {
            String errorMessage = null;
            this.SetValidationError("AssignedLanguage", errorMessage);
        }
        
        public long? StereoTypeCustomColor
        {
            get
            {
                return _stereoTypeCustomColor;
            }
            set
            {
                // Lifted comparison on long?: a value against null counts as a change, but two
                // nulls do not. For example, 5 → null validates and notifies, while null → null
                // returns early.
                if (_stereoTypeCustomColor != value)
                {
                    var oldValue = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

        /// <summary>
        /// Passes a null message, so no range or format rule is applied to the color value here.
        /// </summary>
        private void ValidateStereoTypeCustomColor()
        {
            String errorMessage = null;
            this.SetValidationError("StereoTypeCustomColor", errorMessage);
        }
    }
}
