/*
 * Backs a dialog that configures a functional scope: a name, a list of stereotype rows, a list of
 * included functional scopes and a separate list of newly found stereotypes. Access rights are
 * shown as two flag sets computed over all stereotype rows, one as their intersection and one as
 * their union. Setting either set pushes the change down to every row, and the union setter first
 * widens an added right by its prerequisites from a dependency table. Only the name and the two
 * main collections move to and from the view data. Refresh reruns the open command for this
 * entity, and InitializeViewModel builds command views for the stereotype rows and sets read-only
 * mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using log4net;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   /// <summary>
   /// Model for managing the functional scope configuration window.
   /// </summary>
   [ViewModel(typeof(FunctionalScopeConfigurationWindowData))]
   public class FunctionalScopeConfigurationWindowModel : ValidatingViewModel, IExtendedInitializingView
   {
      private static readonly ILog _logger = LogManager.GetLogger( typeof( FunctionalScopeConfigurationWindowModel ) );

      /// <summary>
      /// Handed to the base class through AdditionalIgnoredPropertiesForSettingDirtyFlag, so
      /// toggling the confirmation flag is kept apart from the dirty tracking of real edits.
      /// </summary>
      private static readonly string[] PropertiesExcludedForSettingDirtyFlag = new string[]
      {
         nameof(AreNewStereoTypesConfirmed)
      };

      /// <summary>
      /// Private, mutable backing lists; the UI only sees the read-only wrappers built in the
      /// constructor. Only the first two are reported by GetChildren and routed by AddChild.
      /// </summary>
      private readonly ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel> _stereotypeConfigurations = new ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel>();
      private readonly ViewModelCollection<FunctionalScopeCompositionViewModel> _includedFunctionalScopes = new ViewModelCollection<FunctionalScopeCompositionViewModel>();
      private readonly ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel> _newStereoTypes = new ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel>();

      /// <summary>
      /// Maps each access kind to the rights it needs. For example, Delete needs both Write and
      /// Create, and Create needs only Write. Keys are single flags, so a lookup hits only when
      /// exactly one flag is being changed.
      /// </summary>
      private readonly Dictionary<AccessKind, AccessKind> _accessKindDependencies = new Dictionary<AccessKind, AccessKind>()
      {
         { AccessKind.Create, AccessKind.Write },
         { AccessKind.ChangeState, AccessKind.Write | AccessKind.Create },
         { AccessKind.Delete, AccessKind.Write | AccessKind.Create },
         { AccessKind.GrantReadAccess, AccessKind.Write | AccessKind.Create },
         { AccessKind.GrantWriteAccess, AccessKind.Write | AccessKind.Create }
      };
      private string _name;
      private bool _isLoading;
      private bool _isOpening;
      private bool _isUpdating;
      private bool _isReadOnly;
      private FunctionalScopeCompositionViewModel _selectedIncludedFunctionalScope;
      private bool _areNewStereoTypesConfirmed;
      private ObservableCompositeList _subElements;
      private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Stereotype;
      private bool _isUpdatingWithCancel;


      public FunctionalScopeConfigurationWindowModel()
      {
         // The wrappers must exist before InitSubElements runs, because it adds the
         // StereotypeConfigurations wrapper to the composite list.
         StereotypeConfigurations = new ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel>(_stereotypeConfigurations);
         IncludedFunctionalScopes = new ReadOnlyObservableCollection<FunctionalScopeCompositionViewModel>(_includedFunctionalScopes);
         NewStereoTypes = new ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel>(_newStereoTypes);

         InitSubElements();

         // Re-raises change notifications for both aggregates when the named property changes on
         // the stereotype rows, because their getters compute over those rows and store nothing.
         _stereotypeConfigurations.Observe(this, () => FirePropertyChanged(nameof(AccumulatedAccessKind)), nameof(AccumulatedAccessKind));
         _stereotypeConfigurations.Observe(this, () => FirePropertyChanged(nameof(UnitedAccessKind)), nameof(UnitedAccessKind));

         ObserveChildren(_stereotypeConfigurations);
         ObserveChildren(_includedFunctionalScopes);
      }

      public string Name
      {
         get { return _name; }
         set
         {
            if (_name != value)
            {
               _name = value;
               // Validate runs before the notification, so bound views see the refreshed error
               // state. Every validator currently sets a null error.
               Validate();
               FirePropertyChanged(nameof(Name));
            }
         }
      }

      public bool IsLoading
      {
         get { return _isLoading; }
         set
         {
            if (_isLoading != value)
            {
               _isLoading = value;
               FirePropertyChanged(nameof(IsLoading));
            }
         }
      }

      public bool IsOpening
      {
         get { return _isOpening; }
         set
         {
            if (_isOpening != value)
            {
               _isOpening = value;
               FirePropertyChanged(nameof(IsOpening));
            }
         }
      }

      public bool IsUpdating
      {
         get { return _isUpdating; }
         set
         {
            if (_isUpdating != value)
            {
               _isUpdating = value;
               FirePropertyChanged(nameof(IsUpdating));
            }
         }
      }

      public bool IsReadOnly
      {
         get { return _isReadOnly; }
         set
         {
            if (_isReadOnly != value)
            {
               _isReadOnly = value;
               FirePropertyChanged(nameof(IsReadOnly));
            }
         }
      }

      public FunctionalScopeCompositionViewModel SelectedIncludedFunctionalScope
      {
         get { return _selectedIncludedFunctionalScope; }
         set
         {
            if (!ReferenceEquals(_selectedIncludedFunctionalScope, value))
            {
               _selectedIncludedFunctionalScope = value;
               FirePropertyChanged(nameof(SelectedIncludedFunctionalScope));
            }
         }
      }

      #region Collections

      #region StereotypeConfigurations
      public ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel> StereotypeConfigurations { get; private set; }

      /// <summary>
      /// Creates an item in collection.
      /// </summary>
      /// <param name="localInitialization">indicator if the item shall be locally initialized</param>
      public FunctionalScopeConfigurationStereoTypeViewModel CreateItemInStereotypeConfigurations(bool localInitialization)
      {
         FunctionalScopeConfigurationStereoTypeViewModel stereotypeConfigurationsItem;
         if (localInitialization)
         {
            stereotypeConfigurationsItem = new FunctionalScopeConfigurationStereoTypeViewModel();
            stereotypeConfigurationsItem.InitNew(EntityId, this);
         }
         else
         {
            stereotypeConfigurationsItem = ViewModelService.InitViewModel<FunctionalScopeConfigurationStereoTypeViewModel>(this);
         }

         _stereotypeConfigurations.Add(this, stereotypeConfigurationsItem);
         return stereotypeConfigurationsItem;
      }

      /// <summary>
      /// Removes an item from collection.
      /// </summary>
      /// <param name="item">collection item</param>
      public void RemoveItemFromStereotypeConfigurations(FunctionalScopeConfigurationStereoTypeViewModel item)
      {
         _stereotypeConfigurations.Remove(item);
      }
      #endregion

      #region IncludedFunctionalScopes
      public ReadOnlyObservableCollection<FunctionalScopeCompositionViewModel> IncludedFunctionalScopes { get; private set; }

      /// <summary>
      /// Creates an item in collection.
      /// </summary>
      /// <param name="localInitialization">indicator if the item shall be locally initialized</param>
      public FunctionalScopeCompositionViewModel CreateItemInIncludedFunctionalScopes(bool localInitialization)
      {
         FunctionalScopeCompositionViewModel includedFunctionalScopesItem;
         if (localInitialization)
         {
            includedFunctionalScopesItem = new FunctionalScopeCompositionViewModel();
            includedFunctionalScopesItem.InitNew(EntityId, this);
         }
         else
         {
            includedFunctionalScopesItem = ViewModelService.InitViewModel<FunctionalScopeCompositionViewModel>(this);
         }

         _includedFunctionalScopes.Add(this, includedFunctionalScopesItem);
         return includedFunctionalScopesItem;
      }

      /// <summary>
      /// Removes an item from collection.
      /// </summary>
      /// <param name="item">collection item</param>
      public void RemoveItemFromIncludedFunctionalScopes(FunctionalScopeCompositionViewModel item)
      {
         _includedFunctionalScopes.Remove(item);
      }
      #endregion

      #region NewStereoTypes
      public ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel> NewStereoTypes { get; private set; }

      /// <summary>
      /// Appends without checking for duplicates; callers clear the list with ClearNewStereoTypes
      /// first when replacing it.
      /// </summary>
      public void AddItemsToNewStereoTypes(IEnumerable<FunctionalScopeConfigurationStereoTypeViewModel> newStereoTypes)
      {
         foreach (FunctionalScopeConfigurationStereoTypeViewModel newStereoTypeViewModel in newStereoTypes)
         {
            _newStereoTypes.Add(newStereoTypeViewModel);
         }
      }

      public void ClearNewStereoTypes()
      {
         _newStereoTypes.Clear();
      }
      #endregion

      #endregion Collections

      public bool AreNewStereoTypesConfirmed
      {
         get { return _areNewStereoTypesConfirmed; }
         set
         {
            if (_areNewStereoTypesConfirmed != value)
            {
               _areNewStereoTypesConfirmed = value;
               FirePropertyChanged(nameof(AreNewStereoTypesConfirmed));
            }
         }
      }

      public bool? DialogResult { get; set; }

      #region Refresh settings
      /// <summary>
      /// Clears this model's flag, then resets every stereotype row concurrently. Parallel.ForEach
      /// returns only after all rows have finished, so each row's reset must tolerate running on a
      /// worker thread.
      /// </summary>
      public void ResetIsDirtyRecursive()
      {
         _logger.Debug( "ResetIsDirtyRecursive started" );
         IsDirty = false;
         Parallel.ForEach( StereotypeConfigurations, stereoTypeViewModel =>
         {
            stereoTypeViewModel.ResetIsDirtyRecursive();
         } );
         _logger.Debug( "ResetIsDirtyRecursive finished" );
      }
      #endregion Refresh settings

      public AccessKind AccumulatedAccessKind
      {
         get
         {
            // The intersection of all rows' rights: a flag shows as set only if every row has it.
            // With no rows the result is AccessKind.All, because the seed is never narrowed.
            return StereotypeConfigurations.Aggregate(AccessKind.All, (acc, cur) => acc & cur.AccumulatedAccessKind);
         }

         set
         {
            // XOR yields every flag that differs from the current intersection, whether it is
            // being added or cleared. The AND then keeps only those now set. Example: current
            // Write, value Write|Create gives Create for both arguments. Current Write|Create,
            // value Write gives Create and None.
            AccessKind accessKindsToRemove = AccumulatedAccessKind ^ value;
            AccessKind accessKindsToAdd = value & accessKindsToRemove;

            foreach (FunctionalScopeConfigurationStereoTypeViewModel stereotypeVM in StereotypeConfigurations)
            {
               stereotypeVM.UpdateAccumulatedAccessKind(accessKindsToRemove, accessKindsToAdd);
            }

            FirePropertyChanged(nameof(UnitedAccessKind));
            FirePropertyChanged(nameof(AccumulatedAccessKind));
         }
      }

      public AccessKind UnitedAccessKind
      {
         get
         {
            // The union of all rows' rights: a flag shows as set if any row has it. With no rows
            // the result is AccessKind.None.
            return StereotypeConfigurations.Aggregate(AccessKind.None, (acc, cur) => acc | cur.UnitedAccessKind);
         }

         set
         {
            AccessKind changedAccessKinds = UnitedAccessKind ^ value;

            // True when every changed flag is set in value, meaning the change is purely an
            // addition. It is also true when nothing changed, since None equals None.
            bool flagIsChecked = (value & changedAccessKinds & changedAccessKinds) == changedAccessKinds;

            AccessKind affectedAccessKinds = GetAccessKindFlagWithDependents(
               changedAccessKinds,
               flagIsChecked);

            if (flagIsChecked)
            {
               // Assigning through the AccumulatedAccessKind setter makes every row gain the
               // changed flag plus its prerequisites. Example: checking Delete adds
               // Delete|Write|Create.
               AccumulatedAccessKind |= affectedAccessKinds;
            }
            else
            {
               // Only remove from additional (not inherited) access kind
               foreach (FunctionalScopeConfigurationStereoTypeViewModel stereotypeVM in StereotypeConfigurations)
               {
                  // Each row receives the full new union value rather than the computed
                  // dependents.
                  stereotypeVM.UpdateUnitedAccessKind(value);
               }
            }

            FirePropertyChanged(nameof(AccumulatedAccessKind));
            FirePropertyChanged(nameof(UnitedAccessKind));
         }
      }

      /// <summary>
      /// When the flag is being set, this returns the flag plus the rights it needs. An unknown key
      /// leaves lookupResult at None, so only the flag itself is returned. When the flag is
      /// cleared, it returns the flag plus every key whose requirements contain it.
      /// </summary>
      private AccessKind GetAccessKindFlagWithDependents(AccessKind accessKindFlag, bool flagState)
      {
         AccessKind lookupResult = AccessKind.None;

         if (flagState)
         {
            _accessKindDependencies.TryGetValue(accessKindFlag, out lookupResult);
         }
         else
         {
            // HasFlag requires all bits of accessKindFlag. Clearing Write matches all five
            // entries, while clearing Create matches the four entries that need Write|Create.
            Dictionary<AccessKind, AccessKind> prerequisits = _accessKindDependencies
               .Where(dep => dep.Value.HasFlag(accessKindFlag))
               .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            if (prerequisits.Any())
            {
               lookupResult = prerequisits
                  .Select(dependency => dependency.Key)
                  .Aggregate((x, y) => x | y);
            }
         }

         // Example for clearing Create: Create | ChangeState | Delete | GrantReadAccess |
         // GrantWriteAccess.
         return accessKindFlag | lookupResult;
      }

      #region Suspendable ViewModel Support

      /// <summary>
      /// Gets the subelements.
      /// </summary>
      public ObservableCompositeList SubElements
      {
         get
         {
            return _subElements;
         }
      }
      /// <summary>
      /// Specifies the sorting criteria for the subelements.
      /// </summary>
      public TreeViewSortCriteria SubElementsSortCriteria
      {
         get
         {
            return _subElementsSortCriteria;
         }

         set
         {
            if (_subElementsSortCriteria != value)
            {
               _subElementsSortCriteria = value;
               FirePropertyChanged(nameof(SubElementsSortCriteria));
            }
         }
      }

      /// <summary>
      /// The composite list currently holds only the stereotype rows; included scopes and new
      /// stereotypes are not part of the tree.
      /// </summary>
      private void InitSubElements()
      {
         var subElements = new ObservableCompositeList();
         subElements.AddList(StereotypeConfigurations);

         _subElements = subElements;
      }

      #endregion Suspendable ViewModel Support

      /// <summary>
      /// Runs every per-property validator in turn. Each one currently writes a null error, so
      /// calling this clears any earlier errors for these properties.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateStereotypeConfigurations();
         ValidateIncludedFunctionalScopes();
         ValidateIsLoading();
         ValidateSelectedIncludedFunctionalScope();
         ValidateDialogResult();
         ValidateSubElementsSortCriteria();
         ValidateIsOpening();
         ValidateIsReadOnly();
         ValidateAccumulatedAccessKind();
         ValidateUnitedAccessKind();
         ValidateIsUpdating();
         ValidateNewStereoTypes();
         ValidateAreNewStereoTypesConfirmed();
         ValidateIsUpdatingWithCancel();
      }

      private void ValidateName()
      {
         string errorMessage = null;
         SetValidationError("Name", errorMessage);
      }

      private void ValidateStereotypeConfigurations()
      {
         string errorMessage = null;
         SetValidationError("StereotypeConfigurations", errorMessage);
      }

      /// <summary>
      /// Extends the base list with both owned collections. NewStereoTypes is not reported as
      /// children.
      /// </summary>
      protected override List<ViewModel> GetChildren()
      {
         var children = base.GetChildren();
         children.AddRange(_stereotypeConfigurations.Cast<ViewModel>());
         children.AddRange(_includedFunctionalScopes.Cast<ViewModel>());
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Routing is by property name string. A child of the wrong type for its collection throws
         // InvalidCastException from the cast.
         if (propertyName == "StereotypeConfigurations")
         {
            _stereotypeConfigurations.Add((FunctionalScopeConfigurationStereoTypeViewModel)childViewModel);
         }
         else if (propertyName == "IncludedFunctionalScopes")
         {
            _includedFunctionalScopes.Add((FunctionalScopeCompositionViewModel)childViewModel);
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }

         // The parent link is set for every child, including those passed to the base class.
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         FunctionalScopeConfigurationWindowData windowData = (FunctionalScopeConfigurationWindowData)viewData;

         // Assigning through the property also runs Validate and raises the change notification.
         Name = windowData.Name;

         // Both collections are rebuilt from the view data with this model as owner.
         // NewStereoTypes and the UI flags are not part of the view data.
         _stereotypeConfigurations.CopyFromViewDataCollection(this, windowData.StereotypeConfigurations);

         _includedFunctionalScopes.CopyFromViewDataCollection(this, windowData.IncludedFunctionalScopes);
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         FunctionalScopeConfigurationWindowData windowData = (FunctionalScopeConfigurationWindowData)viewData;

         windowData.Name = Name;

         // Each collection is turned into a fresh view-data collection, so the view data mirrors
         // the current rows at call time.
         windowData.StereotypeConfigurations = _stereotypeConfigurations.GetViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>();

         windowData.IncludedFunctionalScopes = _includedFunctionalScopes.GetViewDataCollection<FunctionalScopeCompositionViewData>();
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // A model without an EntityId observes no entities.
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }

      private void ValidateIncludedFunctionalScopes()
      {
         string errorMessage = null;
         SetValidationError("IncludedFunctionalScopes", errorMessage);
      }

      /// <summary>
      /// Replaces the whole stereotype list with the given rows. Unlike
      /// CreateItemInStereotypeConfigurations, it adds them without passing this model as owner.
      /// </summary>
      internal void SetContextStereoTypes(IEnumerable<FunctionalScopeConfigurationStereoTypeViewModel> contextStereoTypes)
      {
         _stereotypeConfigurations.Clear();
         foreach (FunctionalScopeConfigurationStereoTypeViewModel contextStereoType in contextStereoTypes)
         {
            _stereotypeConfigurations.Add(contextStereoType);
         }
      }

      public override void Refresh(bool executeAsync)
      {
         // The executeAsync argument is not used. The refresh always starts the open command for
         // this entity and returns without waiting for it.
         FunctionalScopeCommandsOpenCommand command = new FunctionalScopeCommandsOpenCommand
         {
            DevianceContextEntityId = EntityId
         };
         Task reinvokeTask = command.BeginUpdateShownView(this, this);
         // Exceptions from the update task are handled by a continuation supplied by the same
         // command, not thrown to the caller.
         reinvokeTask.ContinueWith(command.CreateProcessExceptionTask(reinvokeTask, this));
      }

      /// <summary>
      /// Both overrides are constant: a manual refresh of a child refreshes this view, and
      /// automatic refresh is always off.
      /// </summary>
      public override bool RefreshViewOnManualChildRefresh
      {
         get { return true; }
      }

      public override bool IsAutoRefreshDisabled
      {
         get { return true; }
      }

      /// <summary>
      /// Cannot validate IsLoading
      /// Validation has no meaning for IsLoading
      /// </summary>
      private void ValidateIsLoading()
      {
         string errorMessage = null;
         SetValidationError("IsLoading", errorMessage);
      }

      /// <summary>
      /// Cannot validate SelectedIncludedFunctionalScope
      /// Validation has no meaning for SelectedIncludedFunctionalScope
      /// </summary>
      private void ValidateSelectedIncludedFunctionalScope()
      {
         string errorMessage = null;
         SetValidationError("SelectedIncludedFunctionalScope", errorMessage);
      }

      /// <summary>
      /// Cannot validate DialogResult
      /// Validation has no meaning for DialogResult
      /// </summary>
      private void ValidateDialogResult()
      {
         string errorMessage = null;
         SetValidationError("DialogResult", errorMessage);
      }

      /// <summary>
      /// Cannot validate SubElementsSortCriteria
      /// Validation has no meaning for SubElementsSortCriteria
      /// </summary>
      private void ValidateSubElementsSortCriteria()
      {
         string errorMessage = null;
         SetValidationError("SubElementsSortCriteria", errorMessage);
      }

      /// <summary>
      /// Cannot validate IsOpening
      /// Validation has no meaning for IsOpening
      /// </summary>
      private void ValidateIsOpening()
      {
         string errorMessage = null;
         SetValidationError("IsOpening", errorMessage);
      }

      /// <summary>
      /// Cannot validate IsReadOnly
      /// Validation has no meaning for IsReadOnly
      /// </summary>
      private void ValidateIsReadOnly()
      {
         string errorMessage = null;
         SetValidationError("IsReadOnly", errorMessage);
      }

      public ViewModel InitializeViewModel( XElement additionalSerializationInfo )
      {
         // Works on the model that ViewModelService has registered for this EntityId. All changes
         // below apply to that instance, which is also the one returned.
         FunctionalScopeConfigurationWindowModel viewModel = ViewModelService.QueryViewModel<FunctionalScopeConfigurationWindowModel>( EntityId );

         CultureInfo currentCulture = LocalizationService.GetCurrentCulture();

         new FunctionalScopeCommandsOpenCommand();

         // A null culture passes a null language tag rather than failing.
         FunctionalScopeUtil.FindCommandsAndCreateViews( viewModel.StereotypeConfigurations, currentCulture?.IetfLanguageTag, false );

         // Only ever switches read-only mode on. A model that is already read-only stays read-only
         // even when write access is present.
         if (!viewModel.HasWriteAccessKind || viewModel.IsRevisionViewModel)
         {
            viewModel.IsReadOnly = true;
         }

         return viewModel;
      }

      /// <summary>
      /// Contributes no extra serialization data.
      /// </summary>
      public XElement GetAdditionalSerializationInfo()
      {
         return null;
      }

      /// <summary>
      /// Cannot validate AccumulatedAccessKind
      /// Validation has no meaning for AccumulatedAccessKind
      /// </summary>
      private void ValidateAccumulatedAccessKind()
      {
         string errorMessage = null;
         SetValidationError("AccumulatedAccessKind", errorMessage);
      }

      /// <summary>
      /// Cannot validate UnitedAccessKind
      /// Validation has no meaning for UnitedAccessKind
      /// </summary>
      private void ValidateUnitedAccessKind()
      {
         string errorMessage = null;
         SetValidationError("UnitedAccessKind", errorMessage);
      }

      /// <summary>
      /// Cannot validate IsUpdating
      /// Validation has no meaning for IsUpdating
      /// </summary>
      private void ValidateIsUpdating()
      {
         string errorMessage = null;
         SetValidationError("IsUpdating", errorMessage);
      }

      /// <summary>
      /// Cannot validate NewStereoTypes
      /// Validation has no meaning for NewStereoTypes
      /// </summary>
      private void ValidateNewStereoTypes()
      {
         string errorMessage = null;
         SetValidationError("NewStereoTypes", errorMessage);
      }

      /// <summary>
      /// Cannot validate AreNewStereoTypesConfirmed
      /// Validation has no meaning for AreNewStereoTypesConfirmed; it is a completely internal UI notification flag
      /// </summary>
      private void ValidateAreNewStereoTypesConfirmed()
      {
         string errorMessage = null;
         SetValidationError("AreNewStereoTypesConfirmed", errorMessage);
      }

      public bool IsUpdatingWithCancel
      {
         get => _isUpdatingWithCancel;
         set
         {
            // Returning early on an equal value avoids raising a notification when nothing
            // changed.
            if (_isUpdatingWithCancel == value)
            {
               return;
            }

            _isUpdatingWithCancel = value;

            FirePropertyChanged( nameof( IsUpdatingWithCancel ) );
         }
      }

      /// <summary>
      /// Cannot validate IsUpdatingWithCancel
      /// Validation has no meaning for IsUpdatingWithCancel; it is a completely internal UI notification flag
      /// </summary>
      private void ValidateIsUpdatingWithCancel()
      {
         string errorMessage = null;
         SetValidationError("IsUpdatingWithCancel", errorMessage);
      }

      /// <summary>
      /// Exposes the exclusion list from the top of the class to the base class's dirty tracking.
      /// </summary>
      protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
      {
         get { return PropertiesExcludedForSettingDirtyFlag; }
      }
   }
}
