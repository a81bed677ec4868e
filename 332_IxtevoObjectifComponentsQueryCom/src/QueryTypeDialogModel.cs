/*
 * Backs a dialog for editing a query type. CopyFromViewData fills the properties and the relation
 * list from a QueryTypeDialogData, and CopyToViewData writes the edited values back to one. Every
 * property setter except IsReadOnly reruns Validate, which runs all nine per-property checks, so
 * any change refreshes the whole error set; only ContextElementFullName and Name can actually
 * produce an error. Relations live in one private collection that AvailableRelations exposes
 * read-only, SubElements wraps, GetChildren lists, and AddChild or CreateItemInAvailableRelations
 * fills. Entity type entries are also copied into a display cache whose keys may carry their own
 * display text after a '|'.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(QueryTypeDialogData))]
    public class QueryTypeDialogModel : ValidatingViewModel
    {
        #region Fields
        string _contextElementFullName;

        string _queryServiceId;

        string _name;

        Dictionary<string, string> _availableEntityTypes;

        /// <summary>
        /// Display cache keyed by the same type names as AvailableEntityTypes, holding display text
        /// as values; SetCachedAvailableEntityTypes builds and replaces it.
        /// </summary>
        Dictionary<string, string> _cachedAvailableEntityTypes;

        CompositeCollection _subElements;

        string _toDetailNavigationProperty;

        EntityId _detailQueryTypeId;

        string _detailQueryTypeName;

        /// <summary>
        /// The single store for relations. AvailableRelations, SubElements and GetChildren all read
        /// this same instance, which is never replaced.
        /// </summary>
        readonly ViewModelCollection<RelationViewModel> _availableRelations = new ViewModelCollection<RelationViewModel>();

        #endregion

        public QueryTypeDialogModel()
        {
            // The read-only wrapper views the private collection rather than copying it, so later
            // adds and removes show through to anything bound to AvailableRelations.
            AvailableRelations = new ReadOnlyObservableCollection<RelationViewModel>(_availableRelations);
            InitSubElements();
        }

        /// <summary>
        /// Puts the relation collection into a CompositeCollection as its only member, for views
        /// that bind to SubElements.
        /// </summary>
        void InitSubElements()
        {
            var subElements = new CompositeCollection();
            subElements.Add(_availableRelations);
            _subElements = subElements;
        }

        #region Properties

        public CompositeCollection SubElements
        {
            get
            {
                // The constructor already sets the field, so this branch runs only if _subElements
                // is null at read time.
                if (_subElements == null)
                {
                    InitSubElements();
                }
                return _subElements;
            }
        }

        public string ContextElementFullName
        {
            get
            {
                return _contextElementFullName;
            }
            set
            {
                // A real change reruns validation and raises the notification; assigning the same
                // string does nothing.
                if (_contextElementFullName != value)
                {
                    _contextElementFullName = value;
                    Validate();
                    FirePropertyChanged("ContextElementFullName");
                }
            }
        }

        public string QueryServiceId
        {
            get
            {
                return _queryServiceId;
            }
            set
            {
                if (_queryServiceId != value)
                {
                    _queryServiceId = value;
                    Validate();
                    FirePropertyChanged("QueryServiceId");
                }
            }
        }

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
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public Dictionary<string, string> AvailableEntityTypes
        {
            get
            {
                return _availableEntityTypes;
            }
            set
            {
                // The comparison is by reference: a different dictionary with equal contents still
                // counts as a change, and editing the current dictionary in place raises nothing.
                if (_availableEntityTypes != value)
                {
                    _availableEntityTypes = value;
                    Validate();
                    FirePropertyChanged("AvailableEntityTypes");
                }
            }
        }

        /// <summary>
        /// Null until CopyFromViewData receives data that has entity types.
        /// </summary>
        public Dictionary<string, string> CachedAvailableEntityTypes
        {
            get { return _cachedAvailableEntityTypes; }
        }

        #endregion

        #region Views
        public ReadOnlyObservableCollection<RelationViewModel> AvailableRelations { get; private set; }

        #endregion

        #region Members for view NewAvailableRelations
        /// <summary>
        /// Creates a relation, adds it and returns it. With localInitialization true, it is built
        /// here and InitNew gets this dialog's EntityId and this as parent; otherwise
        /// ViewModelService.InitViewModel creates it with this. Both paths add it to the relation
        /// collection, passing this, so it appears in AvailableRelations at once.
        /// </summary>
        public RelationViewModel CreateItemInAvailableRelations(bool localInitialization)
        {
            RelationViewModel newViewModel;

            if (localInitialization)
            {
                newViewModel = new RelationViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<RelationViewModel>(this);
            }

            _availableRelations.Add(this, newViewModel);

            return newViewModel;
        }

        public void RemoveItemFromAvailableRelations(RelationViewModel item)
        {
            _availableRelations.Remove(item);
        }

        #endregion

        /// <summary>
        /// Runs every check each time, so a setter that changes one property also refreshes the
        /// errors for all the others.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextElementFullName();
            ValidateQueryServiceId();
            ValidateName();
            ValidateAvailableEntityTypes();
            ValidateAvailableRelations();
            ValidateToDetailNavigationProperty();
            ValidateDetailQueryTypeId();
            ValidateDetailQueryTypeName();
            ValidateIsReadOnly();
        }
        
        /// <summary>
        /// Validation of ContextElementFullName.
        /// </summary>
        void ValidateContextElementFullName()
        {
            string result = null;
            if (_contextElementFullName == null)
            {
                result = "<ContextElementFullName> must not be null.";
            }
            // Passing null clears any earlier error for the key, so once the value turns non-null
            // its message goes away.
            SetValidationError("ContextElementFullName", result);
        }
        /// <summary>
        /// Validation of QueryServiceId.
        /// </summary>
        void ValidateQueryServiceId()
        {
            string result = null;

            // result is never set, so this only clears any error stored under QueryServiceId.
            SetValidationError("QueryServiceId", result);
        }
        /// <summary>
        /// Validation of Name.
        /// </summary>
        void ValidateName()
        {
            string result = null;
            // Both null and "" fail; the message text is looked up through LocalizationService by
            // key.
            if (string.IsNullOrEmpty(_name))
            {
                result = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", result);
        }
        /// <summary>
        /// Validation of AvailableEntityTypes.
        /// </summary>
        void ValidateAvailableEntityTypes()
        {
            string result = null;

            SetValidationError("AvailableEntityTypes", result);
        }

        /// <summary>
        /// Create a list with all children.
        /// </summary>
        /// <returns></returns>
        protected override List<ViewModel> GetChildren()
        {
            // Init list with all valid children.
            List<ViewModel> children = base.GetChildren();
            // Relations come after whatever children the base class reports.
            children.AddRange(_availableRelations);

            return children;
        }

        /// <summary>
        /// Add a given ViewModel child to matching container within the parent.
        /// </summary>
        /// <param name="childViewModel">The child view model to add.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only this property name is routed to the relation list; any other name goes to the
            // base class.
            if (propertyName == "AvailableRelations")
            {
                _availableRelations.Add((RelationViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set in both branches, after the child has been stored.
            childViewModel.SetParentViewModel(this);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            var queryTypeDialogData = (QueryTypeDialogData)viewData;
            // Each assignment goes through its setter, so every property that changes reruns
            // Validate and raises its own notification during the load.
            ContextElementFullName = queryTypeDialogData.ContextElementFullName;
            QueryServiceId = queryTypeDialogData.QueryServiceId;
            Name = queryTypeDialogData.Name;
            AvailableEntityTypes = queryTypeDialogData.AvailableEntityTypes;
            ToDetailNavigationProperty = queryTypeDialogData.ToDetailNavigationProperty;
            DetailQueryTypeId = queryTypeDialogData.DetailQueryTypeId;
            DetailQueryTypeName = queryTypeDialogData.DetailQueryTypeName;
            // Relations are loaded from the data's relation collection, passing this.
            _availableRelations.CopyFromViewDataCollection(this, queryTypeDialogData.AvailableRelations);
            // Built last, straight from the data object rather than from the AvailableEntityTypes
            // property.
            SetCachedAvailableEntityTypes(queryTypeDialogData);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var queryTypeDialogData = (QueryTypeDialogData)viewData;
            // Writes the scalar values, then builds a new view-data collection from the current
            // relations.
            queryTypeDialogData.ContextElementFullName = ContextElementFullName;
            queryTypeDialogData.QueryServiceId = QueryServiceId;
            queryTypeDialogData.Name = Name;
            queryTypeDialogData.ToDetailNavigationProperty = ToDetailNavigationProperty;
            queryTypeDialogData.AvailableRelations = _availableRelations.GetViewDataCollection<RelationViewData>();
            queryTypeDialogData.DetailQueryTypeId = DetailQueryTypeId;
        }

        /// <summary>
        /// Yields only non-null ids, so the sequence has zero, one or two entries.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DetailQueryTypeId != null)
            {
                yield return DetailQueryTypeId;
            }
        }

        bool _isReadOnly;
        public string ToDetailNavigationProperty
        {
            get
            {
                return _toDetailNavigationProperty;
            }
            set
            {
                if (_toDetailNavigationProperty != value)
                {
                    _toDetailNavigationProperty = value;
                    Validate();
                    FirePropertyChanged("ToDetailNavigationProperty");
                }
            }
        }

        public EntityId DetailQueryTypeId
        {
            get
            {
                return _detailQueryTypeId;
            }
            set
            {
                // The new value is always stored and validated, but the notification fires only
                // when the id really changes: null to an id fires, null to null does not, and two
                // ids for which EqualsIgnoreVersion is true, such as the same entity at another
                // version, do not fire.
                var prevColumnValue = _detailQueryTypeId;
                _detailQueryTypeId = value;
                Validate();
                if ((prevColumnValue == null && _detailQueryTypeId != null) || (prevColumnValue != null && !prevColumnValue.EqualsIgnoreVersion(_detailQueryTypeId)))
                {
                    FirePropertyChanged("DetailQueryTypeId");
                }
            }
        }

        public string DetailQueryTypeName
        {
            get
            {
                return _detailQueryTypeName;
            }
            set
            {
                if (_detailQueryTypeName != value)
                {
                    _detailQueryTypeName = value;
                    Validate();
                    FirePropertyChanged("DetailQueryTypeName");
                }
            }
        }

        /// <summary>
        /// Validation of ToDetailNavigationProperty.
        /// </summary>
        void ValidateToDetailNavigationProperty()
        {
            string result = null;

            SetValidationError("ToDetailNavigationProperty", result);
        }
        /// <summary>
        /// Validation of DetailQueryTypeId.
        /// </summary>
        void ValidateDetailQueryTypeId()
        {
            string result = null;

            SetValidationError("DetailQueryTypeId", result);
        }
        /// <summary>
        /// Validation of DetailQueryTypeName.
        /// </summary>
        void ValidateDetailQueryTypeName()
        {
            string result = null;

            SetValidationError("DetailQueryTypeName", result);
        }
        /// <summary>
        /// Clears through the setters, so each one validates and notifies only where its value
        /// changes. For example, a DetailQueryTypeName that is already "" raises no event.
        /// </summary>
        public void ResetDetailQueryType()
        {
            DetailQueryTypeId = null;
            DetailQueryTypeName = string.Empty;
            ToDetailNavigationProperty = string.Empty;
        }

        /// <summary>
        /// Validation of AvailableRelations.
        /// </summary>
        void ValidateAvailableRelations()
        {
            string result = null;

            SetValidationError("AvailableRelations", result);
        }

        /// <summary>
        /// Returns without touching the cache when the data or its entity types are null. The cache
        /// is rebuilt only when none exists yet or the entry count differs. With 5 cached and 5
        /// incoming, the old cache stays even if the keys are different.
        /// </summary>
        void SetCachedAvailableEntityTypes(QueryTypeDialogData queryTypeDialogData)
        {
            if (queryTypeDialogData == null || queryTypeDialogData.AvailableEntityTypes == null)
            {
                return;
            }
            
            var cachedAvailableEntityTypes = new Dictionary<string, string>();

            if (_cachedAvailableEntityTypes == null || queryTypeDialogData.AvailableEntityTypes == null ||
                _cachedAvailableEntityTypes.Count != queryTypeDialogData.AvailableEntityTypes.Count)
            {
                // Iterates over a ToList snapshot of the incoming dictionary.
                foreach (var item in queryTypeDialogData.AvailableEntityTypes.ToList())
                {
                    if (!cachedAvailableEntityTypes.ContainsKey(item.Key))
                    {
                        AddAvailableTypeToCache(cachedAvailableEntityTypes, item.Key, item.Value);
                    }                    
                }

                // The new dictionary replaces the cache as a whole rather than being merged into
                // it.
                _cachedAvailableEntityTypes = cachedAvailableEntityTypes;
            }
        }

        /// <summary>
        /// Chooses the display text for one type name. "Order|Orders" splits into exactly 2 parts,
        /// so "Orders" is cached. "Order", "A|B|C" (3 parts) and "Order|" (empty second part) all
        /// fall back to GetLocalizedString with displayName. The full typeName, including any '|',
        /// stays the key.
        /// </summary>
        void AddAvailableTypeToCache(IDictionary<string, string> cache, string typeName, string displayName)
        {
            string altText = null;
            var altTextParts = typeName.Split(new char[] { '|' });
            if (altTextParts.Length == 2)
            {
                altText = altTextParts[1];
            }

            if (string.IsNullOrEmpty(altText))
            {
                cache.Add(typeName, typeName.GetLocalizedString(displayName));
            }
            else
            {
                cache.Add(typeName, altText);
            }
        }

        /// <summary>
        /// Unlike the other setters, this one does not call Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Validation of IsReadOnly.
        /// </summary>
        void ValidateIsReadOnly()
        {
            string result = null;

            SetValidationError("IsReadOnly", result);
        }
    }
}
