/*
 * Backs a dialog in which a target entity is picked, optionally along with a stereo type and a
 * reference target in the target's context. State arrives through CopyFromViewData from a
 * SelectTargetAndStereoTypeDialogData and leaves through CopyToViewData, which drops any selection
 * whose flag is off. Most setters rerun Validate, which walks every per-property validator, but
 * only the target and stereo type checks can record an error. After loading, changing
 * SelectedTargetId either asks SettingService for the new context's stereo types or rebuilds the
 * reference targets shown for that context. Four child collections are owned here, exposed
 * read-only and registered as children, while the per-context list shares its items with the full
 * reference list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// Pairs this model with SelectTargetAndStereoTypeDialogData; CopyFromViewData and
	/// CopyToViewData cast the ViewData they receive to that type, so any other type throws
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof(SelectTargetAndStereoTypeDialogData))]
	public class SelectTargetAndStereoTypeDialogModel :
		ValidatingViewModel

	{

		#region FIELDS
		
		/// <summary>
		/// This list and the stereo type list back two of the four owned child collections; the
		/// constructor wraps each in a ReadOnlyObservableCollection, so consumers see every later
		/// Add or Remove but change them only through the CreateItemIn/RemoveItemFrom methods or
		/// AddChild.
		/// </summary>
		private readonly ViewModelCollection<SelectTargetDialogSettingElementViewModel> _settingElementViews = new ViewModelCollection<SelectTargetDialogSettingElementViewModel>();
		private readonly ViewModelCollection<StereoTypeViewModel> _stereoTypeViews = new ViewModelCollection<StereoTypeViewModel>();
		private EntityId _selectedTargetId;
		private string _settingName;
		private EntityId _selectedStereoTypeId;
		/// <summary>
		/// Stays false until CopyFromViewData has loaded everything, so the SelectedTargetId
		/// assignments made during loading neither start a server query nor rebuild the per-context
		/// list; RefreshAfterTargetContextChanged turns it off, and in this code only the end of
		/// CopyFromViewData turns it on.
		/// </summary>
		private bool _refreshAfterTargetContextChanged;
		private SelectTargetDialogVariationViewModel _selectedVariation;
		/// <summary>
		/// Defaults to Read, the one access kind SelectionHasValidAccessRights accepts for any
		/// non-null target without asking the id.
		/// </summary>
		private AccessKind _requiredAccessKind = AccessKind.Read;
		
		private bool _isSelectStereoType;
		private bool _isSelectReferenceTarget;
		private bool _requiredAccessKindCheckEqual;
		/// <summary>
		/// Set only through its property; neither CopyFromViewData nor CopyToViewData touches it.
		/// </summary>
		private IList<string> _acceptedTargetStereoTypeHierarchies;
		private List<Filter> _selectTargetFilters;
		private string _stereoTypeLabelLocalizationKey;
		private bool _isStereoTypeSelectable;
		private bool _isReferenceTargetSelectable;
		/// <summary>
		/// Full list of reference targets across all contexts, loaded from view data and registered
		/// as children.
		/// </summary>
		private readonly ViewModelCollection<SelectTargetDialogReferenceTargetViewModel> _referenceTargetViews = new ViewModelCollection<SelectTargetDialogReferenceTargetViewModel>();
		/// <summary>
		/// Subset of _referenceTargetViews lying in the selected target's context, rebuilt by
		/// InitReferenceTargetViewsForContext; it holds the same item objects as the full list, and
		/// GetChildren and CopyToViewData leave it out.
		/// </summary>
		private readonly ViewModelCollection<SelectTargetDialogReferenceTargetViewModel> _referenceTargetViewsForContext = new ViewModelCollection<SelectTargetDialogReferenceTargetViewModel>();
		/// <summary>
		/// Set true by the constructor; CopyFromViewData copies it over
		/// IsReferenceTargetSelectable, so the IsReferenceTargetSelectable value in the incoming
		/// data does not survive loading.
		/// </summary>
		private bool _isSelectReferenceTargetAvailable;
		private EntityId _selectedReferenceTargetId;
		private string _targetLabelLocalizationKey;
		private string _referenceTargetLabelLocalizationKey;
		private bool _isMultiProjectTargetSelectable;
		private string _contextStereoTypeName;
		private readonly ViewModelCollection<SelectTargetDialogVariationViewModel> _variations = new ViewModelCollection<SelectTargetDialogVariationViewModel>();
		private bool _isFilterByVariationsSelectable;
		private bool _isIgnoreRequirementDoublesSelectable;
		private bool _isIgnoreRequirementDoubles;
		private string _ignoreRequirementDoublesLabelLocalizationKey;

		private bool _isSelectOrganizationElement;
		private bool _isStereoTypeSelectionDisabled;
		
			private bool _isOpenDialogSelectable;
			private bool _isOpenDialog;
			private string _openDialogLocalizationKey;
		#endregion // FIELDS


		#region PROPERTIES

		/// <summary>
		/// dragViewModels, targetViewModel and isMultiDeriveRequirement are plain auto properties:
		/// they are not copied to or from view data, and their validators never record an error.
		/// </summary>
		public List<ViewModel> dragViewModels
		{
			get;
			set;
		}
		
		public ViewModel targetViewModel
		{
			get;
			set;
		}
		
		public bool isMultiDeriveRequirement
		{
			get;
			set;
		}
		

		#region ViewModel Property SelectedTargetId

		/// <summary>
		/// The setter has no equality guard: every assignment reruns Validate and, once loading has
		/// finished, either refreshes stereo types for a new context or rebuilds the reference
		/// list. A change event is raised only when the id differs ignoring version, so assigning
		/// another version of the same entity stays silent.
		/// </summary>
		public EntityId SelectedTargetId
		{
			get
			{
				return _selectedTargetId;
			}
			set
			{
				EntityId oldValue = _selectedTargetId;
				_selectedTargetId = value;


				// Example: with refresh on, moving from a target in context 3 to one in context 5
				// starts the query; a first selection (old value null) starts it only when
				// multi-project selection is allowed and otherwise falls to the branch below.
				// Assigning null skips both branches.
				if (_refreshAfterTargetContextChanged &&
					_selectedTargetId != null &&
					((oldValue == null && IsMultiProjectTargetSelectable) ||
						(oldValue != null && oldValue.ContextId != _selectedTargetId.ContextId))) // if _selectedTargetId is set directly in code (e.g. during testing):
				{
					RefreshAfterTargetContextChanged();
				}
				else if (_refreshAfterTargetContextChanged &&
				_selectedTargetId != null)
				{
					// Same context, or a first selection without multi-project selection: only the
					// reference targets shown for the context are updated, with no server query.
					InitReferenceTargetViewsForContext();
				}

				// Runs before the change event, so listeners reacting to it already see the new
				// validation state.
				Validate();

				if ((oldValue == null && _selectedTargetId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedTargetId)))
				{
					FirePropertyChanged("SelectedTargetId");
				}
			}
		}


		/// <summary>
		/// The target is required only while stereo type selection is off; then a null target, or
		/// one failing SelectionHasValidAccessRights, is an error. Each message falls back to fixed
		/// English text when Localize returns null.
		/// </summary>
		private void ValidateSelectedTargetId()
		{
			string error = null;

			if (!IsStereoTypeSelectable)
			{
				if (_selectedTargetId == null)
				{
					error = LocalizationService.Localize("SelectTargetDialog_Exception_SelectedTargetId") ?? "<SelectedTargetId> must not be null.";
				}
				else if (!SelectionHasValidAccessRights)
				{
					error = LocalizationService.Localize("InsufficientAccessRightsException") ?? "<SelectedTargetId> has insufficient access rights.";
				}
			}
			SetValidationError("SelectedTargetId", error);

		}


		#endregion // ViewModel Property SelectedTargetId

		#region ViewModel Property SettingName

		public string SettingName
		{
			get
			{
				return _settingName;
			}
			set
			{
				if (_settingName != value)
				{
					_settingName = value;

					Validate();
					FirePropertyChanged("SettingName");
				}
			}
		}


		/// <summary>
		/// Never records an error: it always passes null, as every validator in this class does
		/// except those for SelectedTargetId and SelectedStereoTypeId.
		/// </summary>
		private void ValidateSettingName()
		{
			string error = null;

			

			SetValidationError("SettingName", error);
		}


		#endregion // ViewModel Property SettingName

		#region ViewModel Property SelectedStereoTypeId

		/// <summary>
		/// Same pattern as SelectedTargetId without the context handling: no equality guard,
		/// Validate on every assignment, and a change event only when the id differs ignoring
		/// version.
		/// </summary>
		public EntityId SelectedStereoTypeId
		{
			get
			{
				return _selectedStereoTypeId;
			}
			set
			{
				EntityId oldValue = _selectedStereoTypeId;
				_selectedStereoTypeId = value;

				Validate();

				if ((oldValue == null && _selectedStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedStereoTypeId)))
				{
					FirePropertyChanged("SelectedStereoTypeId");
				}
			}
		}


		/// <summary>
		/// A stereo type is required when IsSelectStereoType or IsStereoTypeSelectable is true;
		/// with both false a null id is accepted.
		/// </summary>
		private void ValidateSelectedStereoTypeId()
		{
			string error = null;

			if (IsSelectStereoType ||IsStereoTypeSelectable)
			{
				if (_selectedStereoTypeId == null)
				{
					error = LocalizationService.Localize("SelectTargetAndStereoTypeDialogModel_Exception_SelectedStereoTypeId") ?? "<SelectedStereoTypeId> must not be null.";
				}
			}
      	SetValidationError("SelectedStereoTypeId", error);

		}


		#endregion // ViewModel Property SelectedStereoTypeId

		#region ViewModel Collection SettingElementViews

		public ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel> SettingElementViews
		{
			get;
			private set;
		}

		/// <summary>
		/// With localInitialization the child is built here and given this model's EntityId and
		/// this as parent through InitNew; otherwise ViewModelService creates it. Either way it is
		/// added with this model as owner and returned.
		/// </summary>
		public SelectTargetDialogSettingElementViewModel CreateItemInSettingElementViews(bool localInitialization)
		{
			SelectTargetDialogSettingElementViewModel newViewModel;

			// if double click is used while working local
			if (localInitialization)
			{
				newViewModel = new SelectTargetDialogSettingElementViewModel();
				newViewModel.InitNew(EntityId, this);
			}
			else
			{
				newViewModel = ViewModelService.InitViewModel<SelectTargetDialogSettingElementViewModel> (this);
			}
			_settingElementViews.Add(this, newViewModel);
			return newViewModel;
		}

		/// <summary>
		/// Removing from the backing list is reflected in the read-only SettingElementViews
		/// wrapper.
		/// </summary>
		public void RemoveItemFromSettingElementViews(SelectTargetDialogSettingElementViewModel item)
		{
			_settingElementViews.Remove(item);
		}

		#endregion // ViewModel Collection SettingElementViews

		#region ViewModel Collection StereoTypeViews
	   
		public ReadOnlyObservableCollection<StereoTypeViewModel> StereoTypeViews
		{
			get;
			private set;
		}
	   	
		/// <summary>
		/// Mirrors CreateItemInSettingElementViews for stereo type children.
		/// </summary>
		public StereoTypeViewModel CreateItemInStereoTypeViews(bool localInitialization)
		{	
			StereoTypeViewModel newViewModel;
	         	
			// if double click is used while working local 
			if(localInitialization)
			{
				newViewModel = new StereoTypeViewModel(); 
				newViewModel.InitNew(EntityId, this);
			} 
			else
			{
				newViewModel = ViewModelService.InitViewModel<StereoTypeViewModel> (this); 
			}
			_stereoTypeViews.Add(this, newViewModel);
			return newViewModel;
		}
	
		public void RemoveItemFromStereoTypeViews(StereoTypeViewModel item)
		{
			_stereoTypeViews.Remove(item);
		}

		#endregion // ViewModel Collection StereoTypeViews


		#endregion // PROPERTIES


		/// <summary>
		/// The wrappers are built once over readonly backing lists and are not reassigned
		/// elsewhere. Setting IsSelectReferenceTargetAvailable goes through its setter, so Validate
		/// already runs here and records the missing-target error, since a new model has no target
		/// and stereo type selection is off.
		/// </summary>
		public SelectTargetAndStereoTypeDialogModel()
		{
			SettingElementViews = new ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel>(_settingElementViews);
			StereoTypeViews = new ReadOnlyObservableCollection<StereoTypeViewModel>(_stereoTypeViews);
			
			this.ReferenceTargetViews = new ReadOnlyObservableCollection<SelectTargetDialogReferenceTargetViewModel>(this._referenceTargetViews);
			this.Variations = new ReadOnlyObservableCollection<SelectTargetDialogVariationViewModel>(this._variations);

			this.IsSelectReferenceTargetAvailable = true;
		}

		/// <summary>
		/// Every guarded setter calls this, so any property change re-evaluates all validators in
		/// this fixed order; the two that can record errors read flags such as
		/// IsStereoTypeSelectable and IsSelectStereoType, so a change to those flags updates the
		/// target and stereo type errors as well.
		/// </summary>
		protected override void Validate()
		{
		    ValidateSelectedTargetId();
		    ValidateSettingName();
		    ValidateSelectedStereoTypeId();
		    ValidateSettingElementViews();
		    ValidateStereoTypeViews();
		    ValidateIsSelectStereoType();
		    ValidateRequiredAccessKind();
		    ValidateRequiredAccessKindCheckEqual();
		    ValidateSelectTargetFilters();
		    ValidateStereoTypeLabelLocalizationKey();
		    ValidateIsStereoTypeSelectable();
            ValidateCallbackController();
            ValidateCallbackAction();
            ValidateIsReferenceTargetSelectable();
		    ValidateIsSelectReferenceTarget();
            ValidateSelectedReferenceTargetId();
		    ValidateTargetLabelLocalizationKey();
            ValidateReferenceTargetLabelLocalizationKey();
            ValidateReferenceTargetViews();
            ValidateIsMultiProjectTargetSelectable();
            ValidateContextStereoTypeName();
		    ValidateAcceptedTargetStereoTypeHierarchies();
		    ValidateIsSelectReferenceTargetAvailable();
            ValidateIsFilterByVariationsSelectable();
            ValidateVariations();
            ValidateSelectedVariation();
            ValidateIsIgnoreRequirementDoublesSelectable();
		    ValidateIsIgnoreRequirementDoubles();
            ValidateIgnoreRequirementDoublesLabelLocalizationKey();
		    
		    ValidatedragViewModels();
		    ValidatetargetViewModel();
		    ValidateisMultiDeriveRequirement();
		    ValidateIsSelectOrganizationElement();
		    ValidateIsStereoTypeSelectionDisabled();

			ValidateIsOpenDialogSelectable();
			ValidateIsOpenDialog();
			ValidateOpenDialogLocalizationKey();
		}


		#region ViewModel Collection SettingElementViews

		

		private void ValidateSettingElementViews()
		{
			string error = null;

		 
			SetValidationError("SettingElementViews", error);

		}

		#endregion // ViewModel Collection SettingElementViews

		#region ViewModel Collection StereoTypeViews

		
		private void ValidateStereoTypeViews()
		{
			string error = null;

		 
			SetValidationError("StereoTypeViews", error);

		}

		#endregion // ViewModel Collection StereoTypeViews



		/// <summary>
		/// Adds the four owned collections to the base children; the per-context reference list is
		/// not added, as each of its items is already a child through _referenceTargetViews.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			
			children.AddRange(_settingElementViews.Cast<ViewModel>());
		children.AddRange(_stereoTypeViews.Cast<ViewModel>());
		children.AddRange(_referenceTargetViews.Cast<ViewModel>());
		children.AddRange(_variations.Cast<ViewModel>());
		 
			return children;
		}

		/// <summary>
		/// Routes a child to the collection named by propertyName, and names not listed go to the
		/// base class. The cast throws InvalidCastException if the child's type doesn't match that
		/// collection, and the parent link is set whichever branch took the child.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "SettingElementViews":
					_settingElementViews.Add((SelectTargetDialogSettingElementViewModel)childViewModel);
					break;
			case "StereoTypeViews":
				_stereoTypeViews.Add((StereoTypeViewModel)childViewModel);
				break;
			case "ReferenceTargetViews":
				_referenceTargetViews.Add((SelectTargetDialogReferenceTargetViewModel)childViewModel);
				break;
			case "Variations":
				_variations.Add((SelectTargetDialogVariationViewModel)childViewModel);
				break;
			 
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Order matters: scalar values come first, while on a first load
		/// _refreshAfterTargetContextChanged is still false, so the SelectedTargetId assignment
		/// only validates. The collections are copied next, and the three selections are assigned
		/// again so Validate and InitReferenceTargetViewsForContext see the filled collections.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectTargetAndStereoTypeDialogData data = (SelectTargetAndStereoTypeDialogData) viewData;
			
			this.SelectedTargetId = data.SelectedTargetId;
			this.SettingName = data.SettingName;
			this.SelectedStereoTypeId = data.SelectedStereoTypeId;
			
			this.StereoTypeLabelLocalizationKey = data.StereoTypeLabelLocalizationKey;
			this.IsStereoTypeSelectable = data.IsStereoTypeSelectable;
		    
		    this.IsReferenceTargetSelectable = data.IsReferenceTargetSelectable;
		    this.SelectedReferenceTargetId = data.SelectedReferenceTargetId;
			this.TargetLabelLocalizationKey = data.TargetLabelLocalizationKey;
			this.ReferenceTargetLabelLocalizationKey = data.ReferenceTargetLabelLocalizationKey;
			this.IsSelectStereoType = data.IsSelectStereoType;
			this.IsSelectReferenceTarget = data.IsSelectReferenceTarget;
			this.IsMultiProjectTargetSelectable = data.IsMultiProjectTargetSelectable;
			this.ContextStereoTypeName = data.ContextStereoTypeName;
		    this.IsFilterByVariationsSelectable = data.IsFilterByVariationsSelectable;
            this.IsIgnoreRequirementDoublesSelectable = data.IsIgnoreRequirementDoublesSelectable;
		    this.IsIgnoreRequirementDoubles = data.IsIgnoreRequirementDoubles;
		    this.IgnoreRequirementDoublesLabelLocalizationKey = data.IgnoreRequirementDoublesLabelLocalizationKey;
		    
			this.IsOpenDialogSelectable = data.IsOpenDialogSelectable;
			this.IsOpenDialog = data.IsOpenDialog;
			this.OpenDialogLocalizationKey = data.OpenDialogLocalizationKey;

			_settingElementViews.CopyFromViewDataCollection(this, data.SettingElementViews);
			_stereoTypeViews.CopyFromViewDataCollection(this, data.StereoTypeViews);
			_referenceTargetViews.CopyFromViewDataCollection(this, data.ReferenceTargetViews);
			_variations.CopyFromViewDataCollection(this, data.Variations);

		    // The availability flag overrides the value just copied from data; when reference
		    // selection is unavailable, IsSelectReferenceTarget is switched off too, so
		    // CopyToViewData will later send no reference target.
		    this.IsReferenceTargetSelectable = this.IsSelectReferenceTargetAvailable;
		    if (!this.IsReferenceTargetSelectable)
		    {
		        this.IsSelectReferenceTarget = false;
		    }

			// Reassigning the ids reruns validation now that the collections are in place; the
			// three events below are raised explicitly so bindings refresh whether or not the
			// setters fired.
			SelectedTargetId = data.SelectedTargetId;
			SelectedReferenceTargetId = data.SelectedReferenceTargetId;
			SelectedStereoTypeId = data.SelectedStereoTypeId;
			// Builds the per-context reference list from the loaded full list; when no reference
			// target came in, it may select the first one in the target's context.
			InitReferenceTargetViewsForContext();

			FirePropertyChanged("SelectedTargetId");
			FirePropertyChanged("SelectedReferenceTargetId");
			FirePropertyChanged("SelectedStereoTypeId");

			// Set last, so that only later assignments to SelectedTargetId run the context
			// handling.
			_refreshAfterTargetContextChanged = true;
		}

		/// <summary>
		/// Clears the flag before querying, so a SelectedTargetId assignment made while the result
		/// is applied does not start another query. The query asks SettingService for the stereo
		/// types of the target's context, passing this model as the target and as the only input,
		/// with no filters.
		/// </summary>
		private void RefreshAfterTargetContextChanged()
		{
			_refreshAfterTargetContextChanged = false;

			ViewModelService.QueryViewModel(
				"Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService",
				"QuerySelectTargetStereoTypesForContext",
				this,
				new List<ViewModel> { this },
				Enumerable.Empty<Filter>(),
				true // self modifying query is needed to favor this instance
				);
		}

		/// <summary>
		/// Copies the scalars CopyFromViewData reads plus the four collections; among others
		/// RequiredAccessKind, the filters, the accepted hierarchies, SelectedVariation, the
		/// callback names and IsSelectReferenceTargetAvailable stay on the model only.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			SelectTargetAndStereoTypeDialogData data = (SelectTargetAndStereoTypeDialogData) viewData;
			data.SelectedTargetId = this.SelectedTargetId;
			data.SettingName = this.SettingName;
			data.SelectedStereoTypeId = this.SelectedStereoTypeId;
			
			data.StereoTypeLabelLocalizationKey = this.StereoTypeLabelLocalizationKey;
			data.IsStereoTypeSelectable = this.IsStereoTypeSelectable;
		    
		    data.IsReferenceTargetSelectable = this.IsReferenceTargetSelectable;
		    data.SelectedReferenceTargetId = this.SelectedReferenceTargetId;
			data.TargetLabelLocalizationKey = this.TargetLabelLocalizationKey;
			data.ReferenceTargetLabelLocalizationKey = this.ReferenceTargetLabelLocalizationKey;
			data.IsSelectStereoType = this.IsSelectStereoType;
			data.IsSelectReferenceTarget = this.IsSelectReferenceTarget;
			data.IsMultiProjectTargetSelectable = this.IsMultiProjectTargetSelectable;
			data.ContextStereoTypeName = this.ContextStereoTypeName;
		    data.IsFilterByVariationsSelectable = this.IsFilterByVariationsSelectable;
            data.IsIgnoreRequirementDoublesSelectable = this.IsIgnoreRequirementDoublesSelectable;
		    data.IsIgnoreRequirementDoubles = this.IsIgnoreRequirementDoubles;
		    data.IgnoreRequirementDoublesLabelLocalizationKey = this.IgnoreRequirementDoublesLabelLocalizationKey;
		    
			data.IsOpenDialogSelectable = this.IsOpenDialogSelectable;
			data.IsOpenDialog = this.IsOpenDialog;
			data.OpenDialogLocalizationKey = this.OpenDialogLocalizationKey;

			data.SettingElementViews = _settingElementViews.GetViewDataCollection<SelectTargetDialogSettingElementViewData>();
			data.StereoTypeViews = _stereoTypeViews.GetViewDataCollection<StereoTypeViewData>();
			data.ReferenceTargetViews = _referenceTargetViews.GetViewDataCollection<SelectTargetDialogReferenceTargetViewData>();
			data.Variations = _variations.GetViewDataCollection<SelectTargetDialogVariationViewData>();

			// A stereo type id is sent only while IsSelectStereoType is on; for example, with the
			// flag off and an id selected, the data carries null.
			if (!this.IsSelectStereoType)
			{
				data.SelectedStereoTypeId = null;
			}

			// Likewise, the reference target id is sent only when reference selection is both
			// chosen and selectable.
			if (!this.IsSelectReferenceTarget || !this.IsReferenceTargetSelectable)
			{
				data.SelectedReferenceTargetId = null;
			}
		}

		/// <summary>
		/// Raises a change notification for Variations without touching the collection, so callers
		/// can make bindings re-read it after changing items in place.
		/// </summary>
		public void UpdateVariations()
		{
			FirePropertyChanged("Variations");
		}
	   
			/// <summary>
			/// Yields the model's own id and the three selected ids, skipping nulls, so at most
			/// four ids are observed and a cleared selection drops out on the next call.
			/// </summary>
			protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (this.SelectedTargetId != null)
			{
				yield return this.SelectedTargetId;
			}
			if (this.SelectedStereoTypeId != null)
			{
				yield return this.SelectedStereoTypeId;
			}
			if (this.SelectedReferenceTargetId != null)
			{
				yield return this.SelectedReferenceTargetId;
			}
		}


		#region ViewModel Property IsSelectStereoType

		/// <summary>
		/// Besides validation, this flag decides whether CopyToViewData and
		/// TryGetSelectedStereoType hand out the selected stereo type.
		/// </summary>
		public bool IsSelectStereoType
		{
			get
			{
				return _isSelectStereoType;
			}
			set
			{
				if (_isSelectStereoType != value)
				{
					_isSelectStereoType = value;

					Validate();
					FirePropertyChanged("IsSelectStereoType");
				}
			}
		}


		private void ValidateIsSelectStereoType()
		{
			string error = null;

			SetValidationError("IsSelectStereoType", error);
		}


		#endregion // ViewModel Property IsSelectStereoType

		#region ViewModel Property IsSelectReferenceTarget

		public bool IsSelectReferenceTarget
		{
			get
			{
				return _isSelectReferenceTarget;
			}
			set
			{
				if (_isSelectReferenceTarget != value)
				{
					_isSelectReferenceTarget = value;

					Validate();
					FirePropertyChanged("IsSelectReferenceTarget");
				}
			}
		}


		#endregion // ViewModel Property IsSelectReferenceTarget

		#region ViewModel Property RequiredAccessKind

		/// <summary>
		/// Access kind the selected target is checked against; any kind other than Read is checked
		/// by SelectionHasValidAccessRights through EntityId.HasAccessKind.
		/// </summary>
		public AccessKind RequiredAccessKind
		{
			get
			{
				return _requiredAccessKind;
			}
			set
			{
				if (_requiredAccessKind != value)
				{
					_requiredAccessKind = value;

					Validate();
					FirePropertyChanged("RequiredAccessKind");
				}
			}
		}


		private void ValidateRequiredAccessKind()
		{
			string error = null;

		 
			SetValidationError("RequiredAccessKind", error);

		}


		#endregion // ViewModel Property RequiredAccessKind

		#region ViewModel Property RequiredAccessKindCheckEqual

		/// <summary>
		/// Passed to HasAccessKind together with RequiredAccessKind; it has no effect while the
		/// required kind is Read.
		/// </summary>
		public bool RequiredAccessKindCheckEqual
		{
			get
			{
				return _requiredAccessKindCheckEqual;
			}
			set
			{
				if (_requiredAccessKindCheckEqual != value)
				{
					_requiredAccessKindCheckEqual = value;

					Validate();
					FirePropertyChanged("RequiredAccessKindCheckEqual");
				}
			}
		}


		private void ValidateRequiredAccessKindCheckEqual()
		{
			string error = null;

		 
			SetValidationError("RequiredAccessKindCheckEqual", error);

		}


		#endregion // ViewModel Property RequiredAccessKindCheckEqual

		#region ViewModel Property AcceptedTargetStereoTypeHierarchies

		/// <summary>
		/// Has no equality guard and no revalidation: each assignment fires a change notification,
		/// even for the same list.
		/// </summary>
		public IList<string> AcceptedTargetStereoTypeHierarchies
		{
			get
			{
				return _acceptedTargetStereoTypeHierarchies;
			}
			set
			{
				_acceptedTargetStereoTypeHierarchies = value;
				FirePropertyChanged("AcceptedTargetStereoTypeHierarchies");
			}
		}


		private void ValidateAcceptedTargetStereoTypeHierarchies()
		{
			string error = null;

		 
			SetValidationError("AcceptedTargetStereoTypeHierarchies", error);

		}


		#endregion // ViewModel Property AcceptedTargetStereoTypeHierarchies

		#region ViewModel Property SelectTargetFilters

		/// <summary>
		/// Compared by reference, so a new list holding the same filters still fires a
		/// notification; this setter does not revalidate.
		/// </summary>
		public List<Filter> SelectTargetFilters
		{
			get
			{
				return this._selectTargetFilters;
			}
			set
			{
				if (this._selectTargetFilters != value)
				{
					this._selectTargetFilters = value;
					FirePropertyChanged("SelectTargetFilters");
				}
			}
		}

		/// <summary>
		/// False for a null target; for Read no further check is made, and any other kind asks the
		/// id. Example: with RequiredAccessKind Read and a target set, the result is true without
		/// calling HasAccessKind.
		/// </summary>
		public bool SelectionHasValidAccessRights
		{
			get
			{
				return
					_selectedTargetId != null &&
					(_requiredAccessKind == AccessKind.Read || _selectedTargetId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual));
			}
		}

		private void ValidateSelectTargetFilter()
		{
			string error = null;

		 
			SetValidationError("SelectTargetFilter", error);

		}


		#endregion // ViewModel Property SelectTargetFilter

		#region ViewModel Property StereoTypeLabelLocalizationKey

		public string StereoTypeLabelLocalizationKey
		{
			get
			{
				return this._stereoTypeLabelLocalizationKey;
			}
			set
			{
				if (this._stereoTypeLabelLocalizationKey != value)
				{
					this._stereoTypeLabelLocalizationKey = value;

					Validate();
					FirePropertyChanged("StereoTypeLabelLocalizationKey");
				}
			}
		}

		/// <summary>
		/// Each localized label resolves its key through LocalizationManager at every read; nothing
		/// is cached here.
		/// </summary>
		public string LocalizedTargetLabel
		{
			get
			{
				return LocalizationManager.Instance.LocalizeString(this._targetLabelLocalizationKey, true);
			}
		}

		public string LocalizedStereoTypeLabel
		{
			get
			{
				return LocalizationManager.Instance.LocalizeString(this._stereoTypeLabelLocalizationKey, true);
			}
		}

		public string LocalizedReferenceTargetLabel
		{
			get
			{
				return LocalizationManager.Instance.LocalizeString(this._referenceTargetLabelLocalizationKey, true);
			}
		}

	    public string LocalizedIgnoreRequirementDoublesLabel
	    {
	        get
	        {
                return LocalizationManager.Instance.LocalizeString(this._ignoreRequirementDoublesLabelLocalizationKey, true);
	        }
	    }

		public string LocalizedOpenDialogLabel
		{
			get
			{
				return LocalizationManager.Instance.LocalizeString(this._openDialogLocalizationKey, true);
			}
		}
	
		private void ValidateStereoTypeLabelLocalizationKey()
		{
			string error = null;

		 
			SetValidationError("StereoTypeLabelLocalizationKey", error);

		}


		#endregion // ViewModel Property StereoTypeLabelLocalizationKey

		#region ViewModel Property IsStereoTypeSelectable

		/// <summary>
		/// Switches which selection is required: when true the target may be empty and a stereo
		/// type is required, and GetTargetOwner builds a new owner instead of searching
		/// SettingElementViews.
		/// </summary>
		public bool IsStereoTypeSelectable
		{
			get
			{
				return _isStereoTypeSelectable;
			}
			set
			{
				if (_isStereoTypeSelectable != value)
				{
					_isStereoTypeSelectable = value;

					Validate();
					FirePropertyChanged("IsStereoTypeSelectable");
				}
			}
		}

		private void ValidateIsStereoTypeSelectable()
		{
			string error = null;

		 
			SetValidationError("IsStereoTypeSelectable", error);

		}
	
		/// <summary>
		/// Callback names carried only on the model; they are not copied to or from view data, and
		/// their validators never record errors.
		/// </summary>
		public string CallbackController { get; set; }
		public string CallbackAction { get; set; }


		/// <summary>
		/// With stereo type selection on, returns a new setting element for the selected target
		/// (null when none), initialized through InitNew(null) and not added to
		/// SettingElementViews. Otherwise returns the first setting element whose TargetId equals
		/// SelectedTargetId by ==, or null if none matches.
		/// </summary>
		public SelectTargetDialogSettingElementViewModel GetTargetOwner()
		{
			if (IsStereoTypeSelectable)
			{
				if (SelectedTargetId != null)
				{
					var result = new SelectTargetDialogSettingElementViewModel()
					{ 
						TargetId = SelectedTargetId
					};
					result.InitNew(null);
					return result;
				}
				return null;
			}
			return SettingElementViews.FirstOrDefault((se) => se.TargetId == SelectedTargetId);
		}

		/// <summary>
		/// Returns true only when IsSelectStereoType is on and an id is set; in every other case
		/// the out value is null.
		/// </summary>
		public bool TryGetSelectedStereoType(out EntityId stereoTypeId)
		{
			stereoTypeId = null;

			if (this.IsSelectStereoType)
			{
				stereoTypeId = this.SelectedStereoTypeId;
			}

			return stereoTypeId != null;
		}

		private void ValidateCallbackController()
		{
			string error = null;
		 
			SetValidationError("CallbackController", error);

		}


		private void ValidateCallbackAction()
		{
			string error = null;
		 
			SetValidationError("CallbackAction", error);

		}


		#endregion // ViewModel Property IsStereoTypeSelectable

		#region ViewModel Property IsReferenceTargetSelectable

		/// <summary>
		/// Overwritten from IsSelectReferenceTargetAvailable during loading;
		/// InitReferenceTargetViewsForContext auto-selects only while this is true, and
		/// CopyToViewData drops the reference target when it is false.
		/// </summary>
		public bool IsReferenceTargetSelectable
		{
			get
			{
				return _isReferenceTargetSelectable;
			}
			set
			{
				if (_isReferenceTargetSelectable != value)
				{
					_isReferenceTargetSelectable = value;

					Validate();
					FirePropertyChanged("IsReferenceTargetSelectable");
				}
			}
		}

		private void ValidateIsReferenceTargetSelectable()
		{
			string error = null;

		 
			SetValidationError("IsReferenceTargetSelectable", error);

		}
	

		#endregion // ViewModel Property IsReferenceTargetSelectable

		#region ViewModel Property IsSelectReferenceTargetAvailable

		/// <summary>
		/// Defaults to true through the constructor; in this class its value takes effect only in
		/// CopyFromViewData.
		/// </summary>
		public bool IsSelectReferenceTargetAvailable
		{
			get
			{
				return _isSelectReferenceTargetAvailable;
			}
			set
			{
				if (_isSelectReferenceTargetAvailable != value)
				{
					_isSelectReferenceTargetAvailable = value;

					Validate();
					FirePropertyChanged("IsSelectReferenceTargetAvailable");
				}
			}
		}
	
		private void ValidateIsSelectReferenceTargetAvailable()
		{
			string error = null;

		 
			SetValidationError("IsSelectReferenceTargetAvailable", error);

		}


		#endregion // ViewModel Property IsSelectReferenceTargetAvailable

		#region ViewModel Property SelectedReferenceTargetId

		/// <summary>
		/// Same notification pattern as SelectedTargetId; no validation rule applies, and
		/// InitReferenceTargetViewsForContext clears or fills it as the target's context changes.
		/// </summary>
		public EntityId SelectedReferenceTargetId
		{
			get
			{
				return _selectedReferenceTargetId;
			}
			set
			{
				EntityId oldValue = _selectedReferenceTargetId;
				_selectedReferenceTargetId = value;

				Validate();

				if ((oldValue == null && _selectedReferenceTargetId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedReferenceTargetId)))
				{
					FirePropertyChanged("SelectedReferenceTargetId");
				}
			}
		}


		private void ValidateIsSelectReferenceTarget()
		{
			string error = null;

		 
			SetValidationError("IsSelectReferenceTarget", error);

		}


		#endregion // ViewModel Property IsSelectReferenceTarget

		private void ValidateSelectedReferenceTargetId()
		{
			string error = null;

		 
			SetValidationError("SelectedReferenceTargetId", error);

		}



		#region ViewModel Property TargetLabelLocalizationKey

		public string TargetLabelLocalizationKey
		{
			get
			{
				return _targetLabelLocalizationKey;
			}
			set
			{
				if (_targetLabelLocalizationKey != value)
				{
					_targetLabelLocalizationKey = value;

					Validate();
					FirePropertyChanged("TargetLabelLocalizationKey");
				}
			}
		}


		private void ValidateTargetLabelLocalizationKey()
		{
			string error = null;

		 
			SetValidationError("TargetLabelLocalizationKey", error);

		}


		#endregion // ViewModel Property TargetLabelLocalizationKey

		#region ViewModel Property ReferenceTargetLabelLocalizationKey

		public string ReferenceTargetLabelLocalizationKey
		{
			get
			{
				return _referenceTargetLabelLocalizationKey;
			}
			set
			{
				if (_referenceTargetLabelLocalizationKey != value)
				{
					_referenceTargetLabelLocalizationKey = value;

					Validate();
					FirePropertyChanged("ReferenceTargetLabelLocalizationKey");
				}
			}
		}


		private void ValidateReferenceTargetLabelLocalizationKey()
		{
			string error = null;

		 
			SetValidationError("ReferenceTargetLabelLocalizationKey", error);

		}


		#endregion // ViewModel Property ReferenceTargetLabelLocalizationKey

		#region ViewModel Collection ReferenceTargetViews

		public ReadOnlyObservableCollection<SelectTargetDialogReferenceTargetViewModel> ReferenceTargetViews
		{
			get;
			private set;
		}

		public SelectTargetDialogReferenceTargetViewModel CreateItemInReferenceTargetViews(bool localInitialization)
		{
			SelectTargetDialogReferenceTargetViewModel newViewModel;

			// if double click is used while working local
			if (localInitialization)
			{
				newViewModel = new SelectTargetDialogReferenceTargetViewModel();
				newViewModel.InitNew(EntityId, this);
			}
			else
			{
				newViewModel = ViewModelService.InitViewModel<SelectTargetDialogReferenceTargetViewModel> (this);
			}
			_referenceTargetViews.Add(this, newViewModel);
			return newViewModel;
		}

		public void RemoveItemFromReferenceTargetViews(SelectTargetDialogReferenceTargetViewModel item)
		{
			_referenceTargetViews.Remove(item);
		}

		#endregion // ViewModel Collection ReferenceTargetViews

		private void ValidateReferenceTargetViews()
		{
			string error = null;

		 
			SetValidationError("ReferenceTargetViews", error);

		}


		#region ViewModel Property IsMultiProjectTargetSelectable

		/// <summary>
		/// Read by the SelectedTargetId setter: when true, the first target chosen after loading
		/// starts a stereo type query instead of a local rebuild.
		/// </summary>
		public bool IsMultiProjectTargetSelectable
		{
			get
			{
				return _isMultiProjectTargetSelectable;
			}
			set
			{
				if (_isMultiProjectTargetSelectable != value)
				{
					_isMultiProjectTargetSelectable = value;

					Validate();
					FirePropertyChanged("IsMultiProjectTargetSelectable");
				}
			}
		}



		private void ValidateIsMultiProjectTargetSelectable()
		{
			string error = null;

		 
			SetValidationError("IsMultiProjectTargetSelectable", error);

		}


		#endregion // ViewModel Property IsMultiProjectTargetSelectable

		#region ViewModel Property ContextStereoTypeName

		/// <summary>
		/// Only copied to and from view data; nothing else in this model reads it.
		/// </summary>
		public string ContextStereoTypeName
		{
			get
			{
				return _contextStereoTypeName;
			}
			set
			{
				if (_contextStereoTypeName != value)
				{
					_contextStereoTypeName = value;

					Validate();
					FirePropertyChanged("ContextStereoTypeName");
				}
			}
		}


		private void ValidateContextStereoTypeName()
		{
			string error = null;

		 
			SetValidationError("ContextStereoTypeName", error);

		}


		private void ValidateAcceptedTargetStereoTypeHierarchy()
		{
			string error = null;

		 
			SetValidationError("AcceptedTargetStereoTypeHierarchy", error);

		}


		#endregion // ViewModel Property ContextStereoTypeName

		/// <summary>
		/// Keeps the per-context list and reference selection in step with SelectedTargetId's
		/// context. With no target both are cleared. Otherwise a reference selection from another
		/// context is dropped, the list is emptied if it holds any item from another context, and
		/// matching reference targets not yet present by Id are appended; while the context stays
		/// the same, items are only added, never removed one by one.
		/// </summary>
		internal void InitReferenceTargetViewsForContext()
		{
			if (SelectedTargetId == null)
			{
				_referenceTargetViewsForContext.Clear();
				SelectedReferenceTargetId = null;
			}
			else
			{

				if (SelectedReferenceTargetId != null && SelectedReferenceTargetId.ContextId != SelectedTargetId.ContextId)
				{
					SelectedReferenceTargetId = null;
				}
				
				// Clearing happens only when a foreign entry is found, so a list already in the
				// right context is kept and topped up below.
				if (_referenceTargetViewsForContext.Any(t => t.TargetId.ContextId != SelectedTargetId.ContextId))
				{					
					_referenceTargetViewsForContext.Clear();
				}

				foreach (var referenceTarget in ReferenceTargetViews)
				{
					// Example: a target in context 7 and reference targets (7, id 1), (8, id 2),
					// (7, id 1) leave one entry, id 1; the context 8 item and the duplicate are
					// skipped.
					if (referenceTarget.TargetId.ContextId == SelectedTargetId.ContextId &&
						!_referenceTargetViewsForContext.Any(t => t.TargetId.Id == referenceTarget.TargetId.Id))
					{
						_referenceTargetViewsForContext.Add(referenceTarget);
					}
				}

				// Auto-selects the first entry when nothing is selected and reference selection is
				// enabled; in the example above, SelectedReferenceTargetId becomes the TargetId of
				// the (7, id 1) entry.
				if (SelectedReferenceTargetId == null && IsReferenceTargetSelectable && _referenceTargetViewsForContext.Any())
				{
					SelectedReferenceTargetId = _referenceTargetViewsForContext.First().TargetId;
				}
			}
			
			// Raised on every call, including the path that clears everything.
			FirePropertyChanged("ReferenceTargetViewsForContext");
		}

		 

		/// <summary>
		/// Returns the mutable collection itself, unlike the four owned collections, which are
		/// exposed through read-only wrappers.
		/// </summary>
		public ViewModelCollection<SelectTargetDialogReferenceTargetViewModel> ReferenceTargetViewsForContext
		{
			get
			{
				return this._referenceTargetViewsForContext;
			}
		}

		#region ViewModel Property IsFilterByVariationsSelectable

		/// <summary>
		/// Copied to and from view data; nothing else in this model reads it.
		/// </summary>
		public bool IsFilterByVariationsSelectable
		{
			get
			{
				return _isFilterByVariationsSelectable;
			}
			set
			{
				if (_isFilterByVariationsSelectable != value)
				{
					_isFilterByVariationsSelectable = value;

					Validate();
					FirePropertyChanged("IsFilterByVariationsSelectable");
				}
			}
		}

		private void ValidateIsFilterByVariationsSelectable()
		{
			string error = null;

		 
			SetValidationError("IsFilterByVariationsSelectable", error);

		}
	

		#endregion // ViewModel Property IsFilterByVariationsSelectable

		#region ViewModel Collection Variations

		public ReadOnlyObservableCollection<SelectTargetDialogVariationViewModel> Variations
		{
			get;
			private set;
		}

		/// <summary>
		/// Mirrors the other CreateItemIn methods for variation children.
		/// </summary>
		public SelectTargetDialogVariationViewModel CreateItemInVariations(bool localInitialization)
		{
			SelectTargetDialogVariationViewModel newViewModel;

			// if double click is used while working local
			if (localInitialization)
			{
				newViewModel = new SelectTargetDialogVariationViewModel();
				newViewModel.InitNew(EntityId, this);
			}
			else
			{
				newViewModel = ViewModelService.InitViewModel<SelectTargetDialogVariationViewModel> (this);
			}
			_variations.Add(this, newViewModel);
			return newViewModel;
		}

		public void RemoveItemFromVariations(SelectTargetDialogVariationViewModel item)
		{
			_variations.Remove(item);
		}

		#endregion // ViewModel Collection Variations

		
		private void ValidateVariations()
		{
			string error = null;

		 
			SetValidationError("Variations", error);

		}


		#region ViewModel Property SelectedVariation

		/// <summary>
		/// Changing the selected variation does not revalidate and is not part of view data; the
		/// false argument is passed to FirePropertyChanged as given.
		/// </summary>
		public SelectTargetDialogVariationViewModel SelectedVariation
		{
			get
			{
				return _selectedVariation;
			}
			set
			{
				if (_selectedVariation != value)
				{
					_selectedVariation = value;
					FirePropertyChanged("SelectedVariation", false);
				}
			}
		}


		private void ValidateSelectedVariation()
		{
			string error = null;

		 
			SetValidationError("SelectedVariation", error);

		}


		#endregion // ViewModel Property SelectedVariation

		#region ViewModel Property IsIgnoreRequirementDoublesSelectable

		/// <summary>
		/// The ignore-doubles flags and label key only round-trip through view data; apart from
		/// LocalizedIgnoreRequirementDoublesLabel reading the key, nothing else here uses them.
		/// </summary>
		public bool IsIgnoreRequirementDoublesSelectable
		{
			get
			{
				return _isIgnoreRequirementDoublesSelectable;
			}
			set
			{
				if (_isIgnoreRequirementDoublesSelectable != value)
				{
					_isIgnoreRequirementDoublesSelectable = value;

					Validate();
					FirePropertyChanged("IsIgnoreRequirementDoublesSelectable");
				}
			}
		}


		#endregion // ViewModel Property IsIgnoreRequirementDoublesSelectable

		#region ViewModel Property IsIgnoreRequirementDoubles

		public bool IsIgnoreRequirementDoubles
		{
			get
			{
				return _isIgnoreRequirementDoubles;
			}
			set
			{
				if (_isIgnoreRequirementDoubles != value)
				{
					_isIgnoreRequirementDoubles = value;

					Validate();
					FirePropertyChanged("IsIgnoreRequirementDoubles");
				}
			}
		}


		private void ValidateIsIgnoreRequirementDoublesSelectable()
		{
			string error = null;

		 
			SetValidationError("IsIgnoreRequirementDoublesSelectable", error);

		}

		private void ValidateIsIgnoreRequirementDoubles()
		{
			string error = null;

		 
			SetValidationError("IsIgnoreRequirementDoubles", error);

		}


		#endregion // ViewModel Property IsIgnoreRequirementDoubles

		#region ViewModel Property IgnoreRequirementDoublesLabelLocalizationKey

		public string IgnoreRequirementDoublesLabelLocalizationKey
		{
			get
			{
				return _ignoreRequirementDoublesLabelLocalizationKey;
			}
			set
			{
				if (_ignoreRequirementDoublesLabelLocalizationKey != value)
				{
					_ignoreRequirementDoublesLabelLocalizationKey = value;

					Validate();
					FirePropertyChanged("IgnoreRequirementDoublesLabelLocalizationKey");
				}
			}
		}


		private void ValidateIgnoreRequirementDoublesLabelLocalizationKey()
		{
			string error = null;

		 
			SetValidationError("IgnoreRequirementDoublesLabelLocalizationKey", error);

		}


		#endregion // ViewModel Property IgnoreRequirementDoublesLabelLocalizationKey

		private void ValidatedragViewModels()
		{
			string error = null;

		 
			SetValidationError("dragViewModels", error);

		}



		private void ValidatetargetViewModel()
		{
			string error = null;

		 
			SetValidationError("targetViewModel", error);

		}



		private void ValidateisMultiDeriveRequirement()
		{
			string error = null;

		 
			SetValidationError("isMultiDeriveRequirement", error);

		}


		/// <summary>
		/// Does nothing when a stereo type is already selected or none are loaded. Otherwise
		/// prefers the first stereo type whose Name equals defaultStereoTypeName and falls back to
		/// the first in the list; with names A and B, a default of B selects B and a default of C
		/// selects A. IsSelectStereoType is switched on so CopyToViewData keeps the choice.
		/// </summary>
		public void SelectDefaultStereoTypeIfEmpty(string defaultStereoTypeName)
		{
			if (SelectedStereoTypeId == null && StereoTypeViews.Any())
			{
				var defaultStereoType = StereoTypeViews.FirstOrDefault(s => s.Name == defaultStereoTypeName) ?? StereoTypeViews.FirstOrDefault();
				if (defaultStereoType != null)
				{
					SelectedStereoTypeId = defaultStereoType.EntityId;
					IsSelectStereoType = true;
				}
			}
		}

		#region ViewModel Property IsSelectOrganizationElement

		/// <summary>
		/// This flag and IsStereoTypeSelectionDisabled skip Validate and are not part of view data;
		/// their setters notify only on a real change.
		/// </summary>
		public bool IsSelectOrganizationElement
		{
			get
			{
				return this._isSelectOrganizationElement;
			}
			set
			{
				if (this._isSelectOrganizationElement == value)
				{
					return;
				}

				this._isSelectOrganizationElement = value;
				this.FirePropertyChanged("IsSelectOrganizationElement");
			}
		}

		#endregion // ViewModel Property IsSelectOrganizationElement

		#region ViewModel Property IsStereoTypeSelectionDisabled

		public bool IsStereoTypeSelectionDisabled
		{
			get
			{
				return this._isStereoTypeSelectionDisabled;
			}
			set
			{
				if (this._isStereoTypeSelectionDisabled == value)
				{
					return;
				}

				this._isStereoTypeSelectionDisabled = value;
				this.FirePropertyChanged("IsStereoTypeSelectionDisabled");
			}
		}

		#endregion // ViewModel Property IsStereoTypeSelectionDisabled

		#region Validation

			private void ValidateIsSelectOrganizationElement()
			{
				string error = null;

		 
				SetValidationError("IsSelectOrganizationElement", error);

			}

			private void ValidateIsStereoTypeSelectionDisabled()
			{
				string error = null;

		 
				SetValidationError("IsStereoTypeSelectionDisabled", error);

			}

			private void ValidateSelectTargetFilters()
			{
				string error = null;

		 
				SetValidationError("SelectTargetFilters", error);

			}




		#endregion Validation

		/// <summary>
		/// Every read first calls PropagateDialogValidation and then returns the base result, so
		/// reading IsValid has that side effect each time.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				this.PropagateDialogValidation();

				return base.IsValid;
			}
		}

		#region ViewModel Property IsOpenDialogSelectable

		/// <summary>
		/// The open-dialog flags and key use the usual guarded setter with revalidation and
		/// round-trip through view data; LocalizedOpenDialogLabel reads the key.
		/// </summary>
		public bool IsOpenDialogSelectable
		{
			get
			{
				return _isOpenDialogSelectable;
			}
			set
			{
				if (_isOpenDialogSelectable != value)
				{
					_isOpenDialogSelectable = value;

					Validate();
					FirePropertyChanged("IsOpenDialogSelectable");
				}
			}
		}
	

		#endregion // ViewModel Property IsOpenDialogSelectable

		#region ViewModel Property IsOpenDialog

		public bool IsOpenDialog
		{
			get
			{
				return _isOpenDialog;
			}
			set
			{
				if (_isOpenDialog != value)
				{
					_isOpenDialog = value;

					Validate();
					FirePropertyChanged("IsOpenDialog");
				}
			}
		}
	

		#endregion // ViewModel Property IsOpenDialog

		#region ViewModel Property OpenDialogLocalizationKey

		public string OpenDialogLocalizationKey
		{
			get
			{
				return _openDialogLocalizationKey;
			}
			set
			{
				if (_openDialogLocalizationKey != value)
				{
					_openDialogLocalizationKey = value;

					Validate();
					FirePropertyChanged("OpenDialogLocalizationKey");
				}
			}
		}
	
		private void ValidateIsOpenDialogSelectable()
		{
			string error = null;

		 
			SetValidationError("IsOpenDialogSelectable", error);

		}


		private void ValidateIsOpenDialog()
		{
			string error = null;

		 
			SetValidationError("IsOpenDialog", error);

		}


		private void ValidateOpenDialogLocalizationKey()
		{
			string error = null;

		 
			SetValidationError("OpenDialogLocalizationKey", error);

		}


		#endregion // ViewModel Property OpenDialogLocalizationKey
			
	}
}
