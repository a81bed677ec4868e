/*
 * Holds one organization node of the organization browser tree. The node has a name, a stereotype
 * name, a stereotype id and a stereotype hierarchy, plus three child collections: nested
 * organizations, projects and additional view models. Each child collection is a private
 * ViewModelCollection exposed through a read-only wrapper, and SubElements joins the organization
 * and project wrappers into one observable list. CopyFromViewData fills properties and collections
 * from an OrganizationBrowserOrganizationViewData, CopyToViewData writes part of them back, and
 * AddChild routes incoming children into a collection by property name. The setters of Name,
 * StereoTypeId and StereoTypeHierarchy rerun Validate, which hands a null error for each property
 * to SetValidationError.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>
    /// Derives from ValidatingViewModel, so validation state comes from the Validate override
    /// below. The ViewModel attribute names OrganizationBrowserOrganizationViewData, the same type
    /// both copy methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(OrganizationBrowserOrganizationViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class OrganizationBrowserOrganizationViewModel : ValidatingViewModel
    {
        #region constructor

        public OrganizationBrowserOrganizationViewModel()
        {
            // The read-only wrappers must exist before InitSubElements runs, because it adds the
            // ChildOrganizations and Projects properties themselves; calling it earlier would hand
            // it null instead of the lists.
            ChildOrganizations = new ReadOnlyObservableCollection<OrganizationBrowserOrganizationViewModel>(_childOrganizations);
            
            Projects = new ReadOnlyObservableCollection<OrganizationBrowserProjectViewModel>(_projects);

            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            InitSubElements();

            // Every backing collection, including additional children, is passed to the base
            // ObserveChildren, even though additional children are not part of SubElements.
            ObserveChildren(_childOrganizations);
            ObserveChildren(_projects);
            ObserveChildren(_additionalChildren);
        }

        private void InitSubElements()
        {
            // The order of the AddList calls sets the order in the combined list, so child
            // organizations come before projects. AdditionalChildren is not added, so those view
            // models appear in GetChildren but not in SubElements.
            ObservableCompositeList subElements = new ObservableCompositeList();

            subElements.AddList(ChildOrganizations);
            subElements.AddList(Projects);
            _subElements = subElements;
        }

        #endregion

        #region Public Properties

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        // RIA_GENERATED_ID=53f6096f019f4b8c9f51fbb3712dcb6f
        public string Name
        {
            get { return _name; }
            set
            {
                // An equal string skips everything. A real change stores the value, reruns
                // Validate and only then raises PropertyChanged, so listeners see validation state
                // that is already updated.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name)); // RIA_GENERATED
                }
            }
        }

        // RIA_GENERATED_ID=0e3c9afeac68477aaa3ad25e8990c4e9
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The internal setter keeps code outside the assembly from setting the stereotype
            // name. Unlike Name, a change here does not trigger Validate.
            internal set
            {
                if (_stereoTypeName != value) // RIA_GENERATED_TYPE=ria_basetype_text
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName)); // RIA_GENERATED
                }
            }
        }

        // RIA_GENERATED_ID=cf778ce366694915ae9457ff0abba25d
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // There is no equality guard, so the value is always stored and Validate always
                // runs. PropertyChanged fires when the id goes from null to non-null, or when a
                // non-null old id is not EqualsIgnoreVersion-equal to the new one. Two ids that
                // differ only in version, or null replaced by null, raise nothing.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if(oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId)); // RIA_GENERATED
                }
            }
        }



        // RIA_GENERATED_ID=f2e008bec30f4ba0a01ceb16ff7925b9
        private readonly ViewModelCollection<OrganizationBrowserOrganizationViewModel> _childOrganizations = new ViewModelCollection<OrganizationBrowserOrganizationViewModel>();
        // RIA_GENERATED_ID=c616116c12224d349942e34c75a24bd7
        private readonly ViewModelCollection<OrganizationBrowserProjectViewModel> _projects = new ViewModelCollection<OrganizationBrowserProjectViewModel>();
        // RIA_GENERATED_ID=c90b38ba859d4e53badd10d300ca04f9
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        // RIA_GENERATED_ID=0644d3d6ba554df791d5ebc57ab1fb9b
        public ReadOnlyObservableCollection<OrganizationBrowserOrganizationViewModel> ChildOrganizations { get; private set; }
        // RIA_GENERATED_ID=7093270add304008b5c691291a1c91b2
        public ReadOnlyObservableCollection<OrganizationBrowserProjectViewModel> Projects { get; private set; }
        // RIA_GENERATED_ID=4b14816b6a8c45c8b5fa60802f481b65
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        #endregion

        #region Validation
        /// <summary>
        /// Starts from whatever base.GetChildren returns and appends child organizations, projects
        /// and additional children, in that order.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // RIA_GENERATED_ID=4eec44a7ad93493592d3523a30d46025
            children.AddRange(_childOrganizations.Cast<ViewModel>());
            children.AddRange(_projects.Cast<ViewModel>());
            children.AddRange(_additionalChildren);
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            return children;
        }

        /// <summary>
        /// Routes a child by the exact property-name string, and any other name goes to the base
        /// AddChild. The casts throw InvalidCastException when, for example, a project view model
        /// arrives under "ChildOrganizations". Every branch, the base one included, ends by making
        /// this instance the child's parent.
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

        /// <summary>
        /// Scalar values go through their setters, so PropertyChanged fires only for values that
        /// differ, and Name, StereoTypeId and StereoTypeHierarchy rerun Validate. The three
        /// collections are refreshed afterwards, with this view model passed in.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (OrganizationBrowserOrganizationViewData)viewData;
            Name = vd.Name; // RIA_GENERATED 
            StereoTypeName = vd.StereoTypeName; // RIA_GENERATED
            StereoTypeId = vd.StereoTypeId; // RIA_GENERATED
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
            // RIA_GENERATED_ID=d2e87cc3785c4c31827bac3f1d04f425
            _childOrganizations.CopyFromViewDataCollection(this, vd.ChildOrganizations);
            _projects.CopyFromViewDataCollection(this, vd.Projects);
            _additionalChildren.CopyFromViewDataCollection(this, vd.AdditionalChildren);
            // RIA_GENERATED_END_OF_VALIDATION_CODE
        }
        #endregion

        #region GetObservedEntityIds

        /// <summary>
        /// Lazily yields this node's EntityId and then StereoTypeId, skipping whichever is null, so
        /// the sequence holds zero, one or two ids.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)        // cache StereoTypeId
                yield return StereoTypeId;
        }

        #endregion

        #region Child Initialization

        // RIA_GENERATED_ID=3c4ec310d8b748968bbf532d32fbc6bb
        public OrganizationBrowserOrganizationViewModel CreateItemInChildOrganizations(bool localInitialization)
        {
            // With localInitialization true, the child is constructed directly and InitNew
            // receives this node's EntityId and this instance. Otherwise
            // ViewModelService.InitViewModel builds the child and InitNew is not called. Either
            // way the item is added to _childOrganizations and returned.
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

        /// <summary>
        /// Removes the item from the backing collection only; the read-only ChildOrganizations
        /// wrapper reflects the removal because it views that collection.
        /// </summary>
        public void RemoveItemFromChildOrganizations(OrganizationBrowserOrganizationViewModel item)
        {
            _childOrganizations.Remove(item);
        }
        #endregion

        /// <summary>
        /// Runs one check per property. Each check passes its local error string to
        /// SetValidationError, and since nothing assigns that string, every property receives null.
        /// </summary>
        protected override void Validate()
        {
            // Setting validation errors is done in these methods
            ValidateName(); // RIA_GENERATED
            ValidateStereoTypeName(); // RIA_GENERATED
            ValidateStereoTypeId(); // RIA_GENERATED
            ValidateChildOrganizations(); // RIA_GENERATED
            ValidateProjects(); // RIA_GENERATED
            ValidateAdditionalChildren(); // RIA_GENERATED
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string _Name_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(Name), _Name_Error);
        }

        private void ValidateStereoTypeName()
        {
            string _StereoTypeName_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(StereoTypeName), _StereoTypeName_Error);
        }

        private void ValidateStereoTypeId()
        {
            string _StereoTypeId_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(StereoTypeId), _StereoTypeId_Error);
        }
        #region CopyToViewData

        /// <summary>
        /// Writes back only Name, StereoTypeId and the child organizations. CopyFromViewData reads
        /// StereoTypeName, StereoTypeHierarchy, projects and additional children, but they are not
        /// written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (OrganizationBrowserOrganizationViewData)viewData;
            vd.Name = Name; // RIA_GENERATED
            vd.StereoTypeId = StereoTypeId; // RIA_GENERATED_TYPE=Referenz
            // RIA_GENERATED_ID=dcc9ee72206b46c7a8bdb4ba98a1b8bc
            vd.ChildOrganizations = _childOrganizations.GetViewDataCollection<OrganizationBrowserOrganizationViewData>();
            // RIA_GENERATED_END_OF_VALIDATION_CODE
        }

        #endregion

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Follows the same pattern as Name: an equal value does nothing, and a change is
                // stored, validated and then announced.
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string stereoTypeHierarchyError = null;
            SetValidationError("StereoTypeHierarchy", stereoTypeHierarchyError);
        }

        private void ValidateChildOrganizations()
        {
            string _ChildOrganizations_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(ChildOrganizations), _ChildOrganizations_Error);
        }

        private void ValidateProjects()
        {
            string _Projects_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(Projects), _Projects_Error);
        }

        private void ValidateAdditionalChildren()
        {
            string _AdditionalChildren_Error = null;
            // RIA_GENERATED_END_OF_VALIDATION_CODE
            SetValidationError(nameof(AdditionalChildren), _AdditionalChildren_Error);
        }

        #region Fields
        // RIA_GENERATED_ID=580ce0019ff34914b0a28bf6d8e05160
        private string _name;
        // RIA_GENERATED_ID=d50b3d6922b04d0f98b67ea0830e2471
        private string _stereoTypeName;
        // RIA_GENERATED_ID=67ac4fdb134b421ebd1642dfeb5725c9
        private EntityId _stereoTypeId;

        private ObservableCompositeList _subElements;
        private string _stereoTypeHierarchy;
        #endregion Fields
    }
}
