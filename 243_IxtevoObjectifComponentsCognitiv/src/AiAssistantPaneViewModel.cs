/*
 * Holds the state of the AI assistant pane: a set of string fields, the id of the configurable
 * assistant it uses, and a list of child item view models. Values travel between this class and
 * AiAssistantPaneViewData through CopyFromViewData and CopyToViewData. QueryAssistant fills the
 * pane by running a service operation that receives the pane as its argument. Refresh first
 * detaches items that have no entity id and then calls QueryAssistant; the next CopyFromViewData
 * adds those items back after the copied ones. InitializeViewModel and
 * GetAdditionalSerializationInfo save the assistant id to XML and restore it from XML, which lets
 * a pane be rebuilt and queried again.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Represents the view model for the AI Assistant pane.
    /// </summary>
    [ViewModelAttribute(typeof(AiAssistantPaneViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class AiAssistantPaneViewModel : ValidatingViewModel, IExtendedInitializingView
    {
        /// <inheritdoc/>
        public override bool RefreshViewOnManualChildRefresh
        {
            // Returns true unconditionally; no state of the pane changes this answer.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Backing field for ContextElementName; unlike the other string properties, its setter is
        /// internal and does not run Validate.
        /// </summary>
        private string _contextElementName;

        /// <summary>
        /// Gets or sets the name of the assistant context element.
        /// </summary>
        public string ContextElementName
        {
            get
            {
                return _contextElementName;
            }
            internal set
            {
                // string != compares by value, so assigning an equal string raises no
                // notification.
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged(nameof(ContextElementName));
                }
            }
        }

        /// <summary>
        /// Sets the name of the context element.
        /// </summary>
        /// <param name="name">The name of the context element.</param>
        public void SetContextElementName(string name)
        {
            // Public route for changing the name, since the setter is internal; passing the
            // current name changes nothing and fires nothing.
            ContextElementName = name;
        }

        private EntityId _configurableAiAssistantId;
        /// <summary>
        /// Gets or sets the configurable AI assistant id.
        /// </summary>
        public EntityId ConfigurableAiAssistantId
        {
            get
            {
                return _configurableAiAssistantId;
            }
            set
            {
                // The old value is kept so the change test below can compare against it after the
                // assignment.
                EntityId old_ConfigurableAiAssistantId = _configurableAiAssistantId;
                _configurableAiAssistantId = value;
                // Validate runs on every assignment, even when the id is unchanged.
                Validate();
                // Notifies only when the id goes from null to non-null, or when the old id is
                // non-null and its EqualsIgnoreVersion with the new id returns false; assigning
                // null over null fires nothing.
                if ((old_ConfigurableAiAssistantId == null && _configurableAiAssistantId != null) || (old_ConfigurableAiAssistantId != null && !old_ConfigurableAiAssistantId.EqualsIgnoreVersion(_configurableAiAssistantId)))
                {
                    FirePropertyChanged(nameof(ConfigurableAiAssistantId));
                }
            }
        }

        private string _contextElementDescription;
        /// <summary>
        /// Gets or sets the description of the context element.
        /// </summary>
        public string ContextElementDescription
        {
            get
            {
                return _contextElementDescription;
            }
            set
            {
                if (_contextElementDescription != value)
                {
                    _contextElementDescription = value;
                    // Validate re-runs every property validator, not only the one for this
                    // property.
                    Validate();
                    FirePropertyChanged(nameof(ContextElementDescription));
                }
            }
        }

        /// <summary>
        /// Buffer for items that Refresh detached while the query runs; CopyFromViewData adds them
        /// back and empties it, and if no CopyFromViewData follows they stay here until the next
        /// Refresh clears it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _refreshAiAssistantItems = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Backing list behind AiAssistantItems; it is changed only through AddAiAssistantItem,
        /// RemoveAiAssistantItem, CleanUpAiAssistantItems and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _aiAssistantItems = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AiAssistantPaneViewModel"/> class.
        /// </summary>
        public AiAssistantPaneViewModel()
        {
            // The read-only wrapper shows later changes to the private list, so bindings see
            // updates while callers cannot add or remove items directly.
            AiAssistantItems = new ReadOnlyObservableCollection<ViewModel>(_aiAssistantItems);
            ObserveChildren(_aiAssistantItems);
        }

        /// <summary>
        /// Gets a value indicating whether the view model supports refreshing.
        /// </summary>
        /// <param name="depth">The depth of the refresh operation.</param>
        /// <param name="refreshLoadedCompleteSubTree">Indicates whether to refresh the complete loaded subtree.</param>
        /// <param name="queryRequest">The query request to be refreshed.</param>
        /// <param name="viewModelToBeRefreshed">The view model to be refreshed.</param>
        /// <returns><c>true</c> if the view model supports refreshing; otherwise, <c>false</c>.</returns>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            // Returning false with both outputs null supplies no query request; this pane reloads
            // through its own Refresh, which calls QueryAssistant.
            queryRequest = null;
            viewModelToBeRefreshed = null;

            return false;
        }

        /// <summary>
        /// Refreshes the AI Assistant pane.
        /// </summary>
        /// <param name="executeAsync">A value indicating whether to execute the refresh asynchronously.</param>
        public override void Refresh(bool executeAsync)
        {
            // Clears items left over from an earlier Refresh whose CopyFromViewData never ran.
            _refreshAiAssistantItems.Clear();
            // Only items with a null EntityId are buffered and detached; items that have an id
            // stay as they are.
            foreach (var item in _aiAssistantItems.Where(i => i.EntityId == null))
            {
                _refreshAiAssistantItems.Add(item);

                // temporarily detach this item; it is added again after the view data has been copied
                item.SetParentViewModel(null);
            }

            // Refresh ignores the view model that QueryAssistant returns.
            QueryAssistant();
        }

        protected override void Validate()
        {
            // Each of the twelve validators passes a null error for its property, so one call
            // clears the errors of all of them.
            ValidateContextElementName();
            ValidateConfigurableAiAssistantId();
            ValidateContextElementDescription();
            ValidateAiAssistantItems();
            ValidateAiAssistantName();
            ValidateAiAssistantDescription();
            ValidateName();
            ValidateAssistantId();
            ValidateThreadId();
            ValidateUserPrompt();
            ValidateTargetElementStereoTypeHierarchy();
            ValidateResponseId();
        }

        private void ValidateName()
        {
            String validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateConfigurableAiAssistantId()
        {
            String validationError = null;
            SetValidationError(nameof(ConfigurableAiAssistantId), validationError);
        }

        private void ValidateContextElementDescription()
        {
            String validationError = null;
            SetValidationError(nameof(ContextElementDescription), validationError);
        }

        /// <inheritdoc/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AiAssistantPaneViewData data = (AiAssistantPaneViewData)viewData;

            // Values are assigned through the setters, so each changed value runs Validate and
            // raises its own notification; ConfigurableAiAssistantId runs Validate even when it is
            // unchanged.
            ContextElementName = data.ContextElementName;
            ConfigurableAiAssistantId = data.ConfigurableAiAssistantId;
            ContextElementDescription = data.ContextElementDescription;
            AiAssistantName = data.AiAssistantName;
            AiAssistantDescription = data.AiAssistantDescription;
            Name = data.Name;
            AssistantId = data.AssistantId;
            ThreadId = data.ThreadId;
            UserPrompt = data.UserPrompt;
            TargetElementStereoTypeHierarchy = data.TargetElementStereoTypeHierarchy;
            ResponseId = data.ResponseId;
            // The copied collection is applied first and the buffered items are appended after it,
            // so items without an id end up after the copied ones.
            _aiAssistantItems.CopyFromViewDataCollection(this, data.AiAssistantItems);

            // re-add the detached items without entity id
            foreach (var item in _refreshAiAssistantItems)
            {
                // AddAiAssistantItem makes this pane the parent again, adds the item to the list
                // and caches it again.
                AddAiAssistantItem(item);
            }
            // Emptying the buffer stops a later CopyFromViewData from adding the same items a
            // second time.
            _refreshAiAssistantItems.Clear();
        }

        /// <inheritdoc/>
        protected override void CopyToViewData(ViewData viewData)
        {
            AiAssistantPaneViewData data = (AiAssistantPaneViewData)viewData;

            data.ContextElementName = ContextElementName;
            data.ConfigurableAiAssistantId = ConfigurableAiAssistantId;
            data.ContextElementDescription = ContextElementDescription;
            data.AiAssistantName = AiAssistantName;
            data.AiAssistantDescription = AiAssistantDescription;
            data.Name = Name;
            data.AssistantId = AssistantId;
            data.ThreadId = ThreadId;
            data.UserPrompt = UserPrompt;
            data.TargetElementStereoTypeHierarchy = TargetElementStereoTypeHierarchy;
            data.ResponseId = ResponseId;
            // Items are written from the private list, so items without an id that were added back
            // are included.
            data.AiAssistantItems = _aiAssistantItems.GetViewDataCollection<ViewData>();
        }

        /// <inheritdoc/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, the pane's own and the configurable assistant's, and
            // skips any that is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ConfigurableAiAssistantId != null)
            {
                yield return ConfigurableAiAssistantId;
            }
        }

        /// <inheritdoc/>
        protected override List<ViewModel> GetObservedChildren()
        {
            List<ViewModel> childrenToObserve = new List<ViewModel>();
            // Includes every item regardless of access kind; each call returns a new list.
            childrenToObserve.AddRange(_aiAssistantItems.GetAllItemsRegardlessOfAccessKind());
            return childrenToObserve;
        }

        /// <summary>
        /// Gets a read-only collection of AI assistant items.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AiAssistantItems { get; private set; }

        /// <summary>
        /// Adds an AI assistant item to the AI Assistant pane.
        /// </summary>
        /// <param name="newItem">The new AI assistant item to be added.</param>
        public void AddAiAssistantItem(ViewModel newItem)
        {
            // The parent is set before the item enters the list; a null item throws
            // NullReferenceException here, before anything is added.
            newItem.SetParentViewModel(this);
            _aiAssistantItems.Add(newItem);
            // Caching pairs with RemoveViewModelInstanceFromCache in the two removal methods.
            ViewModelCache.CacheViewModel(newItem);
        }

        /// <summary>
        /// Removes an AI assistant item from the AI Assistant pane.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveAiAssistantItem(ViewModel item)
        {
            // Null input returns at once and touches neither the list nor the cache.
            if (item == null)
            {
                return;
            }

            // The parent link is cleared only when it points at this pane, so an item that already
            // has another parent keeps it.
            if (item.ParentViewModel == this)
            {
                item.SetParentViewModel(null);
            }
            _aiAssistantItems.Remove(item);
            // The cache entry is removed by InstanceId after the list removal.
            ViewModelCache.RemoveViewModelInstanceFromCache(item.InstanceId);
        }

        /// <summary>
        /// Removes all AI assistant items of the given type that match the predicate.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the items to be removed.</typeparam>
        /// <param name="predicate">The condition an item must meet to be removed.</param>
        public void CleanUpAiAssistantItems<TViewModel>(Func<TViewModel, bool> predicate) where TViewModel : ViewModel
        {
            // ToList takes a snapshot of the matches before any removal, so the loop does not
            // change the collection it enumerates; with items A, B and C where the predicate holds
            // for A and C, A and C are removed and B stays.
            foreach (var item in _aiAssistantItems.OfType<TViewModel>().Where(predicate).ToList())
            {
                // Unlike RemoveAiAssistantItem, this method leaves the parent link of removed
                // items as it is.
                _aiAssistantItems.Remove(item);
                ViewModelCache.RemoveViewModelInstanceFromCache(item.InstanceId);
            }
        }

        private string _aiAssistantName;
        /// <summary>
        /// Gets or sets the name of the AI assistant.
        /// </summary>
        public string AiAssistantName
        {
            get
            {
                return _aiAssistantName;
            }
            set
            {
                if (_aiAssistantName != value)
                {
                    _aiAssistantName = value;
                    Validate();
                    FirePropertyChanged(nameof(AiAssistantName));
                }
            }
        }

        private string _aiAssistantDescription;
        /// <summary>
        /// Gets or sets the description of the AI assistant.
        /// </summary>
        public string AiAssistantDescription
        {
            get
            {
                return _aiAssistantDescription;
            }
            set
            {
                if (_aiAssistantDescription != value)
                {
                    _aiAssistantDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(AiAssistantDescription));
                }
            }
        }

        private void ValidateContextElementName()
        {
            String validationError = null;
            SetValidationError(nameof(ContextElementName), validationError);
        }

        private void ValidateAiAssistantItems()
        {
            String validationError = null;
            SetValidationError(nameof(AiAssistantItems), validationError);
        }

        private void ValidateAiAssistantName()
        {
            String validationError = null;
            SetValidationError(nameof(AiAssistantName), validationError);
        }

        private void ValidateAiAssistantDescription()
        {
            String validationError = null;
            SetValidationError(nameof(AiAssistantDescription), validationError);
        }

        private string _name;
        /// <summary>
        /// Gets and Sets the Name property.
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
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _assistantId;
        /// <summary>
        /// Gets and Sets the AssistantId property.
        /// </summary>
        public string AssistantId
        {
            get
            {
                return _assistantId;
            }
            set
            {
                if (_assistantId != value)
                {
                    _assistantId = value;
                    Validate();
                    FirePropertyChanged(nameof(AssistantId));
                }
            }
        }

        private string _threadId;
        /// <summary>
        /// Gets and Sets the ThreadId property.
        /// </summary>
        public string ThreadId
        {
            get
            {
                return _threadId;
            }
            set
            {
                if (_threadId != value)
                {
                    _threadId = value;
                    Validate();
                    FirePropertyChanged(nameof(ThreadId));
                }
            }
        }

        private void ValidateAssistantId()
        {
            String validationError = null;
            SetValidationError(nameof(AssistantId), validationError);
        }

        private void ValidateThreadId()
        {
            String validationError = null;
            SetValidationError(nameof(ThreadId), validationError);
        }

        private string _userPrompt;
        /// <summary>
        /// Gets and Sets the UserPrompt property.
        /// </summary>
        public string UserPrompt
        {
            get
            {
                return _userPrompt;
            }
            set
            {
                if (_userPrompt != value)
                {
                    _userPrompt = value;
                    Validate();
                    FirePropertyChanged(nameof(UserPrompt));
                }
            }
        }

        private void ValidateUserPrompt()
        {
            String validationError = null;
            SetValidationError(nameof(UserPrompt), validationError);
        }

        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // The serialized id is read only when no id is set yet, so an id that is already
            // assigned takes precedence over the XML.
            if (ConfigurableAiAssistantId == null && additionalSerializationInfo != null)
            {
                // Any exception while parsing is swallowed and leaves the id null, so unreadable
                // XML produces the null return below.
                try
                {
                    // Assigning through the setter runs Validate and may raise a change
                    // notification.
                    ConfigurableAiAssistantId = EntityId.FromXElement(additionalSerializationInfo);
                }
                catch (Exception)
                {
                }
            }

            if (ConfigurableAiAssistantId == null)
            {
                // Without an assistant id there is nothing to query, so the service call is
                // skipped.
                return null;
            }

            // Returns whatever view model the service operation yields.
            return QueryAssistant();
        }

        public XElement GetAdditionalSerializationInfo()
        {
            // Writes nothing when no id is set; otherwise the element is named
            // ConfigurableAiAssistantId and is the counterpart of the read in InitializeViewModel.
            if (ConfigurableAiAssistantId == null)
            {
                return null;
            }

            return ConfigurableAiAssistantId.ToXmlElement(nameof(ConfigurableAiAssistantId));
        }

        public ViewModel QueryAssistant()
        {
            // The service is named by its full type name as a string, so renaming that class is
            // not caught at compile time.
            var serviceClassType = @"Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistantService";
            var method = @"QueryAssistant";
            // The context carries this pane's EntityId, which may be null.
            var contextViewModel = new EntityContextViewModel();
            contextViewModel.Init(EntityId);
            // The pane itself is the only argument view model passed to the operation.
            return ViewModelService.ExecuteOperation(serviceClassType, method, contextViewModel, new List<ViewModel> { this });
        }

        private string _targetElementStereoTypeHierarchy;
        /// <summary>
        /// Gets and Sets the TargetElementStereoTypeHierarchy property.
        /// </summary>
        public string TargetElementStereoTypeHierarchy
        {
            get
            {
                return _targetElementStereoTypeHierarchy;
            }
            set
            {
                if (_targetElementStereoTypeHierarchy != value)
                {
                    _targetElementStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetElementStereoTypeHierarchy));
                }
            }
        }

        private void ValidateTargetElementStereoTypeHierarchy()
        {
            String validationError = null;
            SetValidationError(nameof(TargetElementStereoTypeHierarchy), validationError);
        }

        private string _responseId;
        /// <summary>
        /// Gets and Sets the ResponseId property.
        /// </summary>
        public string ResponseId
        {
            get
            {
                return _responseId;
            }
            set
            {
                if (_responseId != value)
                {
                    _responseId = value;
                    Validate();
                    FirePropertyChanged(nameof(ResponseId));
                }
            }
        }

        private void ValidateResponseId()
        {
            String validationError = null;
            SetValidationError(nameof(ResponseId), validationError);
        }
    }
}
