/*
 * Manages a Kanban board pane for one activity. It holds the activity's header data, a list of
 * state groups and one flat list of requirements, and sorts and filters those requirements into a
 * given group when asked. Data comes in through CopyFromViewData, which fills the scalar
 * properties and both child collections, attaches or creates per-user view settings, and drops
 * scroll offsets of groups that no longer exist; CopyToViewData writes back only the ids, the
 * collections and the settings. Loading and refreshing run the same service query, scoped to an
 * entity context built from KanbanBoardId when one is known and otherwise to this model.
 * KanbanBoardId survives serialization as an XML element, so a restored pane can issue that query
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Drawing;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute ties this model to KanbanBoardPaneData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to; view data of any other type
    /// would fail that cast with an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(KanbanBoardPaneData))]
    public class KanbanBoardPaneModel : ValidatingViewModel, IExtendedInitializingView
    {
        #region Attributes

        private string _activityName;
        private Guid _activityUuid;
        private byte[] _activityStateIcon;
        private string _activityStateName;
        private EntityId _activityStateId;
        private string _name;
        private EntityId _kanbanBoardId;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Backing list for every requirement on the board, whatever its group. Requirements
        /// exposes it read-only and GetRequirementsForStateGroup selects from it per group. Inside
        /// this class it changes only through CreateItemInRequirements, RemoveItemFromRequirements,
        /// AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<UserStoryBoardRealizeRequirementViewModel> _requirements =
            new ViewModelCollection<UserStoryBoardRealizeRequirementViewModel>();
        private bool _isReadOnly;
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Service and operation ids shared by InitializeViewModel and Refresh, so both load the
        /// pane through the same query.
        /// </summary>
        private const string QUERY_MODEL_SERVICE_ID =
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService";
        private const string QUERY_OPERATION_ID = "RefreshKanbanBoardPane";
        /// <summary>
        /// Loaded from ViewSettings in CopyFromViewData, and written back to ViewSettings whenever
        /// the property changes.
        /// </summary>
        private bool _onlyShowAssociatedRequirementsFilterActive;
        /// <summary>
        /// Name is the starting sort, the same kind that CopyFromViewData gives to newly created
        /// view settings.
        /// </summary>
        private KanbanBoardRequirementsSortingKind _stateGroupRequirementsSortKind = KanbanBoardRequirementsSortingKind.Name;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
        /// <summary>
        /// Backing list for the state groups; it is also the only list placed in SubElements.
        /// </summary>
        private readonly ViewModelCollection<KanbanBoardPaneStateGroupViewModel> _stateGroups =
            new ViewModelCollection<KanbanBoardPaneStateGroupViewModel>();
        /// <summary>
        /// Maps a group's comma-separated state names (for example "Open,In Progress") to a saved
        /// vertical scroll position. CopyFromViewData removes entries whose key no longer matches
        /// any current group.
        /// </summary>
        public Dictionary<string, double> StateGroupScrollViewerVerticalOffset { get; set; }
        #endregion

        #region Properties

        public string ActivityName
        {
            get => _activityName;
            internal set
            {
                // Like the other simple setters, it stores the value and raises the change
                // notification only when the value actually differs, so assigning the same value
                // again is silent.
                if (_activityName != value)
                {
                    _activityName = value;
                    FirePropertyChanged("ActivityName");
                }
            }
        }

        public Guid ActivityUuid
        {
            get => _activityUuid;
            internal set
            {
                if (_activityUuid != value)
                {
                    _activityUuid = value;
                    FirePropertyChanged("ActivityUuid");
                }
            }
        }

        public byte[] ActivityStateIcon
        {
            get => _activityStateIcon;
            internal set
            {
                // For a byte array, != compares references, so a new array with identical bytes
                // still counts as a change and raises the notification.
                if (_activityStateIcon != value)
                {
                    _activityStateIcon = value;
                    FirePropertyChanged("ActivityStateIcon");
                }
            }
        }

        public string ActivityStateName
        {
            get => _activityStateName;
            internal set
            {
                if (_activityStateName != value)
                {
                    _activityStateName = value;
                    FirePropertyChanged("ActivityStateName");
                }
            }
        }

        public EntityId ActivityStateId
        {
            get => _activityStateId;
            set
            {
                // Validate runs on every assignment, but the notification fires only when the id
                // goes from null to a value, or when the previous id differs from the new one
                // ignoring version. Reassigning the same entity with a newer version is therefore
                // silent.
                var previous = _activityStateId;
                _activityStateId = value;
                Validate();
                if ((previous == null && _activityStateId != null) ||
                    ((previous != null) && (!previous.EqualsIgnoreVersion(_activityStateId))))
                {
                    FirePropertyChanged("ActivityStateId");
                }
            }
        }

        public string Name
        {
            get => _name;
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

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        public EntityId KanbanBoardId
        {
            get => _kanbanBoardId;
            set
            {
                // Same notification rule as ActivityStateId; this id also decides the query scope
                // in InitializeViewModel and Refresh, and it is what gets serialized.
                var previous = _kanbanBoardId;
                _kanbanBoardId = value;
                Validate();
                if ((previous == null && _kanbanBoardId != null) ||
                    ((previous != null) && (!previous.EqualsIgnoreVersion(_kanbanBoardId))))
                {
                    FirePropertyChanged("KanbanBoardId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public override bool RefreshViewOnManualChildRefresh => true;

        /// <summary>
        /// Holds all sub elements
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;


        /// <summary>
        /// Called from the constructor after the field initializers have created _stateGroups. Only
        /// the state groups are added, so requirements never appear among SubElements.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_stateGroups);
        }

        /// <summary>
        /// The source read-only ObservableCollection that holds StateGroups for this ViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<KanbanBoardPaneStateGroupViewModel>
            StateGroups { get; private set; }


        /// <summary>
        /// Creates a new instance of KanbanBoardPaneStateGroupViewModel
        /// </summary>
        /// <param name="localInitialization">
        /// If this is true the item will just be initialized locally without calling infrastructure code.
        /// </param>
        public KanbanBoardPaneStateGroupViewModel CreateItemInStateGroups(bool localInitialization)
        {
            KanbanBoardPaneStateGroupViewModel item;

            // Local initialization gives the item this model's EntityId and this as parent without
            // involving the view model service; otherwise the service creates and initializes the
            // item with this as its parent.
            if (localInitialization)
            {
                item = new KanbanBoardPaneStateGroupViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<KanbanBoardPaneStateGroupViewModel>(this);
            }

            // Registers the item under this parent in the backing list, so it shows up at once
            // through the read-only StateGroups wrapper.
            _stateGroups.Add(this, item);

            return item;
        }

        /// <summary>
        /// The source read-only ObservableCollection that holds Requirements for this ViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<UserStoryBoardRealizeRequirementViewModel>
            Requirements { get; private set; }

        /// <summary>
        /// Creates a new instance of UserStoryBoardRealizeRequirementViewModel
        /// </summary>
        /// <param name="localInitialization">
        /// If this is true the item will just be initialized locally without calling infrastructure code.
        /// </param>
        public UserStoryBoardRealizeRequirementViewModel CreateItemInRequirements(
            bool localInitialization)
        {
            UserStoryBoardRealizeRequirementViewModel item;

            if (localInitialization)
            {
                item = new UserStoryBoardRealizeRequirementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UserStoryBoardRealizeRequirementViewModel>(this);
            }

            // Same registration as for state groups; the new requirement is then covered by the
            // RequirementCurrentStateId observation set up in the constructor.
            _requirements.Add(this, item);

            return item;
        }

        /// <summary>
        /// Remove an item from the collection of Requirements
        /// </summary>
        public void RemoveItemFromRequirements(UserStoryBoardRealizeRequirementViewModel item)
        {
            _requirements.Remove(item);
        }

        #endregion

        #region Constructors

        public KanbanBoardPaneModel()
        {
            // The read-only wrappers are created once over the backing lists, so views bound to
            // Requirements and StateGroups see later adds and removes without being rebound.
            Requirements = new ReadOnlyObservableCollection<UserStoryBoardRealizeRequirementViewModel>(_requirements);
            StateGroups = new ReadOnlyObservableCollection<KanbanBoardPaneStateGroupViewModel>(_stateGroups);
            // When any requirement's RequirementCurrentStateId changes, OnRequirementChanged runs
            // so the groups pick up requirements that moved to another state.
            _requirements.Observe(this, OnRequirementChanged, nameof(UserStoryBoardRealizeRequirementViewModel.RequirementCurrentStateId));
            InitSubElements();
            StateGroupScrollViewerVerticalOffset = new Dictionary<string, double>();
            ObserveChildren(_requirements);
        }

        /// <summary>
        /// Raising change notifications for both collection properties makes bound views read them
        /// again, which in turn calls GetRequirementsForStateGroup with the new states. Neither
        /// collection is modified here.
        /// </summary>
        public void OnRequirementChanged()
        {
            FirePropertyChanged("StateGroups");
            FirePropertyChanged("Requirements");
        }

        /// <summary>
        /// Each validator passes a null error, so this clears the validation error of every listed
        /// property. It runs from several setters, including ActivityStateId, Name, KanbanBoardId,
        /// StereoTypeHierarchy and ViewSettings.
        /// </summary>
        protected override void Validate()
        {
            ValidateActivityName();
            ValidateActivityUuid();
            ValidateActivityStateIcon();
            ValidateActivityStateName();
            ValidateActivityStateId();
            ValidateName();
            ValidateKanbanBoardId();
            ValidateStereoTypeHierarchy();
            ValidateStateGroups();
            ValidateRequirements();
            ValidateIsReadOnly();
            ValidateSubElementsSortCriteria();
            ValidateStateGroupRequirementsSortKind();
            ValidateOnlyShowAssociatedRequirementsFilterActive();
            ValidateViewSettings();
            ValidateStateGroupScrollViewerVerticalOffset();
        }

        private void ValidateActivityName()
        {
            const string error = null;
            SetValidationError(nameof(ActivityName), error);
        }

        private void ValidateActivityUuid()
        {
            const string error = null;
            SetValidationError(nameof(ActivityUuid), error);
        }

        private void ValidateActivityStateIcon()
        {
            const string error = null;
            SetValidationError(nameof(ActivityStateIcon), error);
        }

        private void ValidateActivityStateName()
        {
            const string error = null;
            SetValidationError(nameof(ActivityStateName), error);
        }

        private void ValidateActivityStateId()
        {
            const string error = null;
            SetValidationError(nameof(ActivityStateId), error);
        }

        private void ValidateName()
        {
            const string error = null;
            SetValidationError(nameof(Name), error);
        }

        private void ValidateKanbanBoardId()
        {
            const string error = null;
            SetValidationError(nameof(KanbanBoardId), error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            const string error = null;
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }

        private void ValidateStateGroups()
        {
            const string error = null;
            SetValidationError(nameof(StateGroups), error);
        }

        private void ValidateRequirements()
        {
            const string error = null;
            SetValidationError(nameof(Requirements), error);
        }

        /// <summary>
        /// Appends requirements, then state groups, then the view settings to the children returned
        /// by the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModelChildren = base.GetChildren();

            viewModelChildren.AddRange(_requirements);
            viewModelChildren.AddRange(_stateGroups);
            viewModelChildren.Add(_viewSettings);

            return viewModelChildren;
        }

        /// <summary>
        /// Routes a child to its slot by property name; names not handled here go to the base
        /// class. The parent is set afterwards for every child, including those passed to the base
        /// class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Requirements":
                    _requirements.Add((UserStoryBoardRealizeRequirementViewModel)childViewModel);
                    break;
                case "StateGroups":
                    _stateGroups.Add((KanbanBoardPaneStateGroupViewModel)childViewModel);
                    break;
                case "ViewSettings":
                    _viewSettings = (KanabanBoardInstanceSettingViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var modelData = (KanbanBoardPaneData)viewData;

            // Values go through the property setters, so each changed value raises its
            // notification. ActivityStateId, Name, KanbanBoardId and StereoTypeHierarchy also
            // trigger Validate.
            ActivityName = modelData.ActivityName;
            ActivityUuid = modelData.ActivityUuid;
            ActivityStateIcon = modelData.ActivityStateIcon;
            ActivityStateName = modelData.ActivityStateName;
            ActivityStateId = modelData.ActivityStateId;
            Name = modelData.Name;
            KanbanBoardId = modelData.KanbanBoardId;
            StereoTypeHierarchy = modelData.StereoTypeHierarchy;

            _requirements.CopyFromViewDataCollection(this, modelData.Requirements);

            _stateGroups.CopyFromViewDataCollection(this, modelData.StateGroups);

            // The factory reuses or creates the settings view model for the incoming data. When
            // the data carries no settings the property becomes null, which leads to the creation
            // branch below.
            ViewSettings = modelData.ViewSettings != null ? ViewModelFactory.GetOrCreate<KanabanBoardInstanceSettingViewModel>(this, modelData.ViewSettings) : null;

            // A blank or whitespace name from the data is replaced by the localized default title.
            if (string.IsNullOrWhiteSpace(Name))
            {
                Name = LocalizationService.Localize("KanbanBoardPane_Title");
            }


            // With no stored settings and a logged-in user, new per-user settings are created,
            // keyed by the activity's Guid as a string and starting with Name sorting, and
            // inserted through the service. With neither settings nor an active user, no settings
            // are created and the filter and sort keep their current values.
            if (ViewSettings == null && ApplicationService.ActiveUser != null)
            {
                ViewSettings = new KanabanBoardInstanceSettingViewModel();
                ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                ViewSettings.ViewUuid = ActivityUuid + "";
                ViewSettings.SortingKindAsEnum = KanbanBoardRequirementsSortingKind.Name;
                ViewModelService.InsertViewModel(ViewSettings);
            }
            else if (ViewSettings != null)
            {
                // Stored settings feed the filter and sort properties. Those setters write the
                // same values back into ViewSettings, so nothing is lost.
                OnlyShowAssociatedRequirementsFilterActive = ViewSettings.OnlyShowAssociatedRequirements;
                StateGroupRequirementsSortKind = ViewSettings.SortingKindAsEnum;
            }

            // Example: the groups produce the keys "Open,New" and "Done", and the dictionary holds
            // "Open,New" and "Review". Only "Review" is removed, so the offset of "Open,New"
            // survives the reload.
            var activeStateNames = StateGroups.Select(sg => sg.GetCommaSeperatedStateNames()).ToList();
            // The entries are copied to a list first, because removing from a Dictionary while
            // enumerating it throws InvalidOperationException.
            var toRemove = StateGroupScrollViewerVerticalOffset.ToList();
            foreach (var scrollOffSet in toRemove)
            {
                if(activeStateNames.Contains(scrollOffSet.Key)) continue;
                StateGroupScrollViewerVerticalOffset.Remove(scrollOffSet.Key);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only ActivityStateId, the two collections, the settings and KanbanBoardId are
            // written. Names, the icon, the Uuid and the stereotype hierarchy are not copied back.
            var modelData = (KanbanBoardPaneData)viewData;

            modelData.ActivityStateId = ActivityStateId;

            modelData.Requirements = _requirements.GetViewDataCollection<UserStoryBoardRealizeRequirementViewData>();

            modelData.StateGroups = _stateGroups.GetViewDataCollection<KanbanBoardPaneStateGroupViewData>();

            modelData.ViewSettings = ViewSettings != null ? ViewSettings.GetViewData<KanabanBoardInstanceSettingViewData>() : null;

            modelData.KanbanBoardId = KanbanBoardId;

        }

        /// <summary>
        /// Yields up to three ids, each only when non-null: the pane's own EntityId, the activity
        /// state and the board.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (ActivityStateId != null)
                yield return ActivityStateId;

            if (KanbanBoardId != null)
                yield return KanbanBoardId;
        }

        #endregion

        public override bool IsAutoRefreshDisabled => false;

        /// <summary>
        /// Initializes a view model.
        /// </summary>
        /// <param name="additionalSerializationInfo">The additional dependent serialization info which was saved in the serialization state.</param>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // The board id is restored from serialized XML only when it is still missing. A parse
            // failure is swallowed and leaves it null, so the query then falls back to this model
            // as its scope.
            if (KanbanBoardId == null && additionalSerializationInfo != null)
            {
                try
                {
                    KanbanBoardId = EntityId.FromXElement(additionalSerializationInfo);
                }
                catch (Exception)
                {
                }
            }

            ViewModel scopeViewModel;
            // A known board id scopes the query to a fresh entity context built for that id;
            // without one, this model itself is the scope.
            if (KanbanBoardId != null)
            {
                var entityContextMode = new EntityContextViewModel();
                entityContextMode.Init(KanbanBoardId);
                scopeViewModel = entityContextMode;
            }
            else
            {
                scopeViewModel = this;
            }

            // The result of the operation is returned as the initialized view model and may be a
            // different instance from this one.
            return ViewModelService.ExecuteOperation(QUERY_MODEL_SERVICE_ID,
                QUERY_OPERATION_ID, scopeViewModel);
        }

        /// <summary>
        /// Sets each requirement's DominantColor from the icon of its current state. Requirements
        /// without a current state id are skipped and keep their color.
        /// </summary>
        private void SetDominantColorsOfElements()
        {
            IDictionary<string, Color> requirementStateIdColors = new Dictionary<string, Color>();
            foreach (var req in _requirements)
            {
                var currentStateId = req.RequirementCurrentStateId?.Id;
                if (currentStateId != null)
                {
                    // The color is cached per state id. Three requirements in the same state cost
                    // a single GetDominantColorBitwise call, and the second and third reuse the
                    // stored color.
                    if (!requirementStateIdColors.TryGetValue(currentStateId, out Color dominantColor))
                    {
                        dominantColor =
                            ImageService.GetDominantColorBitwise(req.RequirementCurrentStateIcon);
                        requirementStateIdColors[currentStateId] = dominantColor;
                    }

                    req.DominantColor = dominantColor;
                }
            }
        }

        /// <summary>
        /// Gets the serialization information on a view model.
        /// </summary>
        /// <returns>The additional dependent serialization info which should be saved in the serialization state.</returns>
        public XElement GetAdditionalSerializationInfo()
        {
            // Counterpart of InitializeViewModel: writes the board id as a KanbanBoardId element,
            // or nothing when there is no id, which leaves the restore path scoping the query to
            // this model.
            return KanbanBoardId == null
                ? null
                : KanbanBoardId.ToXmlElement("KanbanBoardId");
        }

        /// <summary>
        /// Refreshes the data of the view model from the DataService.
        /// <param name="executeAsync">if set to true the refresh will be executed asynchronously (in a background thread). Otherwise the refresh will block the calling thread.</param>
        /// </summary>
        public override void Refresh(bool executeAsync)
        {
            // Uses the same scope choice as InitializeViewModel and runs the query synchronously
            // here.
            ViewModel refreshedViewModel;
            if (KanbanBoardId != null)
            {
                var scopeViewModel = new EntityContextViewModel();
                scopeViewModel.Init(KanbanBoardId);
                refreshedViewModel = ViewModelService.ExecuteOperation(QUERY_MODEL_SERVICE_ID, QUERY_OPERATION_ID, scopeViewModel);
            }
            else
            {
                refreshedViewModel = ViewModelService.ExecuteOperation(QUERY_MODEL_SERVICE_ID, QUERY_OPERATION_ID, this);
            }
            // When the query returns nothing, or a model whose entity differs from this one
            // ignoring version, this pane is queued for removal through the view service
            // dispatcher. If a model was returned, opening it in the document host is queued after
            // the removal. When the entity matches, nothing more happens here.
            if (refreshedViewModel == null || refreshedViewModel.EntityId == null || !refreshedViewModel.EntityId.EqualsIgnoreVersion(EntityId))
            {
                ViewModelService.ViewService.Dispatch(new Action(() => ViewModelService.RemoveViewModel(this)), new object[0]);
                if (refreshedViewModel != null)
                    ViewModelService.ViewService.Dispatch(new Action(() => WpfViewService.PaneService.OpenInDocumentContentHost(refreshedViewModel, true)), new object[0]);
            }
        }

        /// <summary>
        /// Gets the request for a refresh.
        /// </summary>
        /// <param name="depth">The depth to refresh (currently may only be zero).</param>
        /// <param name="refreshLoadedCompleteSubTree">if set to true a refresh query is required even if all (transitive) children are already loaded (for instance if only a property or the ParentViewModelId has changed).</param>
        /// <param name="queryRequest">The data service query request for the refresh or null if no refresh query is required.</param>
        /// <param name="viewModelToBeRefreshed">The view model that must be refreshed. Typically this is root of the view so this is the same string as for all view models of the same view.</param>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree,
            out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            // Is never refreshed automatically
            queryRequest = null;
            viewModelToBeRefreshed = null;
            // Returning false with both out values null tells the caller there is no refresh query
            // for this model.
            return false;
        }

        /// <summary>
        /// A change is mirrored into ViewSettings.SortingKindAsEnum, so the chosen sort is kept
        /// with the per-user settings.
        /// </summary>
        public KanbanBoardRequirementsSortingKind StateGroupRequirementsSortKind
        {
            get => _stateGroupRequirementsSortKind;
            set
            {
                if (_stateGroupRequirementsSortKind != value)
                {
                    _stateGroupRequirementsSortKind = value;
                    if (ViewSettings != null)
                    {
                        ViewSettings.SortingKindAsEnum = value;
                    }
                    FirePropertyChanged(nameof(StateGroupRequirementsSortKind));
                }
            }
        }

        
        /// <summary>
        /// Returns a deferred LINQ sequence: the filter and sort run again each time it is
        /// enumerated, against the current contents of Requirements.
        /// </summary>
        public IEnumerable<UserStoryBoardRealizeRequirementViewModel> GetRequirementsForStateGroup(KanbanBoardPaneStateGroupViewModel stateGroup)
        {
            // A requirement belongs to the group when its current state name is one of the group's
            // StateNames. For example, a group with {"Open","In Progress"} picks up requirements
            // whose current state is "Open".
            var requirementsForStateGroup = Requirements.Where(req => stateGroup.StateNames.Contains(req.RequirementCurrentStateName));

            IEnumerable<UserStoryBoardRealizeRequirementViewModel> filteredRequirementsForStateGroup;

            // With a user or group filter, a requirement is kept when any of its associated
            // project users has a login in the group's user list, or belongs to one of the group's
            // project groups. It is also kept when the group filters for the logged-in user and
            // that user is associated. Without such a filter, every state-matched requirement
            // stays.
            if (stateGroup.HasProjectUserOrGroupFilter)
            {
                var stateGroupProjectUserLogIns = stateGroup.AssociatedProjectUsers.Select((apu) => apu.UserLogIn).ToList();
                var stateGroupProjectGroupUuids = stateGroup.AssociatedProjectGroups.Select((apg) => apg.Uuid).ToList();

                // Example: the group lists user login u1 and project group G. A requirement whose
                // associated user has login u2 but is a member of G is kept; one with only u2 and
                // no shared group is dropped unless the logged-in-user rule matches.
                filteredRequirementsForStateGroup = requirementsForStateGroup.Where(req =>
                    req.AssociatedProjectUsers.Any(apu =>
                        (stateGroupProjectUserLogIns.Contains(apu.DatabaseUserLogin) ||
                        stateGroupProjectGroupUuids.Any((uuid) => apu.MemberProjectGroupUuids.Contains(uuid))))

                    || (stateGroup.HasLoggedInUserFilter && req.IsCurrentUserAssociated)
                    );
            }
            else
            {
                filteredRequirementsForStateGroup = requirementsForStateGroup;
            }


            // Stereotype and State sorting use RequirementName as the tie-breaker; Name sorting
            // orders by RequirementName alone.
            switch (StateGroupRequirementsSortKind)
            {
                case KanbanBoardRequirementsSortingKind.Stereotype:
                    return filteredRequirementsForStateGroup.OrderBy(req => req.RequirementStereoTypeName)
                        .ThenBy(req => req.RequirementName);

                case KanbanBoardRequirementsSortingKind.Name:
                    return filteredRequirementsForStateGroup.OrderBy(req => req.RequirementName);

                case KanbanBoardRequirementsSortingKind.State:
                    return filteredRequirementsForStateGroup.OrderBy(req => req.RequirementCurrentStateName)
                        .ThenBy(req => req.RequirementName);

                default:
                    return requirementsForStateGroup;
            }
        }

        /// <summary>
        /// A change is mirrored into ViewSettings.OnlyShowAssociatedRequirements. The change
        /// notification goes out under the name IsReqFilterActive.
        /// </summary>
        public bool OnlyShowAssociatedRequirementsFilterActive
        {
            get => _onlyShowAssociatedRequirementsFilterActive;
            set
            {
                if (_onlyShowAssociatedRequirementsFilterActive != value)
                {
                    _onlyShowAssociatedRequirementsFilterActive = value;
                    if (ViewSettings != null)
                    {
                        ViewSettings.OnlyShowAssociatedRequirements = value;
                    }
                    FirePropertyChanged("IsReqFilterActive");
                }
            }
        }

        /// <summary>
        /// Remove an item from the collection of StateGroups
        /// </summary>
        public void RemoveItemFromStateGroups(KanbanBoardPaneStateGroupViewModel item)
        {
            // Removing a group leaves its scroll offset in StateGroupScrollViewerVerticalOffset
            // until the next CopyFromViewData drops unmatched keys.
            _stateGroups.Remove(item);
        }


        private void ValidateIsReadOnly()
        {
            const string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        private void ValidateSubElementsSortCriteria()
        {
            const string error = null;
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }

        private void ValidateStateGroupRequirementsSortKind()
        {
            const string error = null;
            SetValidationError(nameof(StateGroupRequirementsSortKind), error);
        }

        private void ValidateOnlyShowAssociatedRequirementsFilterActive()
        {
            const string error = null;
            SetValidationError(nameof(OnlyShowAssociatedRequirementsFilterActive), error);
        }

        private KanabanBoardInstanceSettingViewModel _viewSettings;

        /// <summary>
        /// A new non-null settings model gets this pane as its parent before Validate runs and the
        /// change is announced; assigning the same instance again does nothing.
        /// </summary>
        public KanabanBoardInstanceSettingViewModel ViewSettings
        {
            get => _viewSettings;
            set
            {
                if (_viewSettings != value)
                {
                    _viewSettings = value;
                    if (_viewSettings != null)
                    {
                        _viewSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ViewSettings");
                }
            }
        }

        private void ValidateViewSettings()
        {
            const string error = null;
            SetValidationError(nameof(ViewSettings), error);
        }

        private void ValidateStateGroupScrollViewerVerticalOffset()
        {
            const string error = null;
            SetValidationError(nameof(StateGroupScrollViewerVerticalOffset), error);
        }
    }
}
