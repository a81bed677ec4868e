/*
 * Defines the view models for full-text search results, a drop rule for dragged result items, a
 * drag-drop handler, and the command that runs the search. The command runs the search service
 * operation on a BackgroundWorker against a ProjectSearchViewModel and toggles that view model's
 * IsSearchInProgress flag. On success it opens the returned SearchResultViewModel in a browser
 * pane. The result view model keeps its SearchItemViewModel children in a private collection. It
 * fills that collection from view data, exposes it read-only, and reports the children to the
 * framework through GetChildren and AddChild. Each item copies its display fields from view data,
 * builds message strings for external results and identifiers, and writes back only its two entity
 * ids.
 */
using System;
using System.Collections.Generic;
using global::Ixtevo.RiaFramework.RiaViewModel;
using global::Ixtevo.RiaFramework.RiaViewData;
using global::Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas;
using global::Ixtevo.RiaFramework.RiaAccessScopes;
using global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using global::Ixtevo.RiaFramework.RiaViewModel.Commands;
using global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using global::Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels
{
    [ViewModel(typeof(SearchResultViewData))]
    public class SearchResultViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Holds the plural label key until CopyFromViewData picks the singular or plural key from
        /// the item count.
        /// </summary>
        private string _elementLocalizationString = "SearchViewResultViewMode_Label_Elements";
        /// <summary>
        /// Backing store for FoundItems; every add and remove goes through this collection so the
        /// read-only wrapper sees the change.
        /// </summary>
        private readonly ViewModelCollection<SearchItemViewModel> _foundItems = new ViewModelCollection<SearchItemViewModel>();
      	
        #region Properties

        public global::System.Collections.ObjectModel.ReadOnlyObservableCollection<SearchItemViewModel> FoundItems { get; private set; }

        #endregion
      	
        #region Methods
        
        /// <summary>
        /// A local item is initialised with this view model's EntityId and this as parent, while a
        /// non-local one is built by ViewModelService with this as parent. Both are then appended
        /// with this as owner. The label key is not recomputed here; it only changes in
        /// CopyFromViewData.
        /// </summary>
        public SearchItemViewModel CreateItemInFoundItems(bool localInitialization)
        {
            SearchItemViewModel newItem;
            if (localInitialization)
            {
                newItem = new SearchItemViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<SearchItemViewModel>(this, 0, null);
            }
            _foundItems.Add(this, newItem);
            return newItem;
        }
        
        public void RemoveItemFromFoundItems(SearchItemViewModel item)
        {
            _foundItems.Remove(item);
        }
      		
        #endregion

        public SearchResultViewModel()
        {
            // The wrapper is created once over the private collection, so later changes to
            // _foundItems show through FoundItems without reassigning the property, and callers
            // cannot add to it directly.
            this.FoundItems = new System.Collections.ObjectModel.ReadOnlyObservableCollection<SearchItemViewModel>(this._foundItems);
            FirePropertyChanged("FoundItems");
        }
      
        /// <summary>
        /// Returns the base children followed by every found item in collection order, so framework
        /// walks over children include the search items.
        /// </summary>
        protected override global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(global::System.Linq.Enumerable.Cast<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>(this._foundItems));
            return children;
        }

        /// <summary>
        /// Children announced under the "FoundItems" property go into the private collection and
        /// any other property goes to the base class. The parent is set in both cases.
        /// </summary>
        protected override void AddChild(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "FoundItems")
            {
                this._foundItems.Add((SearchItemViewModel)childViewModel);
                
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);

        }

        /// <summary>
        /// Refills the item collection from the view data and only then recomputes the label key,
        /// so the key matches the new count.
        /// </summary>
        protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
        		var __Data = (SearchResultViewData)viewData;
        		this._foundItems.CopyFromViewDataCollection<SearchItemViewData>(this ,__Data.FoundItems);
        		SetElementLocalizationString();
        }

        /// <summary>
        /// A result list observes only its own entity id, and nothing when that id is null.
        /// </summary>
        protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

        }

        protected override void Validate()
        {
            ValidateFoundItems();
        }

        /// <summary>
        /// Passes a null message for FoundItems, so this validator records no error.
        /// </summary>
        private void ValidateFoundItems()
        {
            string errorMessage = null;
            SetValidationError("FoundItems", errorMessage);
        }

        protected override void CopyToViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Only the item collection is written back; the label key stays on the client.
            var __data = (SearchResultViewData)viewData;
            __data.FoundItems = this._foundItems.GetViewDataCollection<SearchItemViewData>();
        }
        
        private void SetElementLocalizationString()
        {
            // Example: one found item selects the "_Element" key, while zero or three items select
            // the "_Elements" key; the change is always announced, even when the key is unchanged.
            _elementLocalizationString = this._foundItems.Count == 1 ? "SearchViewResultViewMode_Label_Element" : "SearchViewResultViewMode_Label_Elements";
            FirePropertyChanged("ElementLocalizationString");
        }
        
        public string ElementLocalizationString 
        {
             get 
             {
                 return _elementLocalizationString; 
             } 
         }
            
    }

	/// <summary>
	/// The supported command kinds are combined by OR-ing the integer values of the two flags.
	/// </summary>
	[ViewModelCommandSettings((SupportedExtendedViewModelCommandKind)((int)SupportedExtendedViewModelCommandKind.GenericDynamic | (int)SupportedExtendedViewModelCommandKind.Dynamic))]
	[ViewModel(typeof(SearchItemViewData))]
	public class SearchItemViewModel : ValidatingViewModel
	{
      	private string _stereoTypeName;
      	private byte[] _currentStateIcon;
      	private EntityId _stereoTypeId;
      	private EntityId _currentStateId;
        private string _contextLocalization;
        private string _currentStateName;
        /// <summary>
        /// Holds the search rank; a value of -1 passed to the setter never replaces a stored rank.
        /// </summary>
        private long _rank;
        private string _name;
        private string _contextName;
        private bool _isExternalSearchResult;
        private string _identifier;
        private string _qualifiedTechnicalName;

			
		#region Properties

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Display-only properties such as this one have internal setters and raise a change
            // only when the value differs.
            internal set
            {
                if( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public string ContextLocalization
        {
            get
            {
                return _contextLocalization;
            }
            internal set
            {
                if( _contextLocalization != value )
                {
                    _contextLocalization = value;
                    FirePropertyChanged("ContextLocalization");
                }
            }
        }

        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                // Arrays are compared by reference, so assigning a new array with identical bytes
                // still raises a change.
                if( _currentStateIcon != value )
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }
      	
      	public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // The new id is always stored and validated. A change is raised when the id goes
                // from null to non-null or differs ignoring version, so the same id with only a
                // new version raises nothing.
                var _oldValue = _stereoTypeId;
                _stereoTypeId = value;

                Validate();

                if( ( _oldValue == null && _stereoTypeId != null ) || ( _oldValue != null && !_oldValue.EqualsIgnoreVersion(_stereoTypeId) ) )
                    FirePropertyChanged("StereoTypeId");
            }
        }
      	
      	public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            set
            {
                // Follows the same store, validate and notify rule as StereoTypeId.
                var _oldValue = _currentStateId;
                _currentStateId = value;

                Validate();

                if( ( _oldValue == null && _currentStateId != null ) || ( _oldValue != null && !_oldValue.EqualsIgnoreVersion(_currentStateId) ) )
                    FirePropertyChanged("CurrentStateId");
            }
        }
		#endregion

	    public string CurrentStateName
        {
	        get
            {
	            return _currentStateName;
	        }
	        internal set
            {
	            if (_currentStateName != value)
                {
	                _currentStateName = value;
	                FirePropertyChanged("CurrentStateName");
	            }
	        }
	    }

	    public long Rank
        {
	        get
            {
	            return _rank;
	        }
	        set
            {
	            // Example: with a stored rank of 5, setting -1 stores -1 and then restores 5.
	            // Validate and the "Rank" notification still run, even though the value ends
	            // unchanged.
	            if(_rank != value)
	            {
	                var __oldval = _rank;
	                _rank = value;
	                if (_rank == -1L)
	                    _rank = __oldval;
	                Validate();
	                FirePropertyChanged("Rank");
	            }
	        }
	    }

	    public string Name
	    {
	        get
	        {
	            return _name;
	        }
	        // Like the other settable properties here, it revalidates the whole item before
	        // announcing the change.
	        set
	        {
	            if(_name != value)
	            {
	                _name = value;
	                Validate();
	                FirePropertyChanged("Name");
                }
	        }
	    }

	    public string ContextName
	    {
	        get
            {
	            return _contextName;
	        }
	        set
            {
	            if(_contextName != value)
	            {
	                _contextName = value;
	                Validate();
	                FirePropertyChanged("ContextName");
	            }
	        }
	    }

	    public bool IsExternalSearchResult
	    {
	        get
            {
	            return _isExternalSearchResult;
	        }
	        set
            {
	            if (_isExternalSearchResult != value)
	            {
	                _isExternalSearchResult = value;
	                Validate();
	                FirePropertyChanged("IsExternalSearchResult");
	            }	                
	        }
	    }

	    public string Identifier
	    {
	        get
            {
	            return _identifier;
            }
	        set
            {
	            if (_identifier != value)
	            {
	                _identifier = value;
	                Validate();
	                FirePropertyChanged("Identifier");
	            }
	        }
	    }

	    public string QualifiedTechnicalName
	    {
	        get
            {
	            return _qualifiedTechnicalName;
	        }
	        set
            {
	            if(_qualifiedTechnicalName != value)
	            {
	                _qualifiedTechnicalName = value;
	                Validate();
	                FirePropertyChanged("QualifiedTechnicalName");
	            }
	        }
	    }

	    /// <summary>
	    /// Set only in CopyFromViewData and only when Identifier is non-empty; otherwise it keeps
	    /// its previous value.
	    /// </summary>
	    public string IdentifierLocalization { get; private set; }

	    /// <summary>
	    /// Order matters: IsExternalSearchResult, ContextName and Identifier are assigned before
	    /// the two message strings are built from them. Example: an external result with
	    /// ContextName "Repo" gets "_MESSAGE_|SearchFieldControl_SearchItem_Source_Label|Repo".
	    /// </summary>
	    protected override void CopyFromViewData(ViewData viewData)
		{
			var __Data = (SearchItemViewData) viewData;
			this.StereoTypeName = __Data.StereoTypeName;
			this.CurrentStateIcon = __Data.CurrentStateIcon;
			this.StereoTypeId = __Data.StereoTypeId;
			this.CurrentStateId = __Data.CurrentStateId;
			this.CurrentStateName = __Data.CurrentStateName;
			this.Rank = __Data.Rank;
			this.Name = __Data.Name;
			this.ContextName = __Data.ContextName;
			this.IsExternalSearchResult = __Data.IsExternalSearchResult;
		    this.Identifier = __Data.Identifier;
		    this.QualifiedTechnicalName = __Data.QualifiedTechnicalName;
		    // Non-external results leave ContextLocalization as it was.
		    if (IsExternalSearchResult)
		    {
		        //only String literals to use the message manager
		        ContextLocalization = $"_MESSAGE_|SearchFieldControl_SearchItem_Source_Label|{ContextName}";
		    }
		    if (!string.IsNullOrEmpty(Identifier))
                //only String literals to use the message manager
		        IdentifierLocalization = $"_MESSAGE_|SearchFieldControl_SearchItem_Identifier_Label|{Identifier}";

		}

        /// <summary>
        /// Runs on every settable property change and on each assignment in CopyFromViewData. Every
        /// validator it calls passes a null message.
        /// </summary>
        protected override void Validate()
        {
		    ValidateStereoTypeName();
		    ValidateCurrentStateIcon();
		    ValidateStereoTypeId();
		    ValidateCurrentStateId();
		    ValidateCurrentStateName();
		    ValidateRank();
		    ValidateName();
		    ValidateContextName();
		    ValidateIsExternalSearchResult();
		    ValidateContextLocalization();
		    ValidateIdentifier();
		    ValidateQualifiedTechnicalName();
		    ValidateIdentifierLocalization();
        }

        /// <summary>
        /// Yields the item's own id, its stereotype id and its current state id in that order,
        /// skipping any that are null, so the framework can observe all three entities.
        /// </summary>
        protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
			if (this.CurrentStateId != null)
			{
				yield return this.CurrentStateId;
			}

		}

        #region Validation

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateCurrentStateIcon()
        {
            string errorMessage = null;
			SetValidationError("CurrentStateIcon", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateCurrentStateId()
        {
            string errorMessage = null;
			SetValidationError("CurrentStateId", errorMessage);
        }

        private void ValidateCurrentStateName()
        {
            var errorMessage = (string)null;
            SetValidationError("CurrentStateName", errorMessage);
        }

        private void ValidateRank()
        {
            var errorMessage = (string) null;
            SetValidationError("Rank", errorMessage);
        }

        private void ValidateName()
        {
            var errorMessage = (string)null;
            SetValidationError("Name", errorMessage);
        }

        #endregion

        /// <summary>
        /// Only the two entity ids go back to the view data; the other fields are display values
        /// filled from the server.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var __data = (SearchItemViewData)viewData;
            __data.StereoTypeId = this.StereoTypeId;
            __data.CurrentStateId = this.CurrentStateId;
        }

        private void ValidateContextName()
        {
            var errorMessage = (string)null;
            SetValidationError("ContextName", errorMessage);
        }

        private void ValidateIsExternalSearchResult()
        {
            var errorMessage = (string)null;
            SetValidationError("IsExternalSearchResult", errorMessage);
        }

        private void ValidateContextLocalization()
        {
            string errorMessage = null;
            SetValidationError("ContextLocalization", errorMessage);
        }

        private void ValidateIdentifier()
        {
            var errorMessage = (string)null;
            SetValidationError("Identifier", errorMessage);
        }

        private void ValidateQualifiedTechnicalName()
        {
            var errorMessage = (string)null;
            SetValidationError("QualifiedTechnicalName", errorMessage);
        }

        private void ValidateIdentifierLocalization()
        {
            var errorMessage = (string)null;
            SetValidationError("IdentifierLocalization", errorMessage);
        }
    }
}
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.Extensions
{
    /// <summary>
    /// Decides whether a dragged search item may be dropped on a target view model.
    /// </summary>
    public class SearchItemDroppableExtension : global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.ViewModelDroppable<global::Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.SearchItemViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>
    {
		public override bool IsDroppableOn(global::Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.SearchItemViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.DragDropType dropType)
		{
			// Only copy drops are accepted; move and any other drop type are refused.
			if (dropType != global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.DragDropType.Copy)
				return false;

			    // Items without an owner id skip the owner check. Otherwise the drop is refused
			    // when the owner equals the target's id, ignoring version.
			    if(dragViewModel.OwnerEntityId != null)
			    {
			        //Kein Drag&Drop vom Parent auf Child und umgekehrt
                    if (dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			            return false; 
			    }
			
			return true;
		}
		
	}
}
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.Handlers
{
    /// <summary>
    /// Adds nothing to the base state machine; it only provides a concrete handler type.
    /// </summary>
    public class SearchResultDragDropHandler : global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine
	{
		public SearchResultDragDropHandler()
		{
		}
	}
}
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.Commands
{
	/// <summary>
	/// The command is offered on project view models and on their search view, where it runs, and
	/// requires the CreateElement access right.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
	[CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectSearchViewModel")]
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ProjectSearchExtensionsSearchCommand : ExecuteCmd<ViewModel>
	{
        /// <summary>
        /// Replaced on each Execute, so Cancel acts on the most recent worker. Cancel needs Execute
        /// to have run first, because the field is null until then.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _backgroundWorker;

		/// <summary>
		/// Together with OperationId, this names the server operation that ExecuteOperation calls.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.SearchService"; }
		}

		protected override string OperationId
		{
			get { return "ExecuteSearch"; }
		}

		/// <summary>
		/// After execution, only the context view model is refreshed.
		/// </summary>
		protected override global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			return new global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>{ contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
		    // To react on a user canceling the operation we have to do the execution synchronously
		    // The RIA can only abort an asynchronous SOAP call if it has not sent its request yet
		    // This would make a cancel infeasible if we started the call to early, because the SOAP requests are started rapid-fire from a different thread

		    _backgroundWorker = new System.ComponentModel.BackgroundWorker() {WorkerSupportsCancellation = true};
		    // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised on the
		    // synchronization context that was current at RunWorkerAsync, which is the UI thread
		    // when called from the UI.
		    _backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel, contextView, e);
            _backgroundWorker.RunWorkerCompleted += (s, e) => ExecuteDispatchedCompleted(contextViewModel, contextView, e);
		    _backgroundWorker.RunWorkerAsync();
		}

        /// <summary>
        /// Runs on the worker thread. It resets the cancel flag and marks the search in progress,
        /// then calls the operation synchronously, so cancellation can only be checked after the
        /// call returns. The result is null when the operation returns something other than a
        /// SearchResultViewModel.
        /// </summary>
        public void ExecuteDispatched(ViewModel contextViewModel, object contextView, System.ComponentModel.DoWorkEventArgs e)
        {
            var searchViewModel = contextViewModel as ProjectSearchViewModel;
            // The context must be a ProjectSearchViewModel; any other type throws before any flag
            // is changed.
            if (!(contextViewModel is ProjectSearchViewModel))
            {
                throw new ArgumentNullException("context");
            }

		    searchViewModel.IsSearchCanceled = false;
		    searchViewModel.IsSearchInProgress = true;
	        try
	        {
	            // Do NOT call the base implementation it does not handle asynchronous operations correctly!
	            e.Result = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel,
	                new List<ViewModel>() {contextViewModel}, new List<ViewModel>(), false) as SearchResultViewModel;
	            // A cancel requested during the call discards the result: the completion handler
	            // sees Cancelled and skips it, so the progress flag is cleared here.
	            if (_backgroundWorker.CancellationPending)
	            {
	                e.Cancel = true;
	                searchViewModel.IsSearchInProgress = false;
	            }
	        }
	        catch (Exception ex)
	        {
                // The exception is rethrown after handling, so the worker reports it in e.Error
                // and the completion handler opens no pane.
                HandleException(contextViewModel, ex);
	            throw ex;
	        }
        }

	    /// <summary>
	    /// Returns early on cancel or error, because both paths have already cleared
	    /// IsSearchInProgress on the worker thread.
	    /// </summary>
	    private void ExecuteDispatchedCompleted(ViewModel contextViewModel, object contextView, System.ComponentModel.RunWorkerCompletedEventArgs e)
	    {
            if (e.Cancelled || e.Error != null)
                return;

	        HandleSucceeded(contextViewModel, e);
	    }

	    /// <summary>
	    /// Clears the progress flag for every failure, but posts a message to the output only for a
	    /// ValidationException.
	    /// </summary>
	    private void HandleException(ViewModel searchViewModel, Exception ex)
	    {
	        ((ProjectSearchViewModel) searchViewModel).IsSearchInProgress = false;
	        if (ex is ValidationException)
	        {
	            OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
	            return;
	        }
	    }

	    /// <summary>
	    /// Clears the progress flag, then opens the result in a browser pane. A null result,
	    /// meaning the operation returned another type, leaves the flag cleared and opens nothing.
	    /// </summary>
	    private static void HandleSucceeded(ViewModel searchViewModel, System.ComponentModel.RunWorkerCompletedEventArgs e)
	    {
	        ((ProjectSearchViewModel) searchViewModel).IsSearchInProgress = false;
	        var searchResultViewModel = e.Result as SearchResultViewModel;
	        if (searchResultViewModel == null)
	            return;
            WpfViewService.PaneService.OpenBrowserPane(searchResultViewModel, false, false, true);
        }

	    /// <summary>
	    /// Only a valid ProjectSearchViewModel with no search running can execute, so a second
	    /// search is not offered while IsSearchInProgress is true.
	    /// </summary>
	    public override bool CanExecute(ViewModel contextViewModel)
	    {
	        var viewModel = contextViewModel as ProjectSearchViewModel;
	        if (viewModel == null)
	            return false;
	        return viewModel.IsValid && !viewModel.IsSearchInProgress;
	    }

	    /// <summary>
	    /// Only sets CancellationPending; the running server call is not interrupted and is checked
	    /// after it returns.
	    /// </summary>
	    public void Cancel()
	    {
	        _backgroundWorker.CancelAsync();
	    }

	    /// <summary>
	    /// Synchronous overload that calls the same operation on the calling thread. It sets no
	    /// progress flags, opens no pane, and returns null when the result is not a
	    /// SearchResultViewModel.
	    /// </summary>
	    public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
	    {
	        return ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel,
	            new List<ViewModel>() {contextViewModel}, new List<ViewModel>(), false) as SearchResultViewModel;
        }
	}
}
