///////////////////////////////////////////////////////////////////////////
/////////T4 template based generated code START/////////////////////////
//This is generated code. Do not modify this file or your changes
//will be lost if the code is regenerated.

using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
//T4 template: GenericDialogCreationCode.tt


		


		[ViewModel(typeof(RequirementDialogData))]
		public class RequirementDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
		{

			/// <summary>
			/// The five user-property type names treated as filtered. The raw names feed the Except
			/// in CopyFromViewData. The constructor wraps them in anchors to build
			/// FilteredPropertyTypes, so a name added here changes both uses.
			/// </summary>
			private List<string> _FilteredPropertyTypesInternal = new List<string> { "Priority", "Stability", "Commitment", "RiskPriority", "OccurrenceProbability" };
			/// <summary>
			/// Callback slot for processing the dialog's result. This class only stores it and
			/// registers a validation entry for it under its name; nothing in this class invokes
			/// it.
			/// </summary>
			public Action<ViewModel> ProcessResultAction { get; set; }

			/// <summary>
			/// Assigned once in the constructor from _FilteredPropertyTypesInternal and private to
			/// set afterwards. Each entry is a type name wrapped as "^Priority$", so read as a
			/// regular expression it matches only the whole name, not a longer name that merely
			/// contains it.
			/// </summary>
			public string[] FilteredPropertyTypes { get; private set; }

			#region Ignore properties from propogating changes
			/// <summary>
			/// Hands _ignoredProperties to the base class under the dirty-flag ignore list. The
			/// array is a readonly field, so every read returns the same two-element instance;
			/// adding a name means editing that initializer.
			/// </summary>
			protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
			{
				get
				{
					return _ignoredProperties;
				}
			}

			/// <summary>
			/// Stays false unless CopyFromViewData sees an Element with user property values. Then
			/// it becomes true when at least one property type name is outside the five filtered
			/// names. Example: {"Priority","Cost"} minus the five leaves {"Cost"}, so true;
			/// {"Priority","Stability"} leaves nothing, so false.
			/// </summary>
			public bool HasFilteredUserPropertyValues { get; private set; }

			/// <summary>
			/// Names of the two accumulated-workload properties, returned through
			/// AdditionalIgnoredPropertiesForSettingDirtyFlag. Field initializers run before the
			/// constructor, so the array exists before any property change can be raised.
			/// </summary>
			private readonly string[] _ignoredProperties = new string[] { "AccumulatedPlannedWorkload", "IsAccumulatedPlannedWorkloadLoaded" };
			#endregion

		/// <summary>
		/// Backing lists for the relationship collections. Each one is exposed only through a
		/// read-only wrapper built in the constructor, so outside code changes it only through the
		/// CreateItemIn and RemoveItemFrom methods, AddChild or CopyFromViewData.
		/// </summary>
		private ViewModelCollection<RequirementDialogSatisfiedByViewModel> _satisfiedBy = new ViewModelCollection<RequirementDialogSatisfiedByViewModel>();
		private ViewModelCollection<RequirementDialogDerivedFromViewModel> _derivedFrom = new ViewModelCollection<RequirementDialogDerivedFromViewModel>();
		private ViewModelCollection<RequirementDialogDerivingViewModel> _deriving = new ViewModelCollection<RequirementDialogDerivingViewModel>();
		/// <summary>
		/// Holds child view models of any type. AddChild fills it under the AdditionalChildren name
		/// and CopyFromViewData fills it from data.AdditionalChildren; GetChildren appends it last.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
		/// <summary>
		/// The remaining lists are readonly, so the references the wrappers hold can never be
		/// swapped. Their contents change in place, and the wrappers show those changes.
		/// </summary>
		private readonly ViewModelCollection<DerivedByUseCaseViewModel> _childUseCaseDerivedReqRshps = new ViewModelCollection<DerivedByUseCaseViewModel>();
		private readonly ViewModelCollection<DerivingGoalViewModel> _childGoalDeriveReqRshps = new ViewModelCollection<DerivingGoalViewModel>();
		private readonly ViewModelCollection<RequirementDialogRealizedByActivityViewModel> _activityRealizeReqRships = new ViewModelCollection<RequirementDialogRealizedByActivityViewModel>();
		private readonly ViewModelCollection<RequirementDialogContainedViewModel> _contained = new ViewModelCollection<RequirementDialogContainedViewModel>();
		private readonly ViewModelCollection<RequirementDialogContainedInViewModel> _containedIn = new ViewModelCollection<RequirementDialogContainedInViewModel>();
		private readonly ViewModelCollection<RequirementAttachRshipViewModel> _childRequirementAttachRships = new ViewModelCollection<RequirementAttachRshipViewModel>();
		private readonly ViewModelCollection<RequirementDialogDependsOnViewModel> _dependsOn = new ViewModelCollection<RequirementDialogDependsOnViewModel>();
		private readonly ViewModelCollection<RequirementDialogDependingViewModel> _depending = new ViewModelCollection<RequirementDialogDependingViewModel>();
		private readonly ViewModelCollection<AssociatedProjectUserViewModel> _associatedProjectUsers = new ViewModelCollection<AssociatedProjectUserViewModel>();
		private readonly ViewModelCollection<DerivedByMailViewModel> _childMailDerivedReqRshps = new ViewModelCollection<DerivedByMailViewModel>();

		#region Constructor

		/// <summary>
		/// Sets up the wrappers, the read-only sync handler, the initial validation, the anchored
		/// filter patterns and child observation, in that order. Every backing list is created by
		/// its field initializer before this body runs.
		/// </summary>
		public RequirementDialogModel()
		{
			// Each ReadOnlyObservableCollection is a live view over its backing list. Items added
			// or removed later show up through the public property without reassigning it, and the
			// wrapper raises collection-change events of its own.
			SatisfiedBy = new ReadOnlyObservableCollection<RequirementDialogSatisfiedByViewModel>(_satisfiedBy);
			DerivedFrom = new ReadOnlyObservableCollection<RequirementDialogDerivedFromViewModel>(_derivedFrom);
			Deriving = new ReadOnlyObservableCollection<RequirementDialogDerivingViewModel>(_deriving);
			ChildUseCaseDerivedReqRshps = new ReadOnlyObservableCollection<DerivedByUseCaseViewModel>(_childUseCaseDerivedReqRshps);
			ChildGoalDeriveReqRshps = new ReadOnlyObservableCollection<DerivingGoalViewModel>(_childGoalDeriveReqRshps);
			ActivityRealizeReqRships = new ReadOnlyObservableCollection<RequirementDialogRealizedByActivityViewModel>(_activityRealizeReqRships);
			Contained = new ReadOnlyObservableCollection<RequirementDialogContainedViewModel>(_contained);
			ContainedIn = new ReadOnlyObservableCollection<RequirementDialogContainedInViewModel>(_containedIn);
			ChildRequirementAttachRships = new ReadOnlyObservableCollection<RequirementAttachRshipViewModel>(_childRequirementAttachRships);
			DependsOn = new ReadOnlyObservableCollection<RequirementDialogDependsOnViewModel>(_dependsOn);
			Depending = new ReadOnlyObservableCollection<RequirementDialogDependingViewModel>(_depending);
			AssociatedProjectUsers = new ReadOnlyObservableCollection<AssociatedProjectUserViewModel>(_associatedProjectUsers);
			ChildMailDerivedReqRshps = new ReadOnlyObservableCollection<DerivedByMailViewModel>(_childMailDerivedReqRshps);
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

			// Keeps the links view's read-only state equal to this model's. The links view setter
			// does not copy IsReadOnly. This handler covers a later IsReadOnly change, and the
			// explicit push in CopyFromViewData covers a links view assigned after the last
			// change.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(IsReadOnly))
				{
					// The links view is null until CopyFromViewData or AddChild supplies it, so an
					// IsReadOnly change before then is simply not forwarded.
					if (RequirementDialogReqDescriptiveLinksView != null)
					{
						RequirementDialogReqDescriptiveLinksView.IsReadOnly = IsReadOnly;
					}
				}
			};
			// Runs while Name and Element are still null. A freshly built dialog therefore starts
			// with two validation errors, an empty name and a missing stereotype, until both are
			// supplied.
			Validate();

			// Example: "Priority" becomes "^Priority$". This runs after Validate, so
			// FilteredPropertyTypes is null during that first validation pass, which only records
			// a null error for it.
			FilteredPropertyTypes = _FilteredPropertyTypesInternal.Select((prop) => "^" + prop + "$").ToArray();
			// Registers every backing list with the base class, AdditionalChildren included. A new
			// collection needs a matching call here, plus entries in GetChildren, AddChild and
			// both copy methods, to behave like the others.
			ObserveChildren(_satisfiedBy);
			ObserveChildren(_derivedFrom);
			ObserveChildren(_deriving);
			ObserveChildren(_childUseCaseDerivedReqRshps);
			ObserveChildren(_childGoalDeriveReqRshps);
			ObserveChildren(_activityRealizeReqRships);
			ObserveChildren(_contained);
			ObserveChildren(_containedIn);
			ObserveChildren(_childRequirementAttachRships);
			ObserveChildren(_dependsOn);
			ObserveChildren(_depending);
			ObserveChildren(_associatedProjectUsers);
			ObserveChildren(_childMailDerivedReqRshps);
			ObserveChildren(_additionalChildren);
		}
        #endregion
			
		#region Properties
				  
		string _identifier;
		/// <summary>
		/// Like each data property here, the setter runs the full Validate before raising
		/// PropertyChanged, so listeners see errors already updated. String != compares contents,
		/// so assigning an equal string does nothing.
		/// </summary>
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
					FirePropertyChanged(nameof(Identifier));
			    }
			}		    
		}
				  

		/// <summary>
		/// Starts true, so the dialog opens read-only. Only CopyFromViewData clears it, and only
		/// when the incoming data has SetWritable true; nothing in this class sets it back to true.
		/// </summary>
		bool _isReadOnly = true;
		public bool IsReadOnly
		{ 
			get 
			{ 
				return _isReadOnly;
			}
			// Skips Validate, unlike the other data setters. The PropertyChanged it raises also
			// drives the constructor's handler that updates the links view.
			set
			{ 
				if (_isReadOnly != value)
				{ 
					_isReadOnly = value;
					FirePropertyChanged(nameof(IsReadOnly));
			    }
			}		    
		}
				  
		string _name;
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
				  
		/// <summary>
		/// Single-valued child holding the element's state, including its stereotype id and user
		/// properties. ValidateElement and the HasFilteredUserPropertyValues computation both read
		/// it.
		/// </summary>
		ElementStateViewModel _element;
		/// <summary>
		/// A non-null element gets this model as its parent before validation runs. Null is
		/// accepted, but it leaves the missing-stereotype error set.
		/// </summary>
		public ElementStateViewModel Element
		{ 
			get 
			{ 
				return _element;
			}
			set
			{ 
				if (_element != value)
				{ 
					_element = value;
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(Element));
			    }
			}		    
		}
			#endregion

		#region Validation

		/// <summary>
		/// Recomputes the validation entry of every listed property in one pass. The constructor
		/// calls it, and so does every data setter, so any single edit re-runs all checks. Of these
		/// checks only ValidateName and ValidateElement can produce a message; the others always
		/// record null. The order carries no dependency, since each check reads only its own field.
		/// </summary>
		protected override void Validate()
		{
					
			ValidateIdentifier();
			ValidateName();
			ValidateElement();
			ValidateSatisfiedBy();
			ValidateDerivedFrom();
			ValidateDeriving();
			ValidateAdditionalChildren();
			ValidateChildUseCaseDerivedReqRshps();
			ValidateSelectedUseCase();
			ValidateChildGoalDeriveReqRshps();
			ValidateSourceOther();
			ValidateApproachAndReason();
			ValidateRiskDescription();
			ValidateRiskEstimation();
			ValidateProcedures();
			ValidateOtherAcceptanceCriteria();
			ValidateRemarksToAcceptance();
			ValidateContent();
			ValidateIsReadOnly();
			ValidateSelectedDerivedFromReq();
			ValidateSelectedDerivingReq();
			ValidateSelectedGoal();
			ValidateLastOpenedDiagram();
			ValidateElementVariation();
			ValidatePlannedWorkload();
			ValidateTicksPerDay();
			ValidateSelectedSatisfiedByView();
			ValidateActivityRealizeReqRships();
			ValidateSelectedRealizedByActivityView();
			ValidateDialogResult();
			ValidateContained();
			ValidateContainedIn();
			ValidateSelectedContainedReq();
			ValidateSelectedContainedInReq();
			ValidateIsCreateContainedRequirementDialog();
			ValidateChildRequirementAttachRships();
			ValidateSelectedFileProduct();
			ValidateTabPositionSettings();
			ValidateFilteredPropertyTypes();
			ValidateHasFilteredUserPropertyValues();
			ValidateIsFixed();
			ValidateAccumulatedPlannedWorkload();
			ValidateIsAccumulatedPlannedWorkloadLoaded();
			ValidateIsCreateDerivedRequirementDialog();
			ValidateDependsOn();
			ValidateDepending();
			ValidateSelectedDependingReq();
			ValidateSelectedDependsOnReq();
			ValidateIsCreateDependentRequirementDialog();
			ValidateAssociatedProjectUsers();
			ValidateSelectedAssociatedProjectUser();
			ValidateIsCreateFromGoalDerivedRequirementDialog();
			ValidateChildMailDerivedReqRshps();
			ValidateSelectedChildMailDerivedReqRship();
			ValidateIsCreateDerivedFromMailDialog();
			ValidateDerivedFromTestId();
			ValidateIsCreateFromUseCaseDerivedRequirementDialog();
			ValidateParentIdForCreateReference();
			ValidateIsCreateDependOnRequirementDialog();
			ValidateSetWritable();
			ValidateIsCreateMultipleDerivedRequirementsDialog();
			ValidateProcessResultAction();
			ValidateRequirementDialogReqDescriptiveLinksView();
			ValidateDialogSettings();
			ValidateElementDialogHistoryView();
		}

		private void ValidateIdentifier()
		{
			string errorMessage = null;
			SetValidationError(nameof(Identifier), errorMessage);
		}

		private void ValidateRequirementName()
		{
			string errorMessage = null;
			SetValidationError("RequirementName", errorMessage);
		}

		/// <summary>
		/// Reports an error in two cases: when there is no element, or when the element has no
		/// stereotype id. The text comes from LocalizationService by key, so its wording depends on
		/// the active localization.
		/// </summary>
		private void ValidateElement()
		{
			string errorMessage = null;
			// Short-circuit || keeps _element.StereoTypeId from being read when _element is null.
			if (_element == null || _element.StereoTypeId == null)
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
			}
			SetValidationError(nameof(Element), errorMessage);
		}

		/// <summary>
		/// Builds the child list in a fixed order. It starts with the base class's list, then the
		/// relationship lists, then the single-valued children, and ends with AdditionalChildren.
		/// The single-valued fields are added as they are, even while null.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
					
					// Cast<ViewModel> lets lists of derived item types go into the shared
					// List<ViewModel>.
					children.AddRange(_satisfiedBy.Cast<ViewModel>());
					children.AddRange(_derivedFrom.Cast<ViewModel>());
					children.AddRange(_deriving.Cast<ViewModel>());
					children.AddRange(_childUseCaseDerivedReqRshps.Cast<ViewModel>());
					children.AddRange(_childGoalDeriveReqRshps.Cast<ViewModel>());
					// Element and ElementVariation sit between the goal-derived list and the
					// activity list; the order follows the property order of the data type.
					children.Add(_element);
					children.Add(_elementVariation);
					children.AddRange(_activityRealizeReqRships.Cast<ViewModel>());
					children.AddRange(_contained.Cast<ViewModel>());
					children.AddRange(_containedIn.Cast<ViewModel>());
					children.AddRange(_childRequirementAttachRships.Cast<ViewModel>());
					children.AddRange(_dependsOn.Cast<ViewModel>());
					children.AddRange(_depending.Cast<ViewModel>());
					children.AddRange(_associatedProjectUsers.Cast<ViewModel>());
					children.AddRange(_childMailDerivedReqRshps.Cast<ViewModel>());
			// The links view, dialog settings and history view are single children, so they come
			// before AdditionalChildren, which stays last.
			children.Add(_requirementDialogReqDescriptiveLinksView);
			children.Add(_dialogSettings);
			children.Add(_elementDialogHistoryView);
			children.AddRange(_additionalChildren.Cast<ViewModel>());
			return children;
		}
		#endregion
		#region AddChild
		/// <summary>
		/// Places an incoming child under the property named by propertyName. The cast throws
		/// InvalidCastException when the child is not of that property's type. Single-valued
		/// children are written straight to their fields, bypassing the setters, so no Validate or
		/// PropertyChanged runs for them here.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
					
					switch (propertyName)
					{
						case nameof(SatisfiedBy) :
							// A list entry is appended with the one-argument Add, unlike
							// CreateItemIn, which uses Add(this, item); parent wiring happens at
							// the end of this method instead.
							_satisfiedBy.Add((RequirementDialogSatisfiedByViewModel)childViewModel);
							break;
						case nameof(DerivedFrom) :
							_derivedFrom.Add((RequirementDialogDerivedFromViewModel)childViewModel);
							break;
						case nameof(Deriving) :
							_deriving.Add((RequirementDialogDerivingViewModel)childViewModel);
							break;
						case nameof(ChildUseCaseDerivedReqRshps) :
							_childUseCaseDerivedReqRshps.Add((DerivedByUseCaseViewModel)childViewModel);
							break;
						case nameof(ChildGoalDeriveReqRshps) :
							_childGoalDeriveReqRshps.Add((DerivingGoalViewModel)childViewModel);
							break;
						// Assigning the field directly means Element's validation error is not
						// refreshed until the next Validate call.
						case nameof(Element) :
							_element = (ElementStateViewModel)childViewModel;
							break;
						case nameof(ElementVariation) :
							_elementVariation = (ElementVariationViewModel)childViewModel;
							break;
						case nameof(ActivityRealizeReqRships) :
							_activityRealizeReqRships.Add((RequirementDialogRealizedByActivityViewModel)childViewModel);
							break;
						case nameof(Contained) :
							_contained.Add((RequirementDialogContainedViewModel)childViewModel);
							break;
						case nameof(ContainedIn) :
							_containedIn.Add((RequirementDialogContainedInViewModel)childViewModel);
							break;
						case nameof(ChildRequirementAttachRships) :
							_childRequirementAttachRships.Add((RequirementAttachRshipViewModel)childViewModel);
							break;
						case nameof(DependsOn) :
							_dependsOn.Add((RequirementDialogDependsOnViewModel)childViewModel);
							break;
						case nameof(Depending) :
							_depending.Add((RequirementDialogDependingViewModel)childViewModel);
							break;
						case nameof(AssociatedProjectUsers) :
							_associatedProjectUsers.Add((AssociatedProjectUserViewModel)childViewModel);
							break;
						case nameof(ChildMailDerivedReqRshps) :
							_childMailDerivedReqRshps.Add((DerivedByMailViewModel)childViewModel);
							break;
						case nameof(RequirementDialogReqDescriptiveLinksView) :
							_requirementDialogReqDescriptiveLinksView = (RequirementDialogReqDescriptiveLinksViewModel)childViewModel;
							break;
						case nameof(DialogSettings) :
							_dialogSettings = (DialogSettingsViewModel)childViewModel;
							break;
						case nameof(ElementDialogHistoryView) :
							_elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
							break;
						// Any view model type is accepted here, with no cast.
						case nameof(AdditionalChildren) :
							_additionalChildren.Add(childViewModel);
							break;
						default :
							// Names not listed fall through to the base class.
							base.AddChild(childViewModel, propertyName);
							break;
					}
					// Runs after every branch, including the base-class fallback, so each child
					// added through this method ends up with this model as its parent.
					childViewModel.SetParentViewModel(this);
		}

		#endregion
		#region CopyFromViewData

		/// <summary>
		/// Loads state from a RequirementDialogData; the cast throws if any other ViewData is
		/// passed. The order is: scalar values first, then collections and single children, then
		/// derived state such as the read-only push, the filter check, IsFixed and writability.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (RequirementDialogData)viewData;
			// Each scalar goes through its setter. Every value that differs from the current one
			// therefore triggers a full Validate and a PropertyChanged, which can mean up to a
			// dozen Validate passes per load.
			Name = data.Name;
			Identifier = data.Identifier;
			SourceOther = data.SourceOther;
			ApproachAndReason = data.ApproachAndReason;
			RiskDescription = data.RiskDescription;
			RiskEstimation = data.RiskEstimation;
			Procedures = data.Procedures;
			OtherAcceptanceCriteria = data.OtherAcceptanceCriteria;
			RemarksToAcceptance = data.RemarksToAcceptance;
			Content = data.Content;
			PlannedWorkload = data.PlannedWorkload;
			TicksPerDay = data.TicksPerDay;
			TabPositionSettings = data.TabPositionSettings;
			// This value can be overridden a few steps later when the data has no EntityId.
			IsFixed = data.IsFixed;
			AccumulatedPlannedWorkload = data.AccumulatedPlannedWorkload;
			DerivedFromTestId = data.DerivedFromTestId;
			ParentIdForCreateReference = data.ParentIdForCreateReference;
			IsCreateFromUseCaseDerivedRequirementDialog = data.IsCreateFromUseCaseDerivedRequirementDialog;
			// SetWritable is copied here, but it has no effect on IsReadOnly until the check at
			// the end of this method.
			SetWritable = data.SetWritable;
			
			// Each list is filled through CopyFromViewDataCollection with this model passed along,
			// using the matching view-data type.
			_satisfiedBy.CopyFromViewDataCollection<RequirementDialogSatisfiedByViewData>(this, data.SatisfiedBy);
			_derivedFrom.CopyFromViewDataCollection<RequirementDialogDerivedFromViewData>(this, data.DerivedFrom);
			_deriving.CopyFromViewDataCollection<RequirementDialogDerivingViewData>(this, data.Deriving);
			_childUseCaseDerivedReqRshps.CopyFromViewDataCollection<DerivedByUseCaseViewData>(this, data.ChildUseCaseDerivedReqRshps);
			_childGoalDeriveReqRshps.CopyFromViewDataCollection<DerivingGoalViewData>(this, data.ChildGoalDeriveReqRshps);
			// Each single child comes from ViewModelFactory.GetOrCreate, or becomes null when the
			// data has none. The setters then attach this model as parent and revalidate.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
			ElementVariation = data.ElementVariation != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, data.ElementVariation) : null;
			_activityRealizeReqRships.CopyFromViewDataCollection<RequirementDialogRealizedByActivityViewData>(this, data.ActivityRealizeReqRships);
			_contained.CopyFromViewDataCollection<RequirementDialogContainedViewData>(this, data.Contained);
			_containedIn.CopyFromViewDataCollection<RequirementDialogContainedInViewData>(this, data.ContainedIn);
			_childRequirementAttachRships.CopyFromViewDataCollection<RequirementAttachRshipViewData>(this, data.ChildRequirementAttachRships);
			_dependsOn.CopyFromViewDataCollection<RequirementDialogDependsOnViewData>(this, data.DependsOn);
			_depending.CopyFromViewDataCollection<RequirementDialogDependingViewData>(this, data.Depending);
			_associatedProjectUsers.CopyFromViewDataCollection<AssociatedProjectUserViewData>(this, data.AssociatedProjectUsers);
			_childMailDerivedReqRshps.CopyFromViewDataCollection<DerivedByMailViewData>(this, data.ChildMailDerivedReqRshps);
			// The links view is set here, before the read-only push below, so the push reaches the
			// instance just assigned.
			RequirementDialogReqDescriptiveLinksView = data.RequirementDialogReqDescriptiveLinksView != null ? ViewModelFactory.GetOrCreate<RequirementDialogReqDescriptiveLinksViewModel>(this, data.RequirementDialogReqDescriptiveLinksView) : null;
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
			ElementDialogHistoryView = data.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, data.ElementDialogHistoryView) : null;
			// The ViewData type argument makes any view data acceptable in the additional children
			// list.
			_additionalChildren.CopyFromViewDataCollection<ViewData>(this, data.AdditionalChildren);
            
			// Needed after the assignment above: the PropertyChanged handler reacts only to
			// IsReadOnly changes, so a newly created links view would otherwise keep its own
			// read-only value.
			if (RequirementDialogReqDescriptiveLinksView != null)
			{
				RequirementDialogReqDescriptiveLinksView.IsReadOnly = IsReadOnly;
			}
            
			// Placed after Element is assigned so it reads the freshly loaded element. When
			// Element is null or has no user property values, the previous result is kept rather
			// than reset to false.
			if (Element != null && Element.HasUserPropertyValues)
			{
				// Except also removes duplicate names, but Any only asks whether at least one name
				// remains, so duplicates do not change the result.
				HasFilteredUserPropertyValues = Element.UserProperties.Select((cur) => cur.PropertyTypeName).Except(_FilteredPropertyTypesInternal).Any();
			}
            
			// Data without an EntityId forces IsFixed on. Writing the field directly overrides the
			// IsFixed copied above without running Validate or raising PropertyChanged, so bound
			// views are not told of this change.
			if (viewData.EntityId == null)
			{
				_isFixed = true;
			}
            
			// Runs last, so clearing IsReadOnly fires the handler that also makes the links view
			// writable. When SetWritable is false, IsReadOnly keeps its current value.
			if (data.SetWritable)
			{
				IsReadOnly = false;
			}
		}
		#endregion
		#region CopyToViewData

		/// <summary>
		/// Writes state back into a RequirementDialogData; the cast throws for other types. Only
		/// the members assigned here are written, and several values loaded by CopyFromViewData are
		/// not among them, so check both methods when adding a property.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (RequirementDialogData)viewData;
			data.Name = Name;
			data.Identifier = Identifier;
			data.SourceOther = SourceOther;
			data.ApproachAndReason = ApproachAndReason;
			data.RiskDescription = RiskDescription;
			data.RiskEstimation = RiskEstimation;
			data.Procedures = Procedures;
			data.OtherAcceptanceCriteria = OtherAcceptanceCriteria;
			data.RemarksToAcceptance = RemarksToAcceptance;
			data.Content = Content;
			data.PlannedWorkload = PlannedWorkload;
			data.IsFixed = IsFixed;
			
			// GetViewDataCollection builds each list from the current items, so removed items are
			// absent from the data.
			data.SatisfiedBy = _satisfiedBy.GetViewDataCollection<RequirementDialogSatisfiedByViewData>();
			data.DerivedFrom = _derivedFrom.GetViewDataCollection<RequirementDialogDerivedFromViewData>();
			data.Deriving = _deriving.GetViewDataCollection<RequirementDialogDerivingViewData>();
			data.ChildUseCaseDerivedReqRshps = _childUseCaseDerivedReqRshps.GetViewDataCollection<DerivedByUseCaseViewData>();
			data.ChildGoalDeriveReqRshps = _childGoalDeriveReqRshps.GetViewDataCollection<DerivingGoalViewData>();
			// A null child becomes null in the data, mirroring the null handling in
			// CopyFromViewData.
			data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			data.ElementVariation = ElementVariation != null ? ElementVariation.GetViewData<ElementVariationViewData>() : null;
			data.ActivityRealizeReqRships = _activityRealizeReqRships.GetViewDataCollection<RequirementDialogRealizedByActivityViewData>();
			data.Contained = _contained.GetViewDataCollection<RequirementDialogContainedViewData>();
			data.ContainedIn = _containedIn.GetViewDataCollection<RequirementDialogContainedInViewData>();
			data.ChildRequirementAttachRships = _childRequirementAttachRships.GetViewDataCollection<RequirementAttachRshipViewData>();
			data.DependsOn = _dependsOn.GetViewDataCollection<RequirementDialogDependsOnViewData>();
			data.Depending = _depending.GetViewDataCollection<RequirementDialogDependingViewData>();
			data.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<AssociatedProjectUserViewData>();
			data.ChildMailDerivedReqRshps = _childMailDerivedReqRshps.GetViewDataCollection<DerivedByMailViewData>();
			data.RequirementDialogReqDescriptiveLinksView = RequirementDialogReqDescriptiveLinksView != null ? RequirementDialogReqDescriptiveLinksView.GetViewData<RequirementDialogReqDescriptiveLinksViewData>() : null;
			data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
			data.DerivedFromTestId = DerivedFromTestId;
			data.ParentIdForCreateReference = ParentIdForCreateReference;
		}
		#endregion
        #region GetObservedEntityIds
        /// <summary>
        /// An iterator: nothing runs until it is enumerated. It yields this entity's id, then the
        /// test id, then the parent reference id, skipping any that are null, so zero to three ids.
        /// Example: an unsaved dialog with only ParentIdForCreateReference set yields just that one
        /// id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DerivedFromTestId != null)
            {
                yield return DerivedFromTestId;
            }
            if (ParentIdForCreateReference != null)
            {
                yield return ParentIdForCreateReference;
            }
        }
        #endregion

		#region Members

		/// <summary>
		/// Both null and "" fail. A name of only spaces passes, because IsNullOrEmpty does not
		/// trim.
		/// </summary>
		private void ValidateName()
		{
			string errorMessage = null;
			if (string.IsNullOrEmpty(_name))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError(nameof(Name), errorMessage);
		}

		/// <summary>
		/// Read-only view over _satisfiedBy, assigned once in the constructor.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementDialogSatisfiedByViewModel> SatisfiedBy { get; private set; }
		private void ValidateIncomingVerifyReqRships()
		{
		    string errorMessage = null;
		    SetValidationError("IncomingVerifyReqRships", errorMessage);
		}

		private void ValidateIncomingRefinesReqRships()
		{
		    string errorMessage = null;
		    SetValidationError("IncomingRefinesReqRships", errorMessage);
		}



		/// <summary>
		/// Creates a satisfied-by item and appends it. With localInitialization true, the item is
		/// built here and InitNew gets this model's EntityId, which may be null before saving, and
		/// this model as parent. With false, ViewModelService.InitViewModel builds it. Either way
		/// Add(this, item) passes this model along. The other CreateItemIn methods follow the same
		/// pattern.
		/// </summary>
		public RequirementDialogSatisfiedByViewModel CreateItemInSatisfiedBy(bool localInitialization)
		{
			RequirementDialogSatisfiedByViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogSatisfiedByViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogSatisfiedByViewModel>(this);
			}
			_satisfiedBy.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes by the given reference; the read-only wrapper reflects the removal. Selection
		/// properties that point at the removed item are not cleared here.
		/// </summary>
		public void RemoveItemFromSatisfiedBy(RequirementDialogSatisfiedByViewModel item)
		{
			_satisfiedBy.Remove(item);
		}

			
		public ReadOnlyObservableCollection<RequirementDialogDerivedFromViewModel> DerivedFrom { get; private set; }

		/// <summary>
		/// Same two creation paths as CreateItemInSatisfiedBy, targeting _derivedFrom.
		/// </summary>
		public RequirementDialogDerivedFromViewModel CreateItemInDerivedFrom(bool localInitialization)
		{
			RequirementDialogDerivedFromViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogDerivedFromViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogDerivedFromViewModel>(this);
			}
			_derivedFrom.Add(this, item);
			return item;
		}

		public void RemoveItemFromDerivedFrom(RequirementDialogDerivedFromViewModel item)
		{
			_derivedFrom.Remove(item);
		}

			
		public ReadOnlyObservableCollection<RequirementDialogDerivingViewModel> Deriving { get; private set; }

		/// <summary>
		/// Same two creation paths, targeting _deriving.
		/// </summary>
		public RequirementDialogDerivingViewModel CreateItemInDeriving(bool localInitialization)
		{
			RequirementDialogDerivingViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogDerivingViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogDerivingViewModel>(this);
			}
			_deriving.Add(this, item);
			return item;
		}

		public void RemoveItemFromDeriving(RequirementDialogDerivingViewModel item)
		{
			_deriving.Remove(item);
		}

		//*********************************
		public string LayoutXaml
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The selection properties skip Validate and call FirePropertyChanged with a second
		/// argument of false, unlike the data properties. A selection is not required to be an item
		/// of the matching collection.
		/// </summary>
		DerivedByUseCaseViewModel _selectedUseCase;
		public DerivedByUseCaseViewModel SelectedUseCase
		{ 
			get
			{ 
				return _selectedUseCase;
			}
			set
			{ 
				if (_selectedUseCase != value)
				{ 
					_selectedUseCase = value;
					// Reference inequality guards against raising the event when the same item is
					// selected again.
					FirePropertyChanged(nameof(SelectedUseCase), false);
			    }
			}		    
		}

		RequirementAttachRshipViewModel _selectedFileProduct;
		public RequirementAttachRshipViewModel SelectedFileProduct
		{ 
			get
			{ 
				return _selectedFileProduct;
			}
			set
			{ 
				if (_selectedFileProduct != value)
				{ 
					_selectedFileProduct = value;
					FirePropertyChanged(nameof(SelectedFileProduct), false);
			    }
			}		    
		}

		RequirementDialogDerivedFromViewModel _selectedDerivedFromReq;
		public RequirementDialogDerivedFromViewModel SelectedDerivedFromReq
		{ 
			get
			{ 
				return _selectedDerivedFromReq;
			}
			set
			{ 
				if (_selectedDerivedFromReq != value)
				{ 
					_selectedDerivedFromReq = value;
					FirePropertyChanged(nameof(SelectedDerivedFromReq), false);
			    }
			}		    
		}

		DerivedByMailViewModel _selectedChildMailDerivedReqRship;
		public DerivedByMailViewModel SelectedChildMailDerivedReqRship
		{ 
			get
			{ 
				return _selectedChildMailDerivedReqRship;
			}
			set
			{ 
				if (_selectedChildMailDerivedReqRship != value)
				{ 
					_selectedChildMailDerivedReqRship = value;
					FirePropertyChanged(nameof(SelectedChildMailDerivedReqRship), false);
			    }
			}		    
		}

		RequirementDialogSatisfiedByViewModel _selectedSatisfiedByView;
		public RequirementDialogSatisfiedByViewModel SelectedSatisfiedByView
		{ 
			get
			{ 
				return _selectedSatisfiedByView;
			}
			set
			{ 
				if (_selectedSatisfiedByView != value)
				{ 
					_selectedSatisfiedByView = value;
					FirePropertyChanged(nameof(SelectedSatisfiedByView), false);
			    }
			}		    
		}

		RequirementDialogDerivingViewModel _selectedDerivingReq;
		public RequirementDialogDerivingViewModel SelectedDerivingReq
		{ 
			get
			{ 
				return _selectedDerivingReq;
			}
			set
			{ 
				if (_selectedDerivingReq != value)
				{ 
					_selectedDerivingReq = value;
					FirePropertyChanged(nameof(SelectedDerivingReq), false);
			    }
			}		    
		}

		DerivingGoalViewModel _selectedGoal;
		public DerivingGoalViewModel SelectedGoal
		{ 
			get
			{ 
				return _selectedGoal;
			}
			set
			{ 
				if (_selectedGoal != value)
				{ 
					_selectedGoal = value;
					FirePropertyChanged(nameof(SelectedGoal), false);
			    }
			}		    
		}

		RequirementDialogDependingViewModel _selectedDependingReq;
		public RequirementDialogDependingViewModel SelectedDependingReq
		{ 
			get
			{ 
				return _selectedDependingReq;
			}
			set
			{ 
				if (_selectedDependingReq != value)
				{ 
					_selectedDependingReq = value;
					FirePropertyChanged(nameof(SelectedDependingReq), false);
			    }
			}		    
		}

		RequirementDialogDependsOnViewModel _selectedDependsOnReq;
		public RequirementDialogDependsOnViewModel SelectedDependsOnReq
		{ 
			get
			{ 
				return _selectedDependsOnReq;
			}
			set
			{ 
				if (_selectedDependsOnReq != value)
				{ 
					_selectedDependsOnReq = value;
					FirePropertyChanged(nameof(SelectedDependsOnReq), false);
			    }
			}		    
		}

			
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

			
		public ReadOnlyObservableCollection<DerivedByUseCaseViewModel> ChildUseCaseDerivedReqRshps { get; private set; }

		/// <summary>
		/// Same creation pattern, targeting _childUseCaseDerivedReqRshps; SelectedUseCase is the
		/// selection over this list.
		/// </summary>
		public DerivedByUseCaseViewModel CreateItemInChildUseCaseDerivedReqRshps(bool localInitialization)
		{
			DerivedByUseCaseViewModel item;
			if (localInitialization)
			{
				item = new DerivedByUseCaseViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<DerivedByUseCaseViewModel>(this);
			}
			_childUseCaseDerivedReqRshps.Add(this, item);
			return item;
		}

		public void RemoveItemFromChildUseCaseDerivedReqRshps(DerivedByUseCaseViewModel item)
		{
			_childUseCaseDerivedReqRshps.Remove(item);
		}
		private void ValidateSelectedUseCase()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedUseCase), errorMessage);
		}

			
		public ReadOnlyObservableCollection<DerivingGoalViewModel> ChildGoalDeriveReqRshps { get; private set; }

		/// <summary>
		/// Same creation pattern, targeting _childGoalDeriveReqRshps; SelectedGoal is the selection
		/// over this list.
		/// </summary>
		public DerivingGoalViewModel CreateItemInChildGoalDeriveReqRshps(bool localInitialization)
		{
			DerivingGoalViewModel item;
			if (localInitialization)
			{
				item = new DerivingGoalViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<DerivingGoalViewModel>(this);
			}
			_childGoalDeriveReqRshps.Add(this, item);
			return item;
		}

		public void RemoveItemFromChildGoalDeriveReqRshps(DerivingGoalViewModel item)
		{
			_childGoalDeriveReqRshps.Remove(item);
		}

		/// <summary>
		/// Free-text field. Like the other text fields here, it has no length or content rule;
		/// ValidateSourceOther always records null.
		/// </summary>
		string _sourceOther;
		public string SourceOther
		{ 
			get 
			{ 
				return _sourceOther;
			}
			set
			{ 
				if (_sourceOther != value)
				{ 
					_sourceOther = value;
					Validate();
					FirePropertyChanged(nameof(SourceOther));
			    }
			}		    
		}
				  
			
		string _approachAndReason;
		public string ApproachAndReason
		{ 
			get 
			{ 
				return _approachAndReason;
			}
			set
			{ 
				if (_approachAndReason != value)
				{ 
					_approachAndReason = value;
					Validate();
					FirePropertyChanged(nameof(ApproachAndReason));
			    }
			}		    
		}
				  
			
		string _riskDescription;
		public string RiskDescription
		{ 
			get 
			{ 
				return _riskDescription;
			}
			set
			{ 
				if (_riskDescription != value)
				{ 
					_riskDescription = value;
					Validate();
					FirePropertyChanged(nameof(RiskDescription));
			    }
			}		    
		}
				  
			
		string _riskEstimation;
		public string RiskEstimation
		{ 
			get 
			{ 
				return _riskEstimation;
			}
			set
			{ 
				if (_riskEstimation != value)
				{ 
					_riskEstimation = value;
					Validate();
					FirePropertyChanged(nameof(RiskEstimation));
			    }
			}		    
		}
				  
			
		string _procedures;
		public string Procedures
		{ 
			get 
			{ 
				return _procedures;
			}
			set
			{ 
				if (_procedures != value)
				{ 
					_procedures = value;
					Validate();
					FirePropertyChanged(nameof(Procedures));
			    }
			}		    
		}
		/// <summary>
		/// Content has no rule, so its entry is always cleared.
		/// </summary>
		private void ValidateContent()
		{
			string errorMessage = null;
			SetValidationError(nameof(Content), errorMessage);
		}

		string _content;
		public string Content
		{ 
			get 
			{ 
				return _content;
			}
			set
			{ 
				if (_content != value)
				{ 
					_content = value;
					Validate();
					FirePropertyChanged(nameof(Content));
			    }
			}		    
		}
				  
			
		string _otherAcceptanceCriteria;
		public string OtherAcceptanceCriteria
		{ 
			get 
			{ 
				return _otherAcceptanceCriteria;
			}
			set
			{ 
				if (_otherAcceptanceCriteria != value)
				{ 
					_otherAcceptanceCriteria = value;
					Validate();
					FirePropertyChanged(nameof(OtherAcceptanceCriteria));
			    }
			}		    
		}
				  
			
		string _remarksToAcceptance;
		public string RemarksToAcceptance
		{ 
			get 
			{ 
				return _remarksToAcceptance;
			}
			set
			{ 
				if (_remarksToAcceptance != value)
				{ 
					_remarksToAcceptance = value;
					Validate();
					FirePropertyChanged(nameof(RemarksToAcceptance));
			    }
			}		    
		}
		private void ValidateSelectedDescriptiveUrl()
		{
			string errorMessage = null;
			SetValidationError("SelectedDescriptiveUrl", errorMessage);
		}
		private void ValidateSourceOther()
		{
			string errorMessage = null;
			SetValidationError(nameof(SourceOther), errorMessage);
		}
		private void ValidateReason()
		{
			string errorMessage = null;
			SetValidationError("Reason", errorMessage);
		}
		private void ValidateRiskDescription()
		{
			string errorMessage = null;
			SetValidationError(nameof(RiskDescription), errorMessage);
		}
		private void ValidateRiskEstimation()
		{
			string errorMessage = null;
			SetValidationError(nameof(RiskEstimation), errorMessage);
		}
		private void ValidateProcedures()
		{
			string errorMessage = null;
			SetValidationError(nameof(Procedures), errorMessage);
		}
		private void ValidateOtherAcceptanceCriteria()
		{
			string errorMessage = null;
			SetValidationError(nameof(OtherAcceptanceCriteria), errorMessage);
		}
		private void ValidateRemarksToAcceptance()
		{
			string errorMessage = null;
			SetValidationError(nameof(RemarksToAcceptance), errorMessage);
		}

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsReadOnly), errorMessage);
		}

		private void ValidateApproachAndReason()
		{
			string errorMessage = null;
			SetValidationError(nameof(ApproachAndReason), errorMessage);
		}
		private void ValidateSelectedDerivedFromReq()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedDerivedFromReq), errorMessage);
		}
		private void ValidateSelectedDerivingReq()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedDerivingReq), errorMessage);
		}
		private void ValidateSelectedGoal()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedGoal), errorMessage);
		}

		/// <summary>
		/// Not stored here; it reads and writes through the parent, cast to
		/// RequirementNodeDialogModel. Without a parent the getter returns null and the setter
		/// drops the value. A parent of any other type makes both accessors throw
		/// InvalidCastException.
		/// </summary>
		public ViewModel LastOpenedDiagram
		{
			get
			{
				return ParentViewModel != null ? ((RequirementNodeDialogModel)ParentViewModel).LastOpenedDiagram : null;
			}
			set
			{
				if (ParentViewModel != null)
				{
					((RequirementNodeDialogModel)ParentViewModel).LastOpenedDiagram = value;
				}
			}
		}

		private void ValidateLastOpenedDiagram()
		{
			string errorMessage = null;
			SetValidationError(nameof(LastOpenedDiagram), errorMessage);
		}

		/// <summary>
		/// Copied in from the data and validated with no rule. No arithmetic in this class uses it,
		/// so any long value, zero or negative included, is accepted.
		/// </summary>
		long _ticksPerDay;
		public long TicksPerDay
		{ 
			get 
			{ 
				return _ticksPerDay;
			}
			set
			{ 
				if (_ticksPerDay != value)
				{ 
					_ticksPerDay = value;
					Validate();
					FirePropertyChanged(nameof(TicksPerDay));
			    }
			}		    
		}
				  
		/// <summary>
		/// Second single-valued child besides Element, filled the same ways: the setter, AddChild
		/// or CopyFromViewData.
		/// </summary>
		ElementVariationViewModel _elementVariation;
		public ElementVariationViewModel ElementVariation
		{ 
			get 
			{ 
				return _elementVariation;
			}
			set
			{ 
				// Reference comparison skips Validate and the event when the same instance is
				// assigned again.
				if (_elementVariation != value)
				{ 
					_elementVariation = value;
					if (_elementVariation != null)
					{
						_elementVariation.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(ElementVariation));
			    }
			}		    
		}
		private void ValidateElementVariation()
		{
			string errorMessage = null;
			SetValidationError(nameof(ElementVariation), errorMessage);
		}

		private void ValidateHoursPerDay()
		{
			string errorMessage = null;
			SetValidationError("HoursPerDay", errorMessage);
		}

		private void ValidateTicksPerDay()
		{
			string errorMessage = null;
			SetValidationError(nameof(TicksPerDay), errorMessage);
		}

		/// <summary>
		/// A long with no range check. ValidatePlannedWorkload always records null, so zero and
		/// negative values are accepted here.
		/// </summary>
		long _plannedWorkload;
		public long PlannedWorkload
		{ 
			get 
			{ 
				return _plannedWorkload;
			}
			set
			{ 
				if (_plannedWorkload != value)
				{ 
					_plannedWorkload = value;
					Validate();
					FirePropertyChanged(nameof(PlannedWorkload));
			    }
			}		    
		}

		private void ValidatePlannedWorkload()
		{
			string errorMessage = null;
			SetValidationError(nameof(PlannedWorkload), errorMessage);
		}
		private void ValidateSelectedSatisfiedByView()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedSatisfiedByView), errorMessage);
		}
			
		public ReadOnlyObservableCollection<RequirementDialogRealizedByActivityViewModel> ActivityRealizeReqRships { get; private set; }

		public RequirementDialogRealizedByActivityViewModel CreateItemInActivityRealizeReqRships(bool localInitialization)
		{
			RequirementDialogRealizedByActivityViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogRealizedByActivityViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogRealizedByActivityViewModel>(this);
			}
			_activityRealizeReqRships.Add(this, item);
			return item;
		}

		public void RemoveItemFromActivityRealizeReqRships(RequirementDialogRealizedByActivityViewModel item)
		{
			_activityRealizeReqRships.Remove(item);
		}
		/// <summary>
		/// Selection over ActivityRealizeReqRships, with the same lightweight notification as the
		/// other selections.
		/// </summary>
		RequirementDialogRealizedByActivityViewModel _selectedRealizedByActivityView;
		public RequirementDialogRealizedByActivityViewModel SelectedRealizedByActivityView
		{ 
			get
			{ 
				return _selectedRealizedByActivityView;
			}
			set
			{ 
				if (_selectedRealizedByActivityView != value)
				{ 
					_selectedRealizedByActivityView = value;
					FirePropertyChanged(nameof(SelectedRealizedByActivityView), false);
			    }
			}		    
		}
		private void ValidateSelectedRealizedByActivityView()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedRealizedByActivityView), errorMessage);
		}

			/// <summary>
			/// Null until the dialog's outcome is set. The expression-bodied property runs no
			/// Validate and raises no PropertyChanged, so bindings are not told when it changes.
			/// </summary>
			private bool? _dialogResult = null;
			public bool? DialogResult { get => _dialogResult; set => _dialogResult = value; }
			private void ValidateDialogResult()
			{
			    string errorMessage = null;
			    SetValidationError(nameof(DialogResult), errorMessage);
			}
		public ReadOnlyObservableCollection<RequirementDialogContainedViewModel> Contained { get; private set; }

		public RequirementDialogContainedViewModel CreateItemInContained(bool localInitialization)
		{
			RequirementDialogContainedViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogContainedViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogContainedViewModel>(this);
			}
			_contained.Add(this, item);
			return item;
		}

		public void RemoveItemFromContained(RequirementDialogContainedViewModel item)
		{
			_contained.Remove(item);
		}

		/// <summary>
		/// Same creation pattern for the contained-in list, paired with Contained above.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementDialogContainedInViewModel> ContainedIn { get; private set; }

		public RequirementDialogContainedInViewModel CreateItemInContainedIn(bool localInitialization)
		{
			RequirementDialogContainedInViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogContainedInViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogContainedInViewModel>(this);
			}
			_containedIn.Add(this, item);
			return item;
		}

		public void RemoveItemFromContainedIn(RequirementDialogContainedInViewModel item)
		{
			_containedIn.Remove(item);
		}
		RequirementDialogContainedViewModel _selectedContainedReq;
		public RequirementDialogContainedViewModel SelectedContainedReq
		{ 
			get
			{ 
				return _selectedContainedReq;
			}
			set
			{ 
				if (_selectedContainedReq != value)
				{ 
					_selectedContainedReq = value;
					FirePropertyChanged(nameof(SelectedContainedReq), false);
			    }
			}		    
		}
		RequirementDialogContainedInViewModel _selectedContainedInReq;
		public RequirementDialogContainedInViewModel SelectedContainedInReq
		{ 
			get
			{ 
				return _selectedContainedInReq;
			}
			set
			{ 
				if (_selectedContainedInReq != value)
				{ 
					_selectedContainedInReq = value;
					FirePropertyChanged(nameof(SelectedContainedInReq), false);
			    }
			}		    
		}
		private void ValidateSelectedContainedReq()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedContainedReq), errorMessage);
		}
		private void ValidateSelectedContainedInReq()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedContainedInReq), errorMessage);
		}

		/// <summary>
		/// Internal auto-property: only code in the same assembly can set it, and setting it
		/// neither revalidates nor notifies.
		/// </summary>
		internal bool IsCreateContainedRequirementDialog { get; set; }

		private void ValidateIsCreateContainedRequirementDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateContainedRequirementDialog), errorMessage);
		}
		/// <summary>
		/// Further internal creation-mode flags, all plain auto-properties with no notification.
		/// None of them is copied from or to view data here.
		/// </summary>
		internal bool IsCreateDerivedRequirementDialog { get; set; }
		internal bool IsCreateMultipleDerivedRequirementsDialog { get; set; }
		internal bool IsCreateDependentRequirementDialog { get; set; }
		internal bool IsCreateDependOnRequirementDialog { get; set; }
		internal bool IsCreateFromGoalDerivedRequirementDialog { get; set; }

		/// <summary>
		/// Unlike the internal creation flags, this one has a full setter and is loaded by
		/// CopyFromViewData.
		/// </summary>
		bool _isCreateFromUseCaseDerivedRequirementDialog;
		public bool IsCreateFromUseCaseDerivedRequirementDialog
		{ 
			get 
			{ 
				return _isCreateFromUseCaseDerivedRequirementDialog;
			}
			set
			{ 
				if (_isCreateFromUseCaseDerivedRequirementDialog != value)
				{ 
					_isCreateFromUseCaseDerivedRequirementDialog = value;
					Validate();
					FirePropertyChanged(nameof(IsCreateFromUseCaseDerivedRequirementDialog));
			    }
			}		    
		}
		/// <summary>
		/// Public, but a plain auto-property like the internal flags, so changes are not announced.
		/// </summary>
		public bool IsCreateDerivedFromMailDialog { get; set; }
		public ReadOnlyObservableCollection<RequirementAttachRshipViewModel> ChildRequirementAttachRships { get; private set; }

		/// <summary>
		/// Same creation pattern for attachment relationships; SelectedFileProduct is the selection
		/// over this list.
		/// </summary>
		public RequirementAttachRshipViewModel CreateItemInChildRequirementAttachRships(bool localInitialization)
		{
			RequirementAttachRshipViewModel item;
			if (localInitialization)
			{
				item = new RequirementAttachRshipViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementAttachRshipViewModel>(this);
			}
			_childRequirementAttachRships.Add(this, item);
			return item;
		}

		public void RemoveItemFromChildRequirementAttachRships(RequirementAttachRshipViewModel item)
		{
			_childRequirementAttachRships.Remove(item);
		}
		private void ValidateSelectedFileProduct()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedFileProduct), errorMessage);
		}

		/// <summary>
		/// Opaque text stored and copied both ways; this class never parses it.
		/// </summary>
		string _tabPositionSettings;
		public string TabPositionSettings
		{ 
			get 
			{ 
				return _tabPositionSettings;
			}
			set
			{ 
				if (_tabPositionSettings != value)
				{ 
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged(nameof(TabPositionSettings));
			    }
			}		    
		}

		private void ValidateTabPositionSettings()
		{
			string errorMessage = null;
			SetValidationError(nameof(TabPositionSettings), errorMessage);
		}

		private void ValidateSatisfiedBy()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(SatisfiedBy), errorMessage);
		}
		private void ValidateDerivedFrom()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(DerivedFrom), errorMessage);
		}
		private void ValidateDeriving()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(Deriving), errorMessage);
		}
		private void ValidateChildUseCaseDerivedReqRshps()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(ChildUseCaseDerivedReqRshps), errorMessage);
		}
		private void ValidateChildGoalDeriveReqRshps()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(ChildGoalDeriveReqRshps), errorMessage);
		}
		private void ValidateActivityRealizeReqRships()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(ActivityRealizeReqRships), errorMessage);
		}
		private void ValidateContained()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(Contained), errorMessage);
		}
		private void ValidateContainedIn()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(ContainedIn), errorMessage);
		}
		private void ValidateChildRequirementAttachRships()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(ChildRequirementAttachRships), errorMessage);
		}
		private void ValidateAdditionalChildren()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(AdditionalChildren), errorMessage);
		}

		private void ValidateFilteredPropertyTypes()
		{
			string errorMessage = null;
			SetValidationError(nameof(FilteredPropertyTypes), errorMessage);
		}

		private void ValidateHasFilteredUserPropertyValues()
		{
			string errorMessage = null;
			SetValidationError(nameof(HasFilteredUserPropertyValues), errorMessage);
		}

		/// <summary>
		/// Can also be forced true by CopyFromViewData, through the field, whenever the loaded data
		/// has no EntityId.
		/// </summary>
		bool _isFixed;
		public bool IsFixed
		{ 
			get 
			{ 
				return _isFixed;
			}
			set
			{ 
				if (_isFixed != value)
				{ 
					_isFixed = value;
					Validate();
					FirePropertyChanged(nameof(IsFixed));
			    }
			}		    
		}

		/// <summary>
		/// One of the two names in _ignoredProperties. It is loaded from data but not written back
		/// by CopyToViewData.
		/// </summary>
		long _accumulatedPlannedWorkload;
		public long AccumulatedPlannedWorkload
		{ 
			get 
			{ 
				return _accumulatedPlannedWorkload;
			}
			set
			{ 
				if (_accumulatedPlannedWorkload != value)
				{ 
					_accumulatedPlannedWorkload = value;
					Validate();
					FirePropertyChanged(nameof(AccumulatedPlannedWorkload));
			    }
			}		    
		}

		private void ValidateIsFixed()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsFixed), errorMessage);
		}

		private void ValidateAccumulatedPlannedWorkload()
		{
			string errorMessage = null;
			SetValidationError(nameof(AccumulatedPlannedWorkload), errorMessage);
		}

		/// <summary>
		/// Also listed in _ignoredProperties. Nothing in this class sets it; it is set from
		/// outside, alongside AccumulatedPlannedWorkload.
		/// </summary>
		bool _isAccumulatedPlannedWorkloadLoaded;
		public bool IsAccumulatedPlannedWorkloadLoaded
		{ 
			get 
			{ 
				return _isAccumulatedPlannedWorkloadLoaded;
			}
			set
			{ 
				if (_isAccumulatedPlannedWorkloadLoaded != value)
				{ 
					_isAccumulatedPlannedWorkloadLoaded = value;
					Validate();
					FirePropertyChanged(nameof(IsAccumulatedPlannedWorkloadLoaded));
			    }
			}		    
		}

		private void ValidateIsAccumulatedPlannedWorkloadLoaded()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsAccumulatedPlannedWorkloadLoaded), errorMessage);
		}

		private void ValidateIsCreateDerivedRequirementDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateDerivedRequirementDialog), errorMessage);
		}
		/// <summary>
		/// The depends-on list and the depending list mirror each other, each with its own create,
		/// remove, validation and selection members.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementDialogDependsOnViewModel> DependsOn { get; private set; }

		public RequirementDialogDependsOnViewModel CreateItemInDependsOn(bool localInitialization)
		{
			RequirementDialogDependsOnViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogDependsOnViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogDependsOnViewModel>(this);
			}
			_dependsOn.Add(this, item);
			return item;
		}

		public void RemoveItemFromDependsOn(RequirementDialogDependsOnViewModel item)
		{
			_dependsOn.Remove(item);
		}

		public ReadOnlyObservableCollection<RequirementDialogDependingViewModel> Depending { get; private set; }

		public RequirementDialogDependingViewModel CreateItemInDepending(bool localInitialization)
		{
			RequirementDialogDependingViewModel item;
			if (localInitialization)
			{
				item = new RequirementDialogDependingViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementDialogDependingViewModel>(this);
			}
			_depending.Add(this, item);
			return item;
		}

		public void RemoveItemFromDepending(RequirementDialogDependingViewModel item)
		{
			_depending.Remove(item);
		}
		private void ValidateDependsOn()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(DependsOn), errorMessage);
		}
		private void ValidateDepending()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(Depending), errorMessage);
		}
		private void ValidateSelectedDependingReq()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedDependingReq), errorMessage);
		}
		private void ValidateSelectedDependsOnReq()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedDependsOnReq), errorMessage);
		}

		private void ValidateIsCreateDependentRequirementDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateDependentRequirementDialog), errorMessage);
		}
		/// <summary>
		/// Same creation pattern for associated project users; SelectedAssociatedProjectUser is the
		/// selection over this list.
		/// </summary>
		public ReadOnlyObservableCollection<AssociatedProjectUserViewModel> AssociatedProjectUsers { get; private set; }

		public AssociatedProjectUserViewModel CreateItemInAssociatedProjectUsers(bool localInitialization)
		{
			AssociatedProjectUserViewModel item;
			if (localInitialization)
			{
				item = new AssociatedProjectUserViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AssociatedProjectUserViewModel>(this);
			}
			_associatedProjectUsers.Add(this, item);
			return item;
		}

		public void RemoveItemFromAssociatedProjectUsers(AssociatedProjectUserViewModel item)
		{
			_associatedProjectUsers.Remove(item);
		}
		private void ValidateAssociatedProjectUsers()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(AssociatedProjectUsers), errorMessage);
		}
		AssociatedProjectUserViewModel _selectedAssociatedProjectUser;
		public AssociatedProjectUserViewModel SelectedAssociatedProjectUser
		{ 
			get
			{ 
				return _selectedAssociatedProjectUser;
			}
			set
			{ 
				if (_selectedAssociatedProjectUser != value)
				{ 
					_selectedAssociatedProjectUser = value;
					FirePropertyChanged(nameof(SelectedAssociatedProjectUser), false);
			    }
			}		    
		}
		private void ValidateSelectedAssociatedProjectUser()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedAssociatedProjectUser), errorMessage);
		}

		private void ValidateIsCreateFromGoalDerivedRequirementDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateFromGoalDerivedRequirementDialog), errorMessage);
		}
		public ReadOnlyObservableCollection<DerivedByMailViewModel> ChildMailDerivedReqRshps { get; private set; }

		/// <summary>
		/// Same creation pattern for mail-derived relationships, with
		/// SelectedChildMailDerivedReqRship as its selection.
		/// </summary>
		public DerivedByMailViewModel CreateItemInChildMailDerivedReqRshps(bool localInitialization)
		{
			DerivedByMailViewModel item;
			if (localInitialization)
			{
				item = new DerivedByMailViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<DerivedByMailViewModel>(this);
			}
			_childMailDerivedReqRshps.Add(this, item);
			return item;
		}

		public void RemoveItemFromChildMailDerivedReqRshps(DerivedByMailViewModel item)
		{
			_childMailDerivedReqRshps.Remove(item);
		}
		private void ValidateChildMailDerivedReqRshps()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(ChildMailDerivedReqRshps), errorMessage);
		}
		private void ValidateSelectedChildMailDerivedReqRship()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedChildMailDerivedReqRship), errorMessage);
		}

		private void ValidateIsCreateDerivedFromMailDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateDerivedFromMailDialog), errorMessage);
		}
		/// <summary>
		/// Entity id of a test; GetObservedEntityIds yields it when it is not null.
		/// </summary>
		EntityId _derivedFromTestId;
		/// <summary>
		/// Unlike the other setters, this one assigns and validates on every call, and raises
		/// PropertyChanged only when the id differs in a way EqualsIgnoreVersion detects.
		/// </summary>
		public EntityId DerivedFromTestId
		{
			get
			{
				return _derivedFromTestId;
			}
			set
			{
				var curVal = _derivedFromTestId;
				_derivedFromTestId = value;
				Validate();
				// Fires when the old value was null and the new one is not, or when the old id is
				// not EqualsIgnoreVersion to the new one. Example: the same entity with a newer
				// version replaces the stored id silently, with no event.
				if ((curVal == null && _derivedFromTestId != null) || (curVal != null && !curVal.EqualsIgnoreVersion(_derivedFromTestId)))
				{
					FirePropertyChanged(nameof(DerivedFromTestId));
				}
			}
		}

		private void ValidateDerivedFromTestId()
		{
			string errorMessage = null;
			SetValidationError(nameof(DerivedFromTestId), errorMessage);
		}

		private void ValidateIsCreateFromUseCaseDerivedRequirementDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateFromUseCaseDerivedRequirementDialog), errorMessage);
		}
		/// <summary>
		/// Same store-then-compare setter as DerivedFromTestId. GetObservedEntityIds yields it too,
		/// and both copy methods carry it.
		/// </summary>
		EntityId _parentIdForCreateReference;
		public EntityId ParentIdForCreateReference
		{
			get
			{
				return _parentIdForCreateReference;
			}
			set
			{
				var curVal = _parentIdForCreateReference;
				_parentIdForCreateReference = value;
				Validate();
				if ((curVal == null && _parentIdForCreateReference != null) || (curVal != null && !curVal.EqualsIgnoreVersion(_parentIdForCreateReference)))
				{
					FirePropertyChanged(nameof(ParentIdForCreateReference));
				}
			}
		}

		private void ValidateParentIdForCreateReference()
		{
			string errorMessage = null;
			SetValidationError(nameof(ParentIdForCreateReference), errorMessage);
		}

		private void ValidateIsCreateDependOnRequirementDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateDependOnRequirementDialog), errorMessage);
		}
		/// <summary>
		/// Loaded by CopyFromViewData, which acts on data.SetWritable at the end of the load.
		/// Setting this property afterwards does not change IsReadOnly.
		/// </summary>
		bool _setWritable;
		public bool SetWritable
		{ 
			get 
			{ 
				return _setWritable;
			}
			set
			{ 
				if (_setWritable != value)
				{ 
					_setWritable = value;
					Validate();
					FirePropertyChanged(nameof(SetWritable));
			    }
			}		    
		}

		private void ValidateSetWritable()
		{
			string errorMessage = null;
			SetValidationError(nameof(SetWritable), errorMessage);
		}

		private void ValidateIsCreateMultipleDerivedRequirementsDialog()
		{
		    string errorMessage = null;
		    SetValidationError(nameof(IsCreateMultipleDerivedRequirementsDialog), errorMessage);
		}
		private void ValidateRequirementDialogReqDescriptiveLinksView()
		{
			string errorMessage = null;
			SetValidationError(nameof(RequirementDialogReqDescriptiveLinksView), errorMessage);
		}

		private void ValidateProcessResultAction()
		{
			string errorMessage = null;
			SetValidationError(nameof(ProcessResultAction), errorMessage);
		}

		/// <summary>
		/// Holds the descriptive-links child view model. Its IsReadOnly is kept in step by the
		/// constructor's handler and by CopyFromViewData.
		/// </summary>
		RequirementDialogReqDescriptiveLinksViewModel _requirementDialogReqDescriptiveLinksView;
		public RequirementDialogReqDescriptiveLinksViewModel RequirementDialogReqDescriptiveLinksView
		{ 
			get 
			{ 
				return _requirementDialogReqDescriptiveLinksView;
			}
			// Attaches this model as parent but does not copy IsReadOnly. Code that assigns it
			// outside CopyFromViewData must set the links view's read-only state itself.
			set
			{ 
				if (_requirementDialogReqDescriptiveLinksView != value)
				{ 
					_requirementDialogReqDescriptiveLinksView = value;
					if (_requirementDialogReqDescriptiveLinksView != null)
					{
						_requirementDialogReqDescriptiveLinksView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(RequirementDialogReqDescriptiveLinksView));
			    }
			}		    
		}
		/// <summary>
		/// Supplies the stored Width and Height that GetCustomWidth and GetCustomHeight report.
		/// </summary>
		DialogSettingsViewModel _dialogSettings;
		public DialogSettingsViewModel DialogSettings
		{ 
			get 
			{ 
				return _dialogSettings;
			}
			set
			{ 
				if (_dialogSettings != value)
				{ 
					_dialogSettings = value;
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(DialogSettings));
			    }
			}		    
		}

		private void ValidateDialogSettings()
		{
			string errorMessage = null;
			SetValidationError(nameof(DialogSettings), errorMessage);
		}

		/// <summary>
		/// Returns 0 when DialogSettings is null or has no Width value, via ?. and ??. Otherwise it
		/// returns the stored width.
		/// </summary>
		public long GetCustomWidth()
		{
			return _dialogSettings?.Width ?? 0;
		}

		/// <summary>
		/// Same fallback to 0 for the height.
		/// </summary>
		public long GetCustomHeight()
		{
			return _dialogSettings?.Height ?? 0;
		}
		/// <summary>
		/// History child view model; this class only stores it and lists it among the children.
		/// </summary>
		ElementDialogHistoryViewModel _elementDialogHistoryView;
		public ElementDialogHistoryViewModel ElementDialogHistoryView
		{ 
			get 
			{ 
				return _elementDialogHistoryView;
			}
			// Private setter: only this class assigns it, through CopyFromViewData. AddChild
			// writes the field directly and skips this setter's parent wiring and validation.
			private set
			{ 
				if (_elementDialogHistoryView != value)
				{ 
					_elementDialogHistoryView = value;
					if (_elementDialogHistoryView != null)
					{
						_elementDialogHistoryView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(ElementDialogHistoryView));
			    }
			}		    
		}

		private void ValidateElementDialogHistoryView()
		{
			string errorMessage = null;
			SetValidationError(nameof(ElementDialogHistoryView), errorMessage);
		}
		#endregion

	}

}

/////////T4 template based generated code END/////////////////////////
///////////////////////////////////////////////////////////////////////////
