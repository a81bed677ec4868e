using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// View model for one node in the organization picker tree; each node holds its child
    /// organizations as view models of the same type, so the tree can nest to any depth.
    /// </summary>
    [ViewModel(typeof(SelectOrganizationViewData))]
    public class SelectOrganizationViewModel : ViewModel
    {
        #region Fields
        
        private ObservableCompositeList _subElements;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        /// <summary>
        /// Owned by this node and filled only through CopyFromViewData and AddChild; outside code
        /// sees it through the read-only ChildOrganizations wrapper.
        /// </summary>
        private readonly ViewModelCollection<SelectOrganizationViewModel> _childOrganizations = new ViewModelCollection<SelectOrganizationViewModel>();
        
        #endregion

        #region Properties

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged();
                }
            }
        }

        #endregion
        #region Methodes
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectOrganizationViewModel"/> class.
        /// </summary>
        public SelectOrganizationViewModel()
        {
            // The wrapper must exist before InitSubElements runs, because that method registers
            // ChildOrganizations with the composite list; a null here would be added to
            // SubElements.
            ChildOrganizations = new ReadOnlyObservableCollection<SelectOrganizationViewModel>(_childOrganizations);

            InitSubElements();
        }

        private void InitSubElements()
        {
            // SubElements is what the tree binds to for children, so any further child list has to
            // be added here as well or it will not show in the tree.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ChildOrganizations);
        }

        #endregion

        #region ViewModel Specific Properties

        /// <summary>
        /// Property SubElements which is a ReadOnlyObservableCollection
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Property Name which is a String
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Property StereoTypeName which is a String
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Property StereoTypeId which is a EntityId
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The field is written before the comparison, so the new value is stored even when
                // no change is reported.
                var oldValue = _stereoTypeId; _stereoTypeId = value;
                // Ids are compared ignoring version, so a new version of the same stereotype
                // raises no change. Setting null over a non-null id raises a change; null over
                // null does not.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Property StereoTypeHierarchy which is a String
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged();
                }
            }
        }


        /// <summary>
        /// Method CopyFromViewData. Is invoked by the framework to copy properties / children from the ViewData to the ViewModel. To be overriden by each viewModel if it has an associated ViewData.
        /// </summary>
        /// <param name="viewData">The ViewData to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the framework passes view data of another type, so this model
            // must stay paired with SelectOrganizationViewData through the attribute on the class.
            var viewDataOfThisViewModelType = (SelectOrganizationViewData)viewData;
            Name = viewDataOfThisViewModelType.Name;
            StereoTypeName = viewDataOfThisViewModelType.StereoTypeName;
            StereoTypeId = viewDataOfThisViewModelType.StereoTypeId;
            StereoTypeHierarchy = viewDataOfThisViewModelType.StereoTypeHierarchy;
            // Children are rebuilt from the view data with this node passed as the parent, so
            // nested organizations copy down the tree one level per call.
            _childOrganizations.CopyFromViewDataCollection(this, viewDataOfThisViewModelType.ChildOrganizations);
        }

        /// <summary>
        /// Method to get observed entity ids.
        /// </summary>
        /// <returns><code>IEnumerable</code> type of  <code>EntityId</code> Can return one or more entity ids in a sequence.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Both the organization itself and its stereotype are observed, so a change to either
            // entity can refresh this node; a null id is skipped and never yielded.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion Methods

        /// <summary>
        /// Collection ChildOrganizations of type ReadOnlyObservableCollection<SelectOrganizationViewModel>
        /// </summary>
        public ReadOnlyObservableCollection<SelectOrganizationViewModel> ChildOrganizations { get; private set; }

        #region Composition Children Handling Methods

        /// <summary>
        /// Method that returns the composition children view models.
        /// </summary>
        /// <returns>A List of View Models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            // The child organizations must be listed here or the framework will not visit them as
            // composition children.
            list.AddRange(_childOrganizations.Cast<ViewModel>());

            return list;
        }

        /// <summary>
        /// Adds a child view model to this instance.
        /// </summary>
        /// <param name="childViewModel">The view model.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ChildOrganizations":
                    _childOrganizations.Add((SelectOrganizationViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Hooking up the parent.
            childViewModel.SetParentViewModel(this);
        }
        #endregion
    }
}
