using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// View model of the organization element to be displayed in the 'Update template' panel.
    /// </summary>
    [ViewModel(typeof(UpdateTemplateOrgViewData))]
    public class UpdateTemplateOrgViewModel : ViewModel
    {
        /// <summary>
        /// Gets or sets the criterion for sorting the elements in the tree.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // Raising the change only when the value differs keeps a re-sort from being
                // triggered by assigning the same criterion again.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }
        /// <summary>
        /// Elements are sorted by name until a caller picks another criterion.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        /// <summary>
        /// Initializes the composite list of projects.
        /// </summary>
        private void InitProjectsAsCompositeList()
        {
            // The composite list wraps the read-only Projects view, so it follows later additions
            // to the backing collection without being rebuilt.
            _projectsAsCompositeList = new ObservableCompositeList();
            _projectsAsCompositeList.AddList(Projects);
        }

        /// <summary>
        /// Gets the composite list of projects.
        /// </summary>
        public ObservableCompositeList ProjectsAsCompositeList => _projectsAsCompositeList;
        private ObservableCompositeList _projectsAsCompositeList;

        /// <summary>
        /// Initializes the composite list of child organizations.
        /// </summary>
        private void InitChildOrganizationsAsCompositeList()
        {
            // Wraps ChildOrganizations, which must already exist; the constructor therefore
            // assigns the read-only collections before calling this.
            _childOrganizationsAsCompositeList = new ObservableCompositeList();
            _childOrganizationsAsCompositeList.AddList(ChildOrganizations);
        }

        /// <summary>
        /// Gets the composite list of child organizations.
        /// </summary>
        public ObservableCompositeList ChildOrganizationsAsCompositeList => _childOrganizationsAsCompositeList;
        private ObservableCompositeList _childOrganizationsAsCompositeList;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Strings are compared by value, so assigning an equal name raises no change
                // notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private string _name;

        /// <summary>
        /// Gets the stereotype hierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets if it is a template or not
        /// </summary>
        public bool IsTemplate
        {
            get => _isTemplate;
            internal set
            {
                if (_isTemplate != value)
                {
                    _isTemplate = value;
                    FirePropertyChanged(nameof(IsTemplate));
                }
            }
        }
        private bool _isTemplate;

        /// <summary>
        /// List with organizations as children.
        /// </summary>
        public ReadOnlyObservableCollection<UpdateTemplateOrgViewModel> ChildOrganizations { get; }
        private readonly ViewModelCollection<UpdateTemplateOrgViewModel> _childOrganizations = new ViewModelCollection<UpdateTemplateOrgViewModel>();

        /// <summary>
        /// List with projects as children.
        /// </summary>
        public ReadOnlyObservableCollection<UpdateTemplateProjectViewModel> Projects { get; }
        private readonly ViewModelCollection<UpdateTemplateProjectViewModel> _projects = new ViewModelCollection<UpdateTemplateProjectViewModel>();

        /// <summary>
        /// Initializes a new instance of <see cref="UpdateTemplateOrgViewModel"/>.
        /// </summary>
        public UpdateTemplateOrgViewModel()
        {
            // These wrappers must be created before the composite lists are initialised, or
            // AddList would receive null.
            ChildOrganizations = new ReadOnlyObservableCollection<UpdateTemplateOrgViewModel>(_childOrganizations);
            Projects = new ReadOnlyObservableCollection<UpdateTemplateProjectViewModel>(_projects);
            InitChildOrganizationsAsCompositeList();
            InitProjectsAsCompositeList();
        }

        /// <summary>
        /// Gets the children of the view model.
        /// </summary>
        /// <returns>All children.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, then child organisations, then projects; code that walks
            // the tree sees them in this order.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_childOrganizations.Cast<ViewModel>());
            children.AddRange(_projects.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Callback to add child elements
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name decides which collection receives the child, and the cast throws
            // if its type does not match that collection.
            if (propertyName == nameof(ChildOrganizations))
            {
                _childOrganizations.Add((UpdateTemplateOrgViewModel)childViewModel);
            }
            else if (propertyName == nameof(Projects))
            {
                _projects.Add((UpdateTemplateProjectViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set for every child, including those handed to the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UpdateTemplateOrgViewData data = (UpdateTemplateOrgViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            IsTemplate = data.IsTemplate;
            // Scalar fields are copied before the child collections, so the children are rebuilt
            // after this node already carries its own name and flags.
            _childOrganizations.CopyFromViewDataCollection(this, data.ChildOrganizations);
            _projects.CopyFromViewDataCollection(this, data.Projects);
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An instance with no entity yet observes nothing, so the enumeration is simply empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <inheritdoc/>
        public override bool IsManualRefreshDisabled => true;
    }
}
