/*
 * Holds the root of the organization browser: top-level organizations, projects, resource pools
 * and additional view models, plus sort criteria, a displayed child and an entity id to preload.
 * Each child kind lives in a private ViewModelCollection exposed through a read-only wrapper, and
 * SubElements joins all four wrappers into one observable list. CopyFromViewData takes
 * EntityIdToPreload and the four collections from an OrganizationBrowserViewData, CopyToViewData
 * returns only the child organizations, and AddChild routes children by property name.
 * GetObservedEntityIds reports the root's own id and the preload id, and Validate passes a null
 * error for each property it checks.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    [ViewModel(typeof(OrganizationBrowserViewData))]
    public class OrganizationBrowserViewModel : ValidatingViewModel
    {
        #region constructor

        public OrganizationBrowserViewModel()
        {
            // The wrappers are built before InitSubElements because it adds the wrapper
            // properties, not the backing fields; reversing the order would hand it null.
            ChildOrganizations = new ReadOnlyObservableCollection<OrganizationBrowserOrganizationViewModel>(_childOrganizations);
            
            Projects = new ReadOnlyObservableCollection<OrganizationBrowserProjectViewModel>(_projects);
            ResourcePools = new ReadOnlyObservableCollection<ResourcePoolViewModel>(_resourcePools);

            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            InitSubElements();

            ObserveChildren(_childOrganizations);
            ObserveChildren(_projects);
            ObserveChildren(_resourcePools);
            ObserveChildren(_additionalChildren);
        }

        private void InitSubElements()
        {
            // SubElements lists organizations, projects, additional children and then resource
            // pools. This differs from GetChildren, where resource pools come before additional
            // children.
            ObservableCompositeList subElements = new ObservableCompositeList();

            subElements.AddList(ChildOrganizations);
            subElements.AddList(Projects);
            subElements.AddList(AdditionalChildren);
            subElements.AddList(ResourcePools);
            _subElements = subElements;
        }

        #endregion

        #region Public Properties

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // The value is stored and announced only on change. The field starts at
                // TreeViewSortCriteria.Unknown, and this setter does not call Validate.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria)); // RIA_GENERATED
                }
            }
        }

        // RIA_GENERATED_ID=f2e008bec30f4ba0a01ceb16ff7925b9
        private readonly ViewModelCollection<OrganizationBrowserOrganizationViewModel> _childOrganizations = new ViewModelCollection<OrganizationBrowserOrganizationViewModel>();
        // RIA_GENERATED_ID=c616116c12224d349942e34c75a24bd7
        private readonly ViewModelCollection<OrganizationBrowserProjectViewModel> _projects = new ViewModelCollection<OrganizationBrowserProjectViewModel>();
        // RIA_GENERATED_ID=4fd1f7a31eba4770b88ccd833fd49a04
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        // RIA_GENERATED_ID=c617ea77fd2c41acafef33249d1d4639
        private readonly ViewModelCollection<ResourcePoolViewModel> _resourcePools = new ViewModelCollection<ResourcePoolViewModel>();
        // RIA_GENERATED_ID=0644d3d6ba554df791d5ebc57ab1fb9b
        public ReadOnlyObservableCollection<OrganizationBrowserOrganizationViewModel> ChildOrganizations { get; private set; }

        public OrganizationBrowserOrganizationViewModel CreateItemInChildOrganizations(bool localInitialization)
        {
            // Uses the same creation path as an organization node: a local item is constructed and
            // given this root's EntityId through InitNew, while any other item comes from
            // ViewModelService.InitViewModel. Both kinds end up in _childOrganizations.
            var item = localInitialization
                ? new OrganizationBrowserOrganizationViewModel()
                : ViewModelService.InitViewModel<OrganizationBrowserOrganizationViewModel>(this);
            if(localInitialization)
            {
                item.InitNew(EntityId, this);
            }
            _childOrganizations.Add(this, item);
            return item;
        }

        public void RemoveItemFromChildOrganizations(OrganizationBrowserOrganizationViewModel item)
        {
            // Removes the item from the backing collection; ChildOrganizations reflects the
            // removal because it is a read-only view over that collection.
            _childOrganizations.Remove(item);
        }

        private void ValidateChildOrganizations()
        {
            string _ChildOrganizations_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(ChildOrganizations), _ChildOrganizations_Error);
        }

        // RIA_GENERATED_ID=7093270add304008b5c691291a1c91b2
        public ReadOnlyObservableCollection<OrganizationBrowserProjectViewModel> Projects { get; private set; }

        private void ValidateProjects()
        {
            string _Projects_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(Projects), _Projects_Error);
        }

        // RIA_GENERATED_ID=4b14816b6a8c45c8b5fa60802f481b65
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
        // RIA_GENERATED_ID=527c009701404079b9f54718fb4957a6
        public string Name
        {
            get
            {
                // The localization key is the runtime type's full name, so a subclass is looked up
                // under its own name. A result starting with "@", such as "@Key", becomes an empty
                // string; any other result is returned unchanged. The property has no setter.
                var name = LocalizationService.Localize(GetType().FullName);
                return name.StartsWith("@") ? string.Empty : name;
            }
        }

        // RIA_GENERATED_ID=01698c6af2bc4cdf9d3049a79c4efcc1
        public ReadOnlyObservableCollection<ResourcePoolViewModel> ResourcePools { get; private set; }

        private void ValidateResourcePools()
        {
            string resourcePoolsError = null;
            SetValidationError(nameof(ResourcePools), resourcePoolsError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string subElementsSortCriteriaError = null;
            SetValidationError(nameof(SubElementsSortCriteria), subElementsSortCriteriaError);
        }

        // RIA_GENERATED_ID=f5530a8361c5487c833a7dff229dad2f
        public override bool RefreshViewOnManualChildRefresh => true;

        // RIA_GENERATED_ID=d15238419500454e816bc6750b4a7689
        public ViewModel DisplayedChildViewModel { get; set; }

        /// <summary>
        /// DisplayedChildViewModel is a plain auto-property with no change notification; this check
        /// only records a null error for it.
        /// </summary>
        private void ValidateDisplayedChildViewModel()
        {
            string error = null;
            SetValidationError(nameof(DisplayedChildViewModel), error);
        }

        private void ValidateAdditionalChildren()
        {
            string _AdditionalChildren_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(AdditionalChildren), _AdditionalChildren_Error);
        }

        public EntityId EntityIdToPreload
        {
            get { return _entityIdToPreload; }
            set
            {
                // The value is always stored and Validate always runs. Notification happens only
                // for null to non-null, or for a non-null old id that differs from the new one
                // under EqualsIgnoreVersion. The event name is a string literal, so it must be
                // renamed together with the property.
                EntityId oldValue = _entityIdToPreload;
                _entityIdToPreload = value;
                Validate();
                if ((oldValue == null && _entityIdToPreload != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_entityIdToPreload)))
                {
                    FirePropertyChanged("EntityIdToPreload");
                }
            }
        }

        private EntityId _entityIdToPreload;

        private void ValidateEntityIdToPreload()
        {
            string entityIdToPreloadError = null;
            SetValidationError("EntityIdToPreload", entityIdToPreloadError);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs the per-property checks in a fixed order, and each passes null to
        /// SetValidationError. Every assignment to EntityIdToPreload triggers this whole sequence.
        /// </summary>
        protected override void Validate()
        {
            // Setting validation errors is done in these methods
            ValidateChildOrganizations(); // RIA_GENERATED
            ValidateProjects(); // RIA_GENERATED
            ValidateAdditionalChildren(); // RIA_GENERATED
            ValidateResourcePools(); // RIA_GENERATED

            ValidateSubElementsSortCriteria(); // SCS_GENERATED

            ValidateDisplayedChildViewModel(); // RIA_GENERATED
            ValidateEntityIdToPreload();
        }

        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            // Appends organizations, projects, resource pools and then additional children to
            // whatever the base returns.
            var children = base.GetChildren();
            // RIA_GENERATED_ID=4eec44a7ad93493592d3523a30d46025
            children.AddRange(_childOrganizations.Cast<ViewModel>());
            children.AddRange(_projects.Cast<ViewModel>());
            children.AddRange(_resourcePools.Cast<ViewModel>()); // RIA_GENERATED_TYPE=neighbour_node
            children.AddRange(_additionalChildren);
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            return children;
        }

        /// <summary>
        /// Routes four names here, and any other name goes to the base AddChild. A mismatched type
        /// under a known name makes the cast throw, and every branch ends by making this root the
        /// child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // RIA_GENERATED_ID=bfff37e4e53a4f2daca09c700a272bda
            if (propertyName == "ChildOrganizations")
            {
                _childOrganizations.Add((OrganizationBrowserOrganizationViewModel)childViewModel);
            }
            else if (propertyName == "Projects")
            {
                _projects.Add((OrganizationBrowserProjectViewModel)childViewModel);
            }
            else if (propertyName == "ResourcePools") // RIA_GENERATED_TYPE=neighbour_node
            {
                _resourcePools.Add((ResourcePoolViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            //---RIA_GENERATED_END_OF_VALIDATION_CODE---//
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (OrganizationBrowserViewData)viewData;
            // EntityIdToPreload is assigned first and through its setter, so Validate runs, and a
            // change event may fire, before any collection is refreshed.
            EntityIdToPreload = vd.EntityIdToPreload;
            // RIA_GENERATED_ID=d2e87cc3785c4c31827bac3f1d04f425
            _childOrganizations.CopyFromViewDataCollection(this, vd.ChildOrganizations);
            _projects.CopyFromViewDataCollection(this, vd.Projects);
            _resourcePools.CopyFromViewDataCollection(this, vd.ResourcePools); // RIA_GENERATED_TYPE=neighbour_node
            _additionalChildren.CopyFromViewDataCollection(this, vd.AdditionalChildren);
            // RIA_GENERATED_END_OF_VALIDATION_CODE
        }
        #endregion

        #region CopyToViewData

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back only the child organizations; projects, resource pools, additional
            // children and EntityIdToPreload are not copied.
            var vd = (OrganizationBrowserViewData)viewData;
            // RIA_GENERATED_ID=dcc9ee72206b46c7a8bdb4ba98a1b8bc
            vd.ChildOrganizations = _childOrganizations.GetViewDataCollection<OrganizationBrowserOrganizationViewData>();
            // RIA_GENERATED_END_OF_VALIDATION_CODE
        }

        #endregion

        #region GetObservedEntityIds

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the root's EntityId and then EntityIdToPreload, skipping nulls, so the
            // sequence holds zero to two ids.
            if (EntityId != null)
                yield return EntityId;
            if (EntityIdToPreload != null)        // cache EntityIdToPreload
                yield return EntityIdToPreload;
        }

        #endregion

        #region Fields
        
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        #endregion Fields
    }
}
