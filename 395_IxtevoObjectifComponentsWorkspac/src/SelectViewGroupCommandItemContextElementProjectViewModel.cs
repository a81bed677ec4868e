/*
 * Models one project node of a context-element selection tree: scalar fields come from the server
 * view data, and three child collections (packages, activities and REST API configurations) are
 * exposed read-only and merged into SubElements for display. CopyFromViewData fills the properties
 * through their setters, reloads the three collections and then rebuilds SubElements, so
 * SubElements stays null until the first copy. Only Name and ShortName flow back out through
 * CopyToViewData. GetChildren and AddChild route children by collection, and GetObservedEntityIds
 * reports the project's own id and its stereotype id for change observation.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Represents a project in the context element tree for view group selection.
    /// </summary>
    [ViewModel(typeof(SelectViewGroupCommandItemContextElementProjectViewData))]
    public class SelectViewGroupCommandItemContextElementProjectViewModel : ValidatingViewModel
    {
        private string _name;
        private string _shortName;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Private, mutable backing collections; outside code sees them only through the read-only
        /// wrappers built in the constructor, and changes them only through AddChild or
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ViewModel> _activities = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ViewModel> _restApiConfigurations = new ViewModelCollection<ViewModel>();
        private bool _isExpanded;
        /// <summary>
        /// Starts at Name; only the property setter changes it, and nothing shown here applies it
        /// to SubElements.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        /// <summary>
        /// Null until InitSubElements runs from CopyFromViewData; each later copy replaces it with
        /// a new instance.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Gets or sets whether the project is expanded in the tree.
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

        /// <summary>
        /// Gets or sets the name of the project.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate runs before the change notification, so the validation state is
                    // already refreshed when listeners react to Name.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the short name of the project.
        /// </summary>
        public string ShortName
        {
            get { return _shortName; }
            set
            {
                if (_shortName != value)
                {
                    var oldValue = _shortName;
                    _shortName = value;
                    Validate();
                    FirePropertyChanged("ShortName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stereotype name of the project.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    // Unlike Name, ShortName and StereoTypeHierarchy, this setter does not re-run
                    // Validate.
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stereotype id of the project.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                // The field is replaced before the comparison, so an equal id with a different
                // version still becomes the stored instance, but no notification is raised for it.
                _stereoTypeId = value;
                // Raises only when the value goes from null to non-null, or when a non-null old id
                // differs from the new one ignoring version; for example, the same entity id with
                // a newer version updates the field silently.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stereotype hierarchy of the project.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Gets the packages contained in this project.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

        /// <summary>
        /// Gets the activities contained in this project.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> Activities { get; private set; }

        /// <summary>
        /// Gets the REST API configurations contained in this project.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> RestApiConfigurations { get; private set; }

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectViewGroupCommandItemContextElementProjectViewModel"/> class.
        /// </summary>
        public SelectViewGroupCommandItemContextElementProjectViewModel()
        {
            // ReadOnlyObservableCollection is a live view over the wrapped collection, so these
            // wrappers are built once and still reflect every later add or remove.
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
            Activities = new ReadOnlyObservableCollection<ViewModel>(_activities);
            RestApiConfigurations = new ReadOnlyObservableCollection<ViewModel>(_restApiConfigurations);
            ObserveChildren(_packages);
            ObserveChildren(_activities);
            ObserveChildren(_restApiConfigurations);
        }

        #endregion

        #region validation

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            // Every validator below passes a null error for its property name, so a Validate call
            // reports no errors for these ten properties.
            ValidateName();
            ValidateShortName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidatePackages();
            ValidateActivities();
            ValidateRestApiConfigurations();
            ValidateIsExpanded();
            ValidateSubElementsSortCriteria();
            // end of validation
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateShortName()
        {
            string error = null;
            SetValidationError("ShortName", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        private void ValidatePackages()
        {
            string error = null;
            SetValidationError("Packages", error);
        }

        private void ValidateActivities()
        {
            string error = null;
            SetValidationError("Activities", error);
        }

        private void ValidateRestApiConfigurations()
        {
            string error = null;
            SetValidationError("RestApiConfigurations", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Collect all children ViewModels
            List<ViewModel> children = base.GetChildren();
            // Appended after whatever the base class returns, in the order packages, activities,
            // REST API configurations.
            children.AddRange(from ViewModel vm in _packages select vm);
            children.AddRange(from ViewModel vm in _activities select vm);
            children.AddRange(from ViewModel vm in _restApiConfigurations select vm);
            return children;
        }

        /// <summary>
        /// Picks the target collection by comparing propertyName with the nameof of each collection
        /// property; an unknown name falls through to the base class, and SetParentViewModel is
        /// still called for it afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Add child to the correct collection based on its property name
            if (propertyName == nameof(Packages))
                _packages.Add(childViewModel);
            else if (propertyName == nameof(Activities))
                _activities.Add(childViewModel);
            else if (propertyName == nameof(RestApiConfigurations))
                _restApiConfigurations.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            // Set parent view model
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region implementation of ViewModel

        /// <summary>
        /// Copies data from viewData to this instance (from the server).
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (SelectViewGroupCommandItemContextElementProjectViewData)viewData;
            // Assigning through the setters means only changed values raise notifications, and
            // Name, ShortName and StereoTypeHierarchy also re-run Validate when they change.
            Name = vd.Name;
            ShortName = vd.ShortName;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;

            // These three collections are reloaded after the scalar properties, and
            // InitSubElements must come last so the composite list is built over their current
            // wrappers.
            _packages.CopyFromViewDataCollection(this, vd.Packages);
            _activities.CopyFromViewDataCollection(this, vd.Activities);
            _restApiConfigurations.CopyFromViewDataCollection(this, vd.RestApiConfigurations);
            InitSubElements();
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        private void InitSubElements()
        {
            // A fresh composite list is created on each call; the SubElements getter raises no
            // property change here, so a replaced instance is not announced by this class.
            _subElements = new ObservableCompositeList();
            // Activities are added first, then Packages, then RestApiConfigurations, which differs
            // from the order GetChildren uses.
            _subElements.AddList(Activities);
            _subElements.AddList(Packages);
            _subElements.AddList(RestApiConfigurations);
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Name and ShortName are written back; the stereotype fields and the three
            // collections are not copied to the view data.
            var vd = (SelectViewGroupCommandItemContextElementProjectViewData)viewData;
            vd.Name = Name;
            vd.ShortName = ShortName;
        }

        /// <summary>
        /// Determines the set of EntityIds that need to be observed for changes.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids: a project with its own EntityId and no stereotype
            // yields one, and with both set it yields EntityId first, then StereoTypeId.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void ValidateIsExpanded()
        {
            // default(string) is null, so this reports no error, the same as the validators above.
            var error = default(string);
            SetValidationError(nameof(IsExpanded), error);
        }

        private void ValidateSubElementsSortCriteria()
        {
            var error = default(string);
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }
        #endregion
    }
}
