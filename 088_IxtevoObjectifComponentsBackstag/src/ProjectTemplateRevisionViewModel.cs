/*
 * Represents one project template revision as a validating view model bound to
 * ProjectTemplateRevisionViewData. It holds scalar revision details plus two child collections of
 * configuration placeholders. CopyFromViewData pulls the scalars through their setters, refreshes
 * both collections from the view data and then derives HasPlaceholders. CopyToViewData writes back
 * the name, and writes the configuration fields and placeholder view data only when configuration
 * exists and lazy children are loaded. SubElements joins both collections in one composite list
 * built in the constructor, and GetConfigurationPlaceholders merges them into a single list
 * ordered by position, then name.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// DISCLAIMER: this is a generated class and should NOT be modified manually, modifications will be overridden (with any regenerate)
    /// If additional logic needs to be added the file ProjectTemplateRevisionViewModel.custom.cs should be used (see VM Modelitem)
    /// </summary>
    [ViewModel(typeof(ProjectTemplateRevisionViewData))]
    public class ProjectTemplateRevisionViewModel : ValidatingViewModel, IProjectTemplateViewModel, ITemplateBaseViewModel
    {
        #region Internal Fields

        //start collections
        private readonly ViewModelCollection<ConfigurationPlaceholderViewModel> _placeholders = new ViewModelCollection<ConfigurationPlaceholderViewModel>();
        /// <summary>
        /// The two private collections are the stores behind Placeholders, PropertyPlaceholders and
        /// SubElements. In this class they change only through AddChild, the CreateItemIn and
        /// RemoveItemFrom methods, and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ConfigurationPropertyViewModel> _propertyPlaceholders = new ViewModelCollection<ConfigurationPropertyViewModel>();
        //end collections

        private bool _hasConfiguration;
        /// <summary>
        /// Derived flag, set by InitOnCopyFromViewData after each copy from view data; adding or
        /// removing items through the Create and Remove methods does not update it.
        /// </summary>
        private bool _hasPlaceholders;
        private bool _isRevisionDateInvalidForTemplateMerge;
        private string _name;
        private bool _requestStartDate;
        private DateTime _revisionDateTime;
        private string _revisionDescription;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private DateTime _startDate;
        private string _stereoTypeHierarchy;

        #endregion Internal Fields

        #region Constructors

        /// <summary>
        /// Constructor of ProjectTemplateRevisionViewModel  for VM-Modelitem
        /// </summary>
        public ProjectTemplateRevisionViewModel()
        {
            // The sort criteria default to Name. The field is written directly, so no change
            // notification fires during construction.
            _subElementsSortCriteria = TreeViewSortCriteria.Name;
            //start collections
            Placeholders = new ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel>(_placeholders);
            // Read-only wrappers are created once over the private collections, so consumers see
            // later Add and Remove calls without the properties being reassigned.
            PropertyPlaceholders = new ReadOnlyObservableCollection<ConfigurationPropertyViewModel>(_propertyPlaceholders);
            //end collections

            InitSubElements();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Accesses the HasConfiguration object property. 
        /// </summary>
        public bool HasConfiguration
        {
            get
            {
                return _hasConfiguration;
            }
            set
            {
                // The data property setters compare, store, rerun the full Validate, then notify;
                // assigning an equal value is a no-op with no validation and no notification.
                if (_hasConfiguration != value)
                {
                    var oldValue = _hasConfiguration;
                    _hasConfiguration = value;
                    Validate();
                    FirePropertyChanged(nameof(HasConfiguration));
                }
            }
        }

        /// <summary>
        /// Accesses the HasPlaceholders object property. 
        /// </summary>
        public bool HasPlaceholders
        {
            get
            {
                return _hasPlaceholders;
            }
            set
            {
                // Unlike most setters here, this one skips Validate and only notifies on a real
                // change.
                if (_hasPlaceholders == value)
                {
                    return;
                }
                _hasPlaceholders = value;
                FirePropertyChanged(nameof(HasPlaceholders));
            }
        }

        /// <summary>
        /// Accesses the IsRevisionDateInvalidForTemplateMerge object property. 
        /// </summary>
        public bool IsRevisionDateInvalidForTemplateMerge
        {
            get
            {
                return _isRevisionDateInvalidForTemplateMerge;
            }
            set
            {
                if (_isRevisionDateInvalidForTemplateMerge != value)
                {
                    var oldValue = _isRevisionDateInvalidForTemplateMerge;
                    _isRevisionDateInvalidForTemplateMerge = value;
                    Validate();
                    FirePropertyChanged(nameof(IsRevisionDateInvalidForTemplateMerge));
                }
            }
        }

        /// <summary>
        /// Accesses the Name object property. 
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Accesses the Placeholders object property. 
        /// </summary>
        public ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel> Placeholders { get; private set; }

        /// <summary>
        /// Accesses the PropertyPlaceholders object property. 
        /// </summary>
        public ReadOnlyObservableCollection<ConfigurationPropertyViewModel> PropertyPlaceholders { get; private set; }

        /// <summary>
        /// Accesses the RequestStartDate object property. 
        /// </summary>
        public bool RequestStartDate
        {
            get
            {
                return _requestStartDate;
            }
            set
            {
                if (_requestStartDate != value)
                {
                    var oldValue = _requestStartDate;
                    _requestStartDate = value;
                    Validate();
                    FirePropertyChanged(nameof(RequestStartDate));
                }
            }
        }

        /// <summary>
        /// Accesses the RevisionDateTime object property. 
        /// </summary>
        public DateTime RevisionDateTime
        {
            get
            {
                return _revisionDateTime;
            }
            set
            {
                // DateTime != compares ticks only, so a new value differing just in Kind is
                // treated as unchanged and not stored.
                if (_revisionDateTime != value)
                {
                    var oldValue = _revisionDateTime;
                    _revisionDateTime = value;
                    Validate();
                    FirePropertyChanged(nameof(RevisionDateTime));
                }
            }
        }

        /// <summary>
        /// Accesses the RevisionDescription object property. 
        /// </summary>
        public string RevisionDescription
        {
            get
            {
                return _revisionDescription;
            }
            set
            {
                if (_revisionDescription != value)
                {
                    var oldValue = _revisionDescription;
                    _revisionDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(RevisionDescription));
                }
            }
        }

        /// <summary>
        /// Defines whether this VM and its children are all marked as valid.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Delegates to the base class's IsValid without any further check in this class.
                return IsValid;
            }
        }

        /// <summary>
        /// Accesses the StartDate object property. 
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if (_startDate != value)
                {
                    var oldValue = _startDate;
                    _startDate = value;
                    Validate();
                    FirePropertyChanged(nameof(StartDate));
                }
            }
        }

        /// <summary>
        /// Accesses the StereoTypeHierarchy object property. 
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Accesses the SubElements object property. 
        /// </summary>
        public ObservableCompositeList SubElements { get; private set; }

        /// <summary>
        /// Accesses the SubElementsSortCriteria object property. 
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Like HasPlaceholders, a change here only raises notification and does not rerun
                // Validate.
                if (_subElementsSortCriteria == value)
                {
                    return;
                }
                _subElementsSortCriteria = value;
                FirePropertyChanged(nameof(SubElementsSortCriteria));
            }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Adds a child view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes the child into the collection that matches the property name, and the cast
            // throws if the child is the wrong type for that name. Names that are not recognized
            // go to the base class. Every path then sets this model as the child's parent.
            switch (propertyName)
            {
                //start children
                case nameof(Placeholders):
                    _placeholders.Add((ConfigurationPlaceholderViewModel)childViewModel);
                    break;
                case nameof(PropertyPlaceholders):
                    _propertyPlaceholders.Add((ConfigurationPropertyViewModel)childViewModel);
                    break;
                //end children
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies properties from the specified view data to this view model.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast, so any other ViewData type throws InvalidCastException.
            var concreteViewData = (ProjectTemplateRevisionViewData)viewData;

            // Each scalar is assigned through its setter, so every changed value triggers a full
            // Validate and a change notification.
            Name = concreteViewData.Name;
            StereoTypeHierarchy = concreteViewData.StereoTypeHierarchy;
            HasConfiguration = concreteViewData.HasConfiguration;
            RequestStartDate = concreteViewData.RequestStartDate;
            StartDate = concreteViewData.StartDate;
            RevisionDateTime = concreteViewData.RevisionDateTime;
            RevisionDescription = concreteViewData.RevisionDescription;

            //start copy data
            _placeholders.CopyFromViewDataCollection(this, concreteViewData.Placeholders);
            // Both collections are refreshed before InitOnCopyFromViewData runs, because that
            // method reads their counts to derive HasPlaceholders.
            _propertyPlaceholders.CopyFromViewDataCollection(this, concreteViewData.PropertyPlaceholders);
            //end copy data

            InitOnCopyFromViewData();
        }

        /// <summary>
        /// Copies this view model's properties to the specified view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var concreteViewData = (ProjectTemplateRevisionViewData)viewData;

            // Name is written back in every case. RevisionDateTime, RevisionDescription and
            // StereoTypeHierarchy are not written in either branch below.
            concreteViewData.Name = Name;

            // The configuration fields and placeholder data are written only when the revision has
            // configuration and its lazy children are loaded. Otherwise both view data collections
            // become empty lazy collections, and HasConfiguration, RequestStartDate and StartDate
            // keep whatever the view data held. For example, HasConfiguration true with children
            // not yet loaded still sends two empty lists.
            if (HasConfiguration && AreLazyChildrenLoaded)
            {
                concreteViewData.HasConfiguration = HasConfiguration;
                concreteViewData.RequestStartDate = RequestStartDate;
                concreteViewData.StartDate = StartDate;

                if (concreteViewData.HasConfiguration)
                {
                    //start copy data
                    concreteViewData.Placeholders = new LazyViewDataCollection<ConfigurationPlaceholderViewData>(_placeholders.GetViewDataCollection<ConfigurationPlaceholderViewData>().Items);
                    // Each collection's view data items are wrapped in a new
                    // LazyViewDataCollection and assigned to the view data.
                    concreteViewData.PropertyPlaceholders = new LazyViewDataCollection<ConfigurationPropertyViewData>(_propertyPlaceholders.GetViewDataCollection<ConfigurationPropertyViewData>().Items);
                    //end copy data
                }
            }
            else
            {
                //start default lazy list assignments
                concreteViewData.Placeholders = new LazyViewDataCollection<ConfigurationPlaceholderViewData>(new List<ConfigurationPlaceholderViewData>());
                concreteViewData.PropertyPlaceholders = new LazyViewDataCollection<ConfigurationPropertyViewData>(new List<ConfigurationPropertyViewData>());
                //end default lazy list assignments
            }
        }

        /// <summary>
        /// Creates a model item in the Placeholders collection
        /// </summary>
        public ConfigurationPlaceholderViewModel CreateItemInPlaceholders(bool localInitialization)
        {
            // With localInitialization true, the item is constructed here and InitNew receives
            // this model's EntityId and this model. Otherwise ViewModelService.InitViewModel
            // creates it for this model. In both cases the item is appended with this model as
            // owner and returned, so it also appears in Placeholders and SubElements.
            ConfigurationPlaceholderViewModel newItem;
            if (localInitialization)
            {
                newItem = new ConfigurationPlaceholderViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ConfigurationPlaceholderViewModel>(this);
            }
            _placeholders.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Creates a model item in the PropertyPlaceholders collection
        /// </summary>
        public ConfigurationPropertyViewModel CreateItemInPropertyPlaceholders(bool localInitialization)
        {
            // Same two creation paths as CreateItemInPlaceholders, but the item goes into the
            // property placeholder collection.
            ConfigurationPropertyViewModel newItem;
            if (localInitialization)
            {
                newItem = new ConfigurationPropertyViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ConfigurationPropertyViewModel>(this);
            }
            _propertyPlaceholders.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Gets all child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Returns the base children first, then every placeholder, then every property
            // placeholder.
            List<ViewModel> children = base.GetChildren();
            //start children
            children.AddRange(_placeholders);
            children.AddRange(_propertyPlaceholders);
            //end children
            return children;
        }

        /// <summary>
        /// Gets the entity ids that this view model observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id, this model's own EntityId, and nothing while it is null.
            if (EntityId != null)
            { yield return EntityId; }
        }

        /// <summary>
        /// Initializes the SubElements
        /// </summary>
        private void InitSubElements()
        {
            // Built once from the constructor, with placeholders added before property
            // placeholders; SubElements is not reassigned anywhere else in this class.
            var obsCompositeList = new ObservableCompositeList();
            obsCompositeList.AddList(_placeholders);
            obsCompositeList.AddList(_propertyPlaceholders);
            SubElements = obsCompositeList;
        }

        /// <summary>
        /// Removes an item of the Placeholders collection
        /// </summary>
        public void RemoveItemFromPlaceholders(ConfigurationPlaceholderViewModel item)
        {
            // Removes the item from the collection only; HasPlaceholders is not recomputed and no
            // validation runs.
            _placeholders.Remove(item);
        }

        /// <summary>
        /// Removes an item of the PropertyPlaceholders collection
        /// </summary>
        public void RemoveItemFromPropertyPlaceholders(ConfigurationPropertyViewModel item)
        {
            // Same as RemoveItemFromPlaceholders, for the property placeholder collection.
            _propertyPlaceholders.Remove(item);
        }

        /// <summary>
        /// Runs verification on all user interface properties.
        /// </summary>
        protected override void Validate()
        {
            // Runs all thirteen property validators in a fixed order; each reports a null error
            // for its property through SetValidationError.
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateHasConfiguration();
            ValidateRequestStartDate();
            ValidateStartDate();
            ValidatePlaceholders();
            ValidateRevisionDateTime();
            ValidateRevisionDescription();
            ValidateIsRevisionDateInvalidForTemplateMerge();
            ValidatePropertyPlaceholders();
            ValidateSubElements();
            ValidateSubElementsSortCriteria();
            ValidateHasPlaceholders();
        }

        /// <summary>
        /// Error stays null, so this property is reported with no error whatever its value; every
        /// validator below has the same shape.
        /// </summary>
        private void ValidateHasConfiguration()
        {
            string error = null;

            SetValidationError(nameof(HasConfiguration), error);
        }

        private void ValidateHasPlaceholders()
        {
            string error = null;

            SetValidationError(nameof(HasPlaceholders), error);
        }

        private void ValidateIsRevisionDateInvalidForTemplateMerge()
        {
            string error = null;

            SetValidationError(nameof(IsRevisionDateInvalidForTemplateMerge), error);
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError(nameof(Name), error);
        }

        private void ValidatePlaceholders()
        {
            string error = null;

            SetValidationError(nameof(Placeholders), error);
        }

        private void ValidatePropertyPlaceholders()
        {
            string error = null;

            SetValidationError(nameof(PropertyPlaceholders), error);
        }

        private void ValidateRequestStartDate()
        {
            string error = null;

            SetValidationError(nameof(RequestStartDate), error);
        }

        private void ValidateRevisionDateTime()
        {
            string error = null;

            SetValidationError(nameof(RevisionDateTime), error);
        }

        private void ValidateRevisionDescription()
        {
            string error = null;

            SetValidationError(nameof(RevisionDescription), error);
        }

        private void ValidateStartDate()
        {
            string error = null;

            SetValidationError(nameof(StartDate), error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;

            SetValidationError(nameof(StereoTypeHierarchy), error);
        }

        private void ValidateSubElements()
        {
            string error = null;

            SetValidationError(nameof(SubElements), error);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string error = null;

            SetValidationError(nameof(SubElementsSortCriteria), error);
        }

        #endregion Internal Methods

        #region ITemplateBaseViewModel Implementation

        public IList<IConfigurationPlaceholderItemViewModel> GetConfigurationPlaceholders()
        {
            // OfType keeps the placeholders that implement the interface. Union appends the
            // property placeholders and drops duplicates by default equality. The result is sorted
            // by Position, then Name. For example, items at positions 2, 1, 1 named B, Z, A come
            // out as A(1), Z(1), B(2).
            return Placeholders.OfType<IConfigurationPlaceholderItemViewModel>().Union(PropertyPlaceholders).OrderBy(p => p.Position).ThenBy(p => p.Name).ToList();
        }

        /// <summary>
        /// Get the long value of <see cref="RiaViewModel.ViewModel.InstanceId"/>
        /// </summary>
        long ITemplateBaseViewModel.InstanceId
        {
            // Explicit implementation that exposes the base class's InstanceId through the
            // interface.
            get { return InstanceId; }
        }

        #endregion ITemplateBaseViewModel Implementation

        #region Manual Implementation

        private void InitOnCopyFromViewData()
        {
            // True when either collection holds at least one item: zero placeholders and two
            // property placeholders gives true, and both empty gives false. If ?. meets a null
            // collection it yields null, and null > 0 evaluates to false.
            HasPlaceholders = (_placeholders?.Count > 0 || _propertyPlaceholders?.Count > 0);
        }

        #endregion Manual Implementation
    }
}
