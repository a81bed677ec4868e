/*
 * Presents a value stream as a tree node whose only sub-element is its linked project.
 * CopyFromViewData copies the identifying strings and the stereotype reference, then resolves the
 * linked project through ViewModelFactory. It then refills the private project list that the
 * constructor placed inside SubElements, so a view bound to SubElements sees zero or one child.
 * The linked project is also reported as a child through GetChildren and can arrive through
 * AddChild. The observed entity IDs are the node's own ID and its stereotype ID, each one only
 * when it is set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    [ViewModel(typeof(OrganizationBrowserViewDatas.ValueStreamViewData))]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
    public class ValueStreamViewModel : ViewModel
    {
        #region private backing fields

        private string _identifier;

        private string _name;

        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;
                    
        
		/// <summary>
		/// Backing list for SubElements. It holds at most the one linked project and is refilled on
		/// each CopyFromViewData.
		/// </summary>
		private readonly ObservableCollection<OrganizationBrowserProjectViewModel> _valueStreamProjects = new ObservableCollection<OrganizationBrowserProjectViewModel>();
		private OrganizationBrowserProjectViewModel _valueStreamProject;
        /// <summary>
        /// Assigned once, by InitSubElements in the constructor, and exposed without a setter, so
        /// bindings keep the same instance.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Starts with the default (Unknown) ordering until the view changes it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        /// <summary>
        /// View state only: CopyFromViewData never sets this flag, so the expansion state is kept
        /// across refreshes from view data.
        /// </summary>
        private bool _isExpanded;
        #endregion

        #region public properties

        /// <summary>
        /// Model property Identifier
        /// </summary>
        public string Identifier
        {
            get { return _identifier; }
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        /// <summary>
        /// Model property Name
        /// </summary>
        public string Name
        {
            get { return _name; }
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
        /// Model property StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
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
        /// Model property StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The value is always stored, but the notification compares ignoring version. For
                // example, replacing null with an ID fires a notification, while replacing an ID
                // with another version of the same entity does not.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Model property StereoTypeHierarchy
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

		/// <summary>
		/// Model Linked element ValueStreamProject
		/// </summary>
		public OrganizationBrowserProjectViewModel ValueStreamProject
		{
			get { return _valueStreamProject; }
			private set
			{
				if (_valueStreamProject != value)
				{
					_valueStreamProject = value;

					// The parent is attached on every non-null assignment, so a project supplied
					// by the factory links back to this node.
					if (_valueStreamProject != null)
					{
						_valueStreamProject.SetParentViewModel(this);
					}

					FirePropertyChanged(nameof(ValueStreamProject));
				}
			}
		}

        /// <summary>
        /// Model Linked element SubElements
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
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

        #endregion

        #region constructor and destructor

        public ValueStreamViewModel()
        {
            InitSubElements();
        }

        #endregion

        #region methods

        private void InitSubElements()
        {
            // The composite wraps the readonly _valueStreamProjects, so later Clear and Add calls
            // on that list are what change SubElements.
            ObservableCompositeList vsSubElements = new ObservableCompositeList();
            vsSubElements.AddList(_valueStreamProjects);
            _subElements = vsSubElements;
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // The linked project is appended after the base children, which keeps it in the
            // framework's walk over children.
            children.Add(_valueStreamProject);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ValueStreamProject))
            {
                // Assigns the field directly, so no ValueStreamProject change is raised and
                // _valueStreamProjects is left untouched. SubElements shows the project only after
                // the next CopyFromViewData.
                _valueStreamProject = (OrganizationBrowserProjectViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set in both branches, including for children that the base class
            // handles.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copying ViewData values to the ViewModel
        /// </summary>
        /// <param name="viewData">ViewData supplying the values to copy</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            OrganizationBrowserViewDatas.ValueStreamViewData typedViewData = (OrganizationBrowserViewDatas.ValueStreamViewData)viewData;

            // These setters fire only on a real change, so copying the same data again raises no
            // notifications for these values.
            Identifier = typedViewData.Identifier;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;

			// GetOrCreate receives this node as owner. A null project in the view data clears the
			// link, and the setter attaches this node as parent otherwise.
			ValueStreamProject = (typedViewData.ValueStreamProject != null) ? ViewModelFactory.GetOrCreate<OrganizationBrowserProjectViewModel>(this, typedViewData.ValueStreamProject) : null;

			// Clearing first means view data without a project leaves SubElements empty. With a
			// project, the list ends up holding exactly that project.
			_valueStreamProjects.Clear();

			if (ValueStreamProject != null)
			{
				_valueStreamProjects.Add(ValueStreamProject);
			}
		}

        /// <summary>
        /// List of entity IDs observed by the ViewModel.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            {
                if (EntityId != null)
                {
                    yield return EntityId;
                }
            }
            {
                // Adds the stereotype to the observed set, so this method yields zero, one or two
                // IDs.
                if (StereoTypeId != null)
                {
                    yield return StereoTypeId;
                }
            }
        }

        #endregion
    }
}
