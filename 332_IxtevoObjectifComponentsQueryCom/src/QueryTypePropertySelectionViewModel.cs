/*
 * Gathers the properties and joins reachable from a query's context element into a tree of child
 * view models, and flattens that tree into path-keyed lookups once the model is synchronized.
 * CopyFromViewData fills the scalar context fields and both child collections. It then hooks every
 * join in the tree, recursively, so that setting a join's three-state mark pushes the same value
 * down to all of its descendants. When ViewModelState becomes Synchronized, a self-subscription
 * rebuilds NavigationPaths, the two ProjectUser path maps and Properties, and the last of these
 * rebuilds FilterProperties. Paths are built depth-first over the joins: keys chain navigation
 * property names with "." and values chain localized names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(QueryTypePropertySelectionViewData))]
    public class QueryTypePropertySelectionViewModel : ViewModel
    {
        /// <summary>
        /// Mutable backing lists. The constructor wraps them as the read-only QueryJoins and
        /// QueryProperties, so outside code adds and removes children only through this class.
        /// </summary>
        private readonly ViewModelCollection<QueryJoinViewModel> _queryJoins = new ViewModelCollection<QueryJoinViewModel>();
        private readonly ViewModelCollection<QueryPropertyViewModel> _queryProperties = new ViewModelCollection<QueryPropertyViewModel>();

        private string _name;
        /// <summary>
        /// Built once in the constructor over the read-only wrappers, so it follows later changes
        /// to the backing lists and does not need rebuilding.
        /// </summary>
        private CompositeCollection _subElements;
        private string _contextElementName;
        /// <summary>
        /// This field and the path and property fields below are replaced by a new object on each
        /// refresh and are never mutated, so consumers must re-read the property after its change
        /// notification.
        /// </summary>
        private Dictionary<string, string> _navigationPaths;
        private Dictionary<string, string> _userNavigationPaths;
        private Dictionary<string, string> _userNavigationPathsWithoutProperties;
        private IEnumerable<KeyValuePair<string, QueryPropertyViewModel>> _properties;
        private IEnumerable<KeyValuePair<string, QueryPropertyViewModel>> _filterProperties;
        private string _contextElementSemanticName;
        private EntityId _contextStereoTypeId;
        private string _contextElementFullName;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name == value) return;
                _name = value;
                FirePropertyChanged("Name");
            }
        }

        public ReadOnlyObservableCollection<QueryJoinViewModel> QueryJoins { get; private set; }
        public ReadOnlyObservableCollection<QueryPropertyViewModel> QueryProperties { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is created here and initialized with this
        /// model's EntityId and this model as its parent. Otherwise ViewModelService creates it.
        /// Either way it is added with this model as the owner and then returned.
        /// </summary>
        public QueryPropertyViewModel CreateItemInQueryProperties(bool localInitialization)
        {
            QueryPropertyViewModel item;

            if (localInitialization)
            {
                item = new QueryPropertyViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<QueryPropertyViewModel>(this);
            }

            _queryProperties.Add(this, item);

            return item;
        }

        public void RemoveItemFromQueryProperties(QueryPropertyViewModel item)
        {
            _queryProperties.Remove(item);
        }

        /// <summary>
        /// Order of the list: the base class's children first, then joins, then properties.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var mixedChildren = base.GetChildren();
            mixedChildren.AddRange(_queryJoins.Cast<ViewModel>());
            mixedChildren.AddRange(_queryProperties.Cast<ViewModel>());
            return mixedChildren;
        }

        /// <summary>
        /// The property name selects the backing list; any other name is left to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "QueryJoins")
            {
                _queryJoins.Add((QueryJoinViewModel)childViewModel);
            }
            else if (propertyName == "QueryProperties")
            {
                _queryProperties.Add((QueryPropertyViewModel)childViewModel);                
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs on every branch, including the base one, so each added child gets this model as
            // its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var queryTypePropertySelectionViewData = (QueryTypePropertySelectionViewData)viewData;

            Name = queryTypePropertySelectionViewData.Name;
            ContextElementName = queryTypePropertySelectionViewData.ContextElementName;
            ContextElementSemanticName = queryTypePropertySelectionViewData.ContextElementSemanticName;
            ContextStereoTypeId = queryTypePropertySelectionViewData.ContextStereoTypeId;
            ContextElementFullName = queryTypePropertySelectionViewData.ContextElementFullName;
            // Both child lists must be filled before the loop below, which walks the joins that
            // were just copied.
            _queryJoins.CopyFromViewDataCollection(this, queryTypePropertySelectionViewData.QueryJoins);
            _queryProperties.CopyFromViewDataCollection(this, queryTypePropertySelectionViewData.QueryProperties);

            foreach (var queryJoin in _queryJoins)
            {
                AttachJoinEventHandlers(queryJoin);
            }
        }

        /// <summary>
        /// Recurses into nested joins, so every join at every depth reports its PropertyChanged to
        /// this model.
        /// </summary>
        private void AttachJoinEventHandlers(QueryJoinViewModel queryJoinViewModel)
        {
            queryJoinViewModel.PropertyChanged += QueryJoinViewPropertyChanged;
            queryJoinViewModel.QueryJoins.ForEach(AttachJoinEventHandlers);
        }

        /// <summary>
        /// Yields this model's own id and the context stereotype id, each only when it is non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
        }

        public CompositeCollection SubElements
        {
            get { return _subElements; }            
        }

        private void InitSubElements()
        {
            var compositeCollection = new CompositeCollection();

            // Properties are listed before joins in the combined collection.
            compositeCollection.Add(new CollectionContainer() { Collection = QueryProperties });
            compositeCollection.Add(new CollectionContainer() { Collection = QueryJoins });
            
            _subElements = compositeCollection;
        }

        public QueryTypePropertySelectionViewModel()
        {
            QueryJoins = new ReadOnlyObservableCollection<QueryJoinViewModel>(_queryJoins);
            QueryProperties = new ReadOnlyObservableCollection<QueryPropertyViewModel>(_queryProperties);

            InitSubElements();

            // Listens to its own PropertyChanged in order to catch the moment the state becomes
            // Synchronized.
            PropertyChanged += QueryTypePropertySelectionViewModel_PropertyChanged;
        }

        private void QueryTypePropertySelectionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The path maps and the property lists are rebuilt together only on the transition to
            // Synchronized, not on each field change.
            if (e.PropertyName == "ViewModelState" && ViewModelState == ViewModelState.Synchronized)
            {
                RefreshNavigationPaths();
                RefreshUserNavigationPaths();
                RefreshProperties();
            }
        }

        public string ContextElementName
        {
            get { return _contextElementName; }
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged("ContextElementName");
                }
            }
        }

        public Dictionary<string, string> NavigationPaths
        {
            get { return _navigationPaths; }
        }

        public Dictionary<string, string> UserNavigationPaths
        {
            get { return _userNavigationPaths; }
        }

        public Dictionary<string, string> UserNavigationPathsWithoutProperties
        {
            get { return _userNavigationPathsWithoutProperties; }
        }

        public IEnumerable<KeyValuePair<string, QueryPropertyViewModel>> Properties
        {
            get { return _properties; }
        }

        public IEnumerable<KeyValuePair<string, QueryPropertyViewModel>> FilterProperties
        {
            get { return _filterProperties; }
        }

        /// <summary>
        /// The context element is the root entry. With ContextElementName "Task" and a join on
        /// "Owner" without a stereotype, the keys are "Task" and "Task.Owner", and the values are
        /// the localized root name and that name followed by ".&lt;localized Owner&gt;".
        /// Dictionary.Add throws if two paths produce the same key.
        /// </summary>
        private void RefreshNavigationPaths()
        {
            var navigationPaths = new Dictionary<string, string>();

            // The context element's full name is the lookup key, and ContextElementSemanticName is
            // passed as the second argument.
            var contextElementSemanticName = ContextElementFullName.GetLocalizedString(ContextElementSemanticName);

            navigationPaths.Add(ContextElementName, contextElementSemanticName);

            foreach (KeyValuePair<string, string> navigationPath in GetNavigationPathsFromQueryJoin(QueryJoins, ContextElementName, contextElementSemanticName, null))
            {
                navigationPaths.Add(navigationPath.Key, navigationPath.Value);
            }
            _navigationPaths = navigationPaths;
            FirePropertyChanged("NavigationPaths", false);
        }

        private void RefreshUserNavigationPaths()
        {
            var userNavigationPaths = new Dictionary<string, string>();
            var userNavigationPathsWithoutProperties = new Dictionary<string, string>();

            var contextElementSemanticName = ContextElementFullName.GetLocalizedString(ContextElementSemanticName);

            // The root counts as a user path only when the context element itself is ProjectUser.
            if (ContextElementName == "ProjectUser")
            {
                userNavigationPaths.Add(ContextElementName, contextElementSemanticName);
                userNavigationPathsWithoutProperties.Add(ContextElementName, contextElementSemanticName);
            }
            
            foreach (QueryPropertyViewModel queryProperty in _queryProperties)
            {
                // A direct property that targets the ProjectUser entity is keyed "|PropertyName",
                // with a leading bar and no path, and goes only into the full map.
                if (queryProperty.GenericPropertyTargetTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
                {
                    userNavigationPaths.Add(string.Format("|{0}", queryProperty.PropertyName), queryProperty.LocalizedDisplayName);
                }
            }

            // Joins whose target element is ProjectUser go into both maps.
            foreach (KeyValuePair<string, string> navigationPath in GetNavigationPathsFromQueryJoin(QueryJoins, ContextElementName, contextElementSemanticName, 
                vm => vm.TargetElementName == "ProjectUser"))
            {
                userNavigationPaths.Add(navigationPath.Key, navigationPath.Value);
                userNavigationPathsWithoutProperties.Add(navigationPath.Key, navigationPath.Value);
            }

            // Properties of joined elements that target ProjectUser are keyed "<join
            // path>|<property>", for example "Task.Owner|Manager", and go only into the full map.
            foreach (KeyValuePair<string, string> userNavigationPath in GetProjectUserNavigationPathsFromQueryJoin(
                        QueryJoins, ContextElementName, contextElementSemanticName))
            {
                userNavigationPaths.Add(userNavigationPath.Key, userNavigationPath.Value);
            }
           
            _userNavigationPaths = userNavigationPaths;
            _userNavigationPathsWithoutProperties = userNavigationPathsWithoutProperties;
            FirePropertyChanged("UserNavigationPaths", false);
            FirePropertyChanged("UserNavigationPathsWithoutProperties", false);
        }

        /// <summary>
        /// Direct properties are paired with ContextElementName as their path, followed by joined
        /// properties paired with their join path, depth-first.
        /// </summary>
        private void RefreshProperties()
        {
            var properties = new List<KeyValuePair<string, QueryPropertyViewModel>>();

            foreach (QueryPropertyViewModel queryProperty in QueryProperties)
            {
                properties.Add(new KeyValuePair<string, QueryPropertyViewModel>(ContextElementName, queryProperty));
            }

            properties.AddRange(GetProperties(QueryJoins, ContextElementName));

            _properties = properties;

            FirePropertyChanged("Properties", false);

            // Must come after _properties is replaced, because the filter list is derived from it.
            RefreshFilterProperties();
        }

        private void RefreshFilterProperties()
        {
            var filterProperties = new List<KeyValuePair<string, QueryPropertyViewModel>>();

            // ToString yields the enum member's name, which is compared against PropertyType as
            // plain text.
            var navigationPropertyKindName = PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY.ToString();

            //Filter out boolean properties from list of filterable properties
            foreach (var propertyInfo in _properties)
            {
                // Boolean and boolean-navigation properties are never offered for filtering.
                if(propertyInfo.Value.PropertyKind == QueryPropertyKind.BooleanProperty || propertyInfo.Value.PropertyKind == QueryPropertyKind.BooleanNavigationProperty)
                    continue;

                // filter out navigation properties from list of filterable properties
                if(propertyInfo.Value.PropertyKind == QueryPropertyKind.NavigationProperty
                    && propertyInfo.Value.PropertyType == navigationPropertyKindName)
                    continue;

                filterProperties.Add(propertyInfo);
            }

            _filterProperties = filterProperties;

            FirePropertyChanged("FilterProperties", false);
        }

        /// <summary>
        /// A null predicate includes every join. The predicate controls only inclusion: recursion
        /// still enters the children of a rejected join, so a matching nested join appears with its
        /// full path through the rejected one.
        /// </summary>
        private Dictionary<string, string> GetNavigationPathsFromQueryJoin(IEnumerable<QueryJoinViewModel> queryJoins, string path, string semanticPath, Func<QueryJoinViewModel, bool> predicate)
        {
            var navigationPaths = new Dictionary<string, string>();

            foreach (QueryJoinViewModel queryJoin in queryJoins)
            {
                var queryJoinPath = GetQueryJoinPath(queryJoin, path);
                var semanticJoinPath = GetSemanticJoinPath(queryJoin, semanticPath);

                if (predicate == null || predicate(queryJoin))
                {
                    navigationPaths.Add(queryJoinPath, semanticJoinPath);
                }

                foreach (KeyValuePair<string, string> navigationPath in GetNavigationPathsFromQueryJoin(queryJoin.QueryJoins, queryJoinPath, semanticJoinPath, predicate))
                {
                    navigationPaths.Add(navigationPath.Key, navigationPath.Value);
                }
            }

            return navigationPaths;
        }

        /// <summary>
        /// Walks the same join tree as the method above but collects properties that target
        /// ProjectUser. The key is "&lt;join path&gt;|&lt;property&gt;" and the value is
        /// "&lt;semantic path&gt;.&lt;display name&gt;".
        /// </summary>
        private Dictionary<string, string> GetProjectUserNavigationPathsFromQueryJoin(IEnumerable<QueryJoinViewModel> queryJoins, string path, string semanticPath)
        {
            var projectUserNavigationPaths = new Dictionary<string, string>();

            foreach (var queryJoin in queryJoins)
            {
                var queryJoinPath = GetQueryJoinPath(queryJoin, path);
                var semanticJoinPath = GetSemanticJoinPath(queryJoin, semanticPath);

                foreach (var queryProperty in queryJoin.QueryProperties)
                {
                    if (queryProperty.GenericPropertyTargetTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
                    {
                        projectUserNavigationPaths.Add(string.Format("{0}|{1}", queryJoinPath, queryProperty.PropertyName),
                            string.Format("{0}.{1}", semanticJoinPath, queryProperty.LocalizedDisplayName));
                    }
                }

                foreach (KeyValuePair<string, string> projectUserNavigationPath in GetProjectUserNavigationPathsFromQueryJoin(queryJoin.QueryJoins, queryJoinPath, semanticJoinPath))
                {
                    projectUserNavigationPaths.Add(projectUserNavigationPath.Key, projectUserNavigationPath.Value);
                }
            }

            return projectUserNavigationPaths;
        }

        /// <summary>
        /// Lazy iterator: each join yields its own properties before those of its nested joins.
        /// AddRange in RefreshProperties enumerates it at once.
        /// </summary>
        private IEnumerable<KeyValuePair<string, QueryPropertyViewModel>> GetProperties(IEnumerable<QueryJoinViewModel> queryJoins, string path)
        {
            foreach (var queryJoin in queryJoins)
            {
                var joinPath = GetQueryJoinPath(queryJoin, path);
                foreach (var queryProperty in queryJoin.QueryProperties)
                {
                    yield return new KeyValuePair<string, QueryPropertyViewModel>(joinPath, queryProperty);
                }

                foreach (var queryProperty in GetProperties(queryJoin.QueryJoins, joinPath))
                {
                    yield return queryProperty;
                }
            }
        }

        public string ContextElementSemanticName
        {
            get { return _contextElementSemanticName; }
            internal set
            {
                if (_contextElementSemanticName != value)
                {
                    _contextElementSemanticName = value;
                    FirePropertyChanged("ContextElementSemanticName");
                }
            }
        }

        /// <summary>
        /// Reacts only to IsMarkedThreeState. A null, indeterminate value is not pushed down, so
        /// descendants keep their own marks.
        /// </summary>
        private void QueryJoinViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = (QueryJoinViewModel) sender;

            if (e.PropertyName == "IsMarkedThreeState")
            {
                if (model.IsMarkedThreeState.HasValue)
                {
                    UpdateAllChildren(model, model.IsMarkedThreeState);
                }
            }
        }
        /// <summary>
        /// Assigns the value to each non-null child and then recurses, so every descendant returned
        /// through GetAllChildren ends up with the same mark.
        /// </summary>
        private static void UpdateAllChildren(ViewModel model, bool? isChecked)
        {
            foreach (var child in model.GetAllChildren())
            {
                if (child != null)
                {
                    child.IsMarkedThreeState = isChecked;
                    UpdateAllChildren(child, isChecked);
                }
            }
        }
        
        /// <summary>
        /// The value is always stored, but PropertyChanged is raised only when it goes from null to
        /// non-null, or when EqualsIgnoreVersion reports a different id. A change in version alone
        /// raises nothing.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            internal set
            {
                var lastValue = _contextStereoTypeId;
                _contextStereoTypeId = value;

                if ((lastValue == null && _contextStereoTypeId != null)
                    || (lastValue != null && !lastValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        /// <summary>
        /// For example, path "Task" and NavigationProperty "Owner" give "Task.Owner". With a
        /// stereotype set and TargetElementSemanticName "Lead", the result is "Task.Owner/Lead".
        /// </summary>
        private static string GetQueryJoinPath(QueryJoinViewModel queryJoin, string path)
        {
            var stereoKindName = string.Empty;

            if (queryJoin.ContextStereoTypeId != null)
            {
                stereoKindName = string.Format("{0}{1}", "/", queryJoin.TargetElementSemanticName);
            }

            return string.Format("{0}.{1}{2}", path, queryJoin.NavigationProperty, stereoKindName);
        }

        private static string GetSemanticJoinPath(QueryJoinViewModel queryJoin, string semanticPath)
        {
            // The key is "<DeclaringTypeFullName>|<NavigationProperty>", and the navigation
            // property name is passed as the second argument.
            var semanticJoin = string.Format("{0}|{1}", queryJoin.DeclaringTypeFullName, queryJoin.NavigationProperty).GetLocalizedString(queryJoin.NavigationProperty);
            // With a stereotype, the target's name leads and the localized navigation name follows
            // in brackets, for example "Task.Lead (Owner)".
            var semanticComponent = queryJoin.ContextStereoTypeId == null
                ? semanticJoin
                : string.Format("{0} ({1})", queryJoin.TargetElementSemanticName, semanticJoin);

            return string.Format("{0}.{1}", semanticPath, semanticComponent);
        }

        public string ContextElementFullName
        {
            get { return _contextElementFullName; }
            internal set
            {
                if (_contextElementFullName != value)
                {
                    _contextElementFullName = value;
                    FirePropertyChanged("ContextElementFullName");
                }
            }
        }
                        
    }
}
