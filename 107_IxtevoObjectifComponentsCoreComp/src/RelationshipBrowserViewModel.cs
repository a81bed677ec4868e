/*
 * Presents a relationship browser tree whose top level is a list of package view models, and
 * reloads it from a core service. Refresh sends QueryRelationshipInformation to the
 * RelationshipBrowserService operation. Then, on the view service's dispatcher, it copies the
 * returned RelationshipBrowserViewData into this model, which sets the context name and id and
 * fills Packages, and expands the tree. SubElements is a composite list built over the Packages
 * wrapper. Name combines a localized header chosen by TargetStereoTypeName with SourceName, which
 * Refresh sets from the context name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(RelationshipBrowserViewData))]
    public class RelationshipBrowserViewModel : ViewModel
    {
        #region Fields

        private ObservableCompositeList _subElements;

        private string _sourceName;
        private string _targetStereoTypeName;

        /// <summary>
        /// Starts as Position until a caller changes it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

        private string _contextEntityName;
        private EntityId _contextEntityId;
        private EntityId _dataContextId;

        /// <summary>
        /// Typed as plain ViewModel, so packages of any view model type can be stored and no cast
        /// is needed in AddChild.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();

        #endregion Fields

        #region Constructors

        public RelationshipBrowserViewModel()
        {
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

            // Must run after Packages is assigned, because InitSubElements adds the Packages
            // wrapper to the composite list. In the reverse order, the list would receive null.
            InitSubElements();
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(Packages);

            _subElements = subElements;
        }

        #endregion Constructors

        #region Properties

        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// The setter raises a notification only on a real change; nothing in this class reorders
        /// items when the value changes.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion Properties

        #region ViewModelTree

        /// <summary>
        /// Base children first, then the packages, so tree walks such as GetAllChildren reach them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_packages.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A child named "Packages" is stored as is; other names go to the base. The parent link is
        /// set after the switch either way.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Packages":
                    _packages.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion ViewModelTree

        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            var relationshipBrowserViewData = (RelationshipBrowserViewData)viewData;
            // The name and id go through their internal setters, which raise notifications on
            // change, before the packages are copied with this model as parent.
            ContextEntityName = relationshipBrowserViewData.ContextEntityName;
            ContextEntityId = relationshipBrowserViewData.ContextEntityId;

            // viewdata properties => _packages
            _packages.CopyFromViewDataCollection(this, relationshipBrowserViewData.Packages);
        }

        #endregion CopyFromViewData

        #region GetObservedEntityIds

        /// <summary>
        /// Yields EntityId and then ContextEntityId, leaving out nulls, so zero to two ids come
        /// back.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextEntityId != null)
            {
                yield return ContextEntityId;
            }
        }

        #endregion GetObservedEntityIds

        #region RelationshipBrowserViewModelHelperMethods

        /// <summary>
        /// No change notification is raised. Name is computed from this value, so assigning it does
        /// not notify listeners of Name either.
        /// </summary>
        public string SourceName
        {
            get => _sourceName;
            set => _sourceName = value;
        }

        public string TargetStereoTypeName
        {
            get => _targetStereoTypeName;
            set => _targetStereoTypeName = value;
        }

        #endregion RelationshipBrowserViewModelHelperMethods


        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

        /// <summary>
        /// set value for context entity name 
        /// </summary>
        public string ContextEntityName
        {
            get => _contextEntityName;

            internal set
            {
                // Notifies only when the string actually differs.
                if (_contextEntityName != value)
                {
                    _contextEntityName = value;
                    FirePropertyChanged("ContextEntityName");
                }
            }
        }

        /// <summary>
        /// set value for Context entity id
        /// </summary>
        public EntityId ContextEntityId
        {
            get => _contextEntityId;

            internal set
            {
                EntityId values = _contextEntityId;

                _contextEntityId = value;

                // Null to a value, or a different entity ignoring version, raises ContextEntityId.
                // The same entity at another version, or null to null, raises nothing.
                if (values == null && _contextEntityId != null || (values != null && !values.EqualsIgnoreVersion(_contextEntityId)))
                {
                    FirePropertyChanged("ContextEntityId");
                }
            }
        }

        /// <summary>
        /// set value for dataContext id
        /// </summary>
        public EntityId DataContextId
        {
            get => _dataContextId;
            internal set
            {
                // Unlike ContextEntityId, this compares with the != operator instead of
                // EqualsIgnoreVersion.
                if (_dataContextId != value)
                {
                    _dataContextId = value;
                    FirePropertyChanged("DataContextId");
                }
            }
        }


        public string Name
        {
            get
            {
                // For TargetStereoTypeName "Requirement", the localization key is
                // "RelationshipBrowserHeader_Requirement", and the localized text is then used as
                // a format string with SourceName as {0}. A null TargetStereoTypeName gives the
                // key "RelationshipBrowserHeader_".
                string format = LocalizationService.Localize(
                    $"RelationshipBrowserHeader_{TargetStereoTypeName}");
                return string.Format(format, SourceName);
            }
        }

        /// <summary>
        /// Supplied by callers; Refresh does nothing while this is null.
        /// </summary>
        public QueryRelationshipInformationModel QueryRelationshipInformation { get; set; }

        #region RefreshView

        public override bool RefreshViewOnManualChildRefresh => true;

        /// <summary>
        /// Returns false with both outputs null, so no query request is offered; loading happens in
        /// Refresh instead.
        /// </summary>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            queryRequest = null;
            viewModelToBeRefreshed = null;
            return false;
        }

        public override void Refresh(bool executeAsync)
        {
            // Without a query, the method returns before any service call. Otherwise,
            // ExecuteOperation receives the query object for both of its last two arguments, and
            // its result is held until the dispatched block runs.
            if (QueryRelationshipInformation == null)
            {
                return;
            }

            // Call CoreService
            var refreshedViewData = ViewModelService.ExecuteOperation<RelationshipBrowserViewData>(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RelationshipBrowserService",
                "QueryRelationshipBrowser",
                QueryRelationshipInformation,
                QueryRelationshipInformation);

            // The order inside the dispatched block matters. InternalCopyFromViewData must come
            // first: it fills Packages before ExpandRelationshipBrowser walks GetAllChildren, and
            // it sets ContextEntityId and ContextEntityName, which the last two lines copy into
            // DataContextId and SourceName.
            ViewModelService.ViewService.Dispatch(() =>
            {
                InternalCopyFromViewData(refreshedViewData);
                OpenRelationshipBrowserService.ExpandRelationshipBrowser(GetAllChildren());
                DataContextId = ContextEntityId;
                SourceName = ContextEntityName;
            });

        }
        #endregion RefreshView
    }
}
