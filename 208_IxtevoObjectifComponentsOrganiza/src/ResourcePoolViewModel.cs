using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>
    /// Represents the resources pool of an organization
    /// </summary>
    [ViewModel(typeof(ResourcePoolViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ResourcePoolViewModel : ViewModel
    {
        /// <summary>
        /// Built once in the constructor over the read-only wrappers, so it follows later changes
        /// to both backing collections without being rebuilt.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Readonly backing field for view model collection exposed
        /// by <see cref="ResourcePoolUsers"/>
        /// </summary>
        private readonly ViewModelCollection<ResourcePoolUserViewModel> _resourcePoolUsers = new ViewModelCollection<ResourcePoolUserViewModel>();
        /// <summary>
        /// Readonly backing field for view model collection exposed
        /// by <see cref="ResourceRequests"/>
        /// </summary>
        private readonly ViewModelCollection<ResourceRequestViewModel> _resourceRequests = new ViewModelCollection<ResourceRequestViewModel>();

        /// <summary>
        /// Default constructor for data binding
        /// </summary>
        public ResourcePoolViewModel()
        {
            // Initialize all view model collections

            this.ResourcePoolUsers = new ReadOnlyObservableCollection<ResourcePoolUserViewModel>(_resourcePoolUsers);
            // The wrappers are created before InitSubElements because that method reads these
            // properties; in the other order it would get null lists.
            this.ResourceRequests = new ReadOnlyObservableCollection<ResourceRequestViewModel>(_resourceRequests);

            InitSubElements();
        }

        private void InitSubElements()
        {
            ObservableCompositeList newSubElements = new ObservableCompositeList();
            // Order matters for consumers of SubElements: users come first, then requests.
            newSubElements.AddList(this.ResourcePoolUsers);
            newSubElements.AddList(this.ResourceRequests);

            _subElements = newSubElements;
        }

        private string _name;

        /// <summary>
        /// Name
        /// </summary>
        public string Name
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

        private string _stereoTypeName;

        /// <summary>
        /// StereoTypeName
        /// </summary>
        public string StereoTypeName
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

        private EntityId _stereoTypeId;

        /// <summary>
        /// StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Use version independent equals. StereoTypeId can be referred to with different versions
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // Only notifies on a real change, ignoring version: a new version of the same id
                // stays silent. Going from a value to null still notifies, while null to null does
                // not.
                if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// ResourcePoolUsers
        /// </summary>
        public ReadOnlyObservableCollection<ResourcePoolUserViewModel> ResourcePoolUsers { get; private set; }

        /// <summary>
        /// Returns a list of contained child view models
        /// </summary>
        /// <returns>List of 0 or more ViewModel objects</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Users first, then requests, matching the order in SubElements.
            children.AddRange(_resourcePoolUsers.Cast<ViewModel>());
            children.AddRange(_resourceRequests.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Adds a child view model to this view model.
        /// </summary>
        /// <param name="childViewModel">Child viewmodel</param>
        /// <param name="propertyName">Property name</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ResourcePoolUsers")
            {
                // Goes into the private backing collections; the public properties are read-only
                // wrappers that only mirror them.
                _resourcePoolUsers.Add((ResourcePoolUserViewModel)childViewModel);
            }
            else if (propertyName == "ResourceRequests")
            {
                _resourceRequests.Add((ResourceRequestViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every property name, including ones handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the data from a ViewData
        /// </summary>
        /// <param name="viewData">ViewData object</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ResourcePoolViewData)viewData;

            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            // StereoTypeId is set before the collections are copied, so the id this model observes
            // is current before its children are refreshed.
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;

            _resourcePoolUsers.CopyFromViewDataCollection(this, data.ResourcePoolUsers);
            _resourceRequests.CopyFromViewDataCollection(this, data.ResourceRequests);
        }

        /// <summary>
        /// Returns a list of entity id's observed by this view model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The list is filled before the first yield, so the sequence reflects the ids as they
            // were when enumeration began; null ids are skipped.
            var observedEntityIds = new List<EntityId>();

            if (EntityId != null)
            {
                observedEntityIds.Add(EntityId);
            }
            if (StereoTypeId != null)
            {
                observedEntityIds.Add(StereoTypeId);
            }

            foreach (EntityId observedEntityId in observedEntityIds)
            {
                yield return observedEntityId;
            }
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// StereoTypeHierarchy
        /// </summary>
        public string StereoTypeHierarchy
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

        /// <summary>
        /// ResourceRequests
        /// </summary>
        public ReadOnlyObservableCollection<ResourceRequestViewModel> ResourceRequests { get; private set; }

        /// <summary>
        /// Create instances of ResourceRequest view models
        /// </summary>
        public ResourceRequestViewModel CreateItemInResourceRequests(bool localInitialization)
        {
            ResourceRequestViewModel result;
            // Local initialization builds the request here with this pool's EntityId; otherwise
            // ViewModelService creates it. In both cases it is added to the pool's list.
            if (localInitialization)
            {
                result = new ResourceRequestViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ResourceRequestViewModel>(this);
            }

            _resourceRequests.Add(this, result);

            return result;
        }

        /// <summary>
        /// Removes the given ResourceRequest view model from the view model collection
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItemFromResourceRequests(ResourceRequestViewModel item)
        {
            // Removes it from the backing collection only; nothing else is done with the item
            // here.
            _resourceRequests.Remove(item);
        }

        /// <summary>
        /// A view hint only: CopyFromViewData leaves it alone, so it keeps its value across
        /// refreshes.
        /// </summary>
        bool _isExpanded;
        /// <summary>
        /// ViewHint attribute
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
    }
}
