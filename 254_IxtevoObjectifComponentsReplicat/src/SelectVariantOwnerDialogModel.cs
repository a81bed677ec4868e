/*
 * Drives a dialog that picks the owner of a new variant. It holds owner flags, the variant name,
 * the selected element with its stereotype constraints, and a tree made of root activities plus
 * the system package roots. CopyFromViewData loads all of this and then builds SubElements. Last,
 * it turns on SelectElement when neither SameOwner nor ProjectAsOwner is set. Every setter reruns
 * the whole Validate. Real rules exist only for VariantName, SelectedElementId and
 * SelectedElementStereoTypeHierarchy. CopyToViewData writes back only the user-facing choices.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
   using System.Linq;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

   [ViewModel(typeof(SelectVariantOwnerDialogData))]
   public class SelectVariantOwnerDialogModel : ValidatingViewModel
   {
      private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
      /// <summary>
      /// Stays null until CopyFromViewData calls InitSubElements.
      /// </summary>
      private ObservableCompositeList _subElements;

      public SelectVariantOwnerDialogModel()
      {
         // RootActivities wraps _rootActivities, so it reflects items added later through AddChild
         // or CopyFromViewDataCollection.
         RootActivities = new ReadOnlyObservableCollection<ViewModel>(_rootActivities);
         this.ObserveChildren(_rootActivities);
      }

      /// <summary>
      /// Merges root activities and the system package roots into one list for the tree.
      /// SystemPackagesView must be set first; when it is null only the root activities are listed.
      /// </summary>
      private void InitSubElements()
      {
         // A new composite list replaces the old one on each call. The root activities come first,
         // then the system package roots.
         ObservableCompositeList subElements = new ObservableCompositeList();
         subElements.AddList(RootActivities);
         if (SystemPackagesView != null)
            subElements.AddList(SystemPackagesView.RootPackages);
         _subElements = subElements;
      }

      public ObservableCompositeList SubElements
      {
         get { return _subElements; }
      }

      public TreeViewSortCriteria SubElementsSortCriteria
      {
         get { return _subElementsSortCriteria; }
         set
         {
            if (_subElementsSortCriteria != value)
            {
               _subElementsSortCriteria = value;
               FirePropertyChanged(nameof(SubElementsSortCriteria));
            }
         }
      }

      #region SameOwner

      private bool _sameOwner;
      /// <summary>
      /// Like the other flag setters, it runs the full Validate before notifying. Any flag change
      /// can therefore change the errors of other properties.
      /// </summary>
      public bool SameOwner
      {
         get { return _sameOwner; }
         set
         {
            if (_sameOwner != value)
            {
               var previousValue = _sameOwner;
               _sameOwner = value;
               Validate();
               FirePropertyChanged(nameof(SameOwner));
            }
         }
      }

      #endregion
      #region ProjectAsOwner

      private bool _projectAsOwner;
      public bool ProjectAsOwner
      {
         get { return _projectAsOwner; }
         set
         {
            if (_projectAsOwner != value)
            {
               var previousValue = _projectAsOwner;
               _projectAsOwner = value;
               Validate();
               FirePropertyChanged(nameof(ProjectAsOwner));
            }
         }
      }

      #endregion
      #region IsProjectOwner

      private bool _isProjectOwner;
      public bool IsProjectOwner
      {
         get { return _isProjectOwner; }
         set
         {
            if (_isProjectOwner != value)
            {
               var previousValue = _isProjectOwner;
               _isProjectOwner = value;
               Validate();
               FirePropertyChanged(nameof(IsProjectOwner));
            }
         }
      }

      #endregion
      #region CanHaveProjectAsOwner

      private bool _canHaveProjectAsOwner;
      public bool CanHaveProjectAsOwner
      {
         get { return _canHaveProjectAsOwner; }
         set
         {
            if (_canHaveProjectAsOwner != value)
            {
               var previousValue = _canHaveProjectAsOwner;
               _canHaveProjectAsOwner = value;
               Validate();
               FirePropertyChanged(nameof(CanHaveProjectAsOwner));
            }
         }
      }

      #endregion
      #region SystemPackagesView

      private SystemPackagesViewModel _systemPackagesView;
      /// <summary>
      /// A new view gets this dialog as its parent before validation and notification run.
      /// </summary>
      public SystemPackagesViewModel SystemPackagesView
      {
         get { return _systemPackagesView; }
         set
         {
            if (_systemPackagesView != value)
            {
               _systemPackagesView = value;
               if (_systemPackagesView != null)
               {
                  _systemPackagesView.SetParentViewModel(this);
               }
               Validate();
               FirePropertyChanged(nameof(SystemPackagesView));
            }
         }
      }

      #endregion
      #region RootActivities

      private readonly ViewModelCollection<ViewModel> _rootActivities = new ViewModelCollection<ViewModel>();
      public ReadOnlyObservableCollection<ViewModel> RootActivities { get; private set; }
      #endregion

      /// <summary>
      /// Each validator writes only the error of its own property, so their order does not change
      /// the result.
      /// </summary>
      protected override void Validate()
      {
         ValidateSameOwner();
         ValidateProjectAsOwner();
         ValidateIsProjectOwner();
         ValidateCanHaveProjectAsOwner();
         ValidateSystemPackagesView();
         ValidateRootActivities();
         ValidateSubElementsSortCriteria();
         ValidateSelectElement();
         ValidateVariantName();
         ValidateSelectedElementId();
         ValidateAcceptedStereoTypeHierarchies();
         ValidateSelectedElementStereoTypeHierarchy();
         ValidateCanHaveSameOwner();
      }

      private void ValidateSameOwner()
      {
         string validationError = null;

         SetValidationError(nameof(SameOwner), validationError);
      }

      private void ValidateProjectAsOwner()
      {
         string validationError = null;

         SetValidationError(nameof(ProjectAsOwner), validationError);
      }

      private void ValidateIsProjectOwner()
      {
         string validationError = null;

         SetValidationError(nameof(IsProjectOwner), validationError);
      }

      private void ValidateCanHaveProjectAsOwner()
      {
         string validationError = null;

         SetValidationError(nameof(CanHaveProjectAsOwner), validationError);
      }

      private void ValidateSystemPackagesView()
      {
         string validationError = null;

         SetValidationError(nameof(SystemPackagesView), validationError);
      }

      protected override List<ViewModel> GetChildren()
      {
         // Adds the system packages view before the root activities, matching the order used in
         // SubElements.
         List<ViewModel> children = base.GetChildren();
         children.Add(_systemPackagesView);
         children.AddRange(_rootActivities.Cast<ViewModel>());
         return children;
      }
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // During framework population, the system packages view is written straight to the field,
         // bypassing the setter, so neither Validate nor a notification runs for it. The parent is
         // set below for every name.
         if (propertyName == "SystemPackagesView")
            _systemPackagesView = (SystemPackagesViewModel)childViewModel;
         else if (propertyName == "RootActivities")
            _rootActivities.Add(childViewModel);
         else
            base.AddChild(childViewModel, propertyName);
         childViewModel.SetParentViewModel(this);
      }
      /// <summary>
      /// The order matters. The scalar properties come first. The packages view and root activities
      /// must exist before InitSubElements merges them. SetUpParentSelection runs last because it
      /// reads SameOwner and ProjectAsOwner. SelectElement is not copied from the data.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (SelectVariantOwnerDialogData)viewData;
         SameOwner = data.SameOwner;
         ProjectAsOwner = data.ProjectAsOwner;
         IsProjectOwner = data.IsProjectOwner;
         CanHaveProjectAsOwner = data.CanHaveProjectAsOwner;
         VariantName = data.VariantName;
         SelectedElementId = data.SelectedElementId;
         AcceptedStereoTypeHierarchies = data.AcceptedStereoTypeHierarchies;
         SelectedElementStereoTypeHierarchy = data.SelectedElementStereoTypeHierarchy;
         CanHaveSameOwner = data.CanHaveSameOwner;

         // Goes through the factory and then the setter, which sets the parent and revalidates.
         SystemPackagesView = data.SystemPackagesView == null ? null : ViewModelFactory.GetOrCreate<SystemPackagesViewModel>(this, data.SystemPackagesView);
         _rootActivities.CopyFromViewDataCollection(this, data.RootActivities);
         InitSubElements();
         SetUpParentSelection();
      }

      /// <summary>
      /// Only the system packages view, the selected id, the four owner flags and the variant name
      /// are written back. The stereotype hierarchies, CanHaveSameOwner, SelectElement and
      /// RootActivities are not.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (SelectVariantOwnerDialogData)viewData;
         data.SystemPackagesView = SystemPackagesView == null ? null : SystemPackagesView.GetViewData<SystemPackagesViewData>();
         data.SelectedElementId = SelectedElementId;
         data.SameOwner = SameOwner;
         data.ProjectAsOwner = ProjectAsOwner;
         data.IsProjectOwner = IsProjectOwner;
         data.CanHaveProjectAsOwner = CanHaveProjectAsOwner;
         data.VariantName = VariantName;
      }
      /// <summary>
      /// Yields the dialog's own id and, when set, the selected element id.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
            yield return EntityId;

         if (SelectedElementId != null)
            yield return SelectedElementId;
      }

      #region SelectElement

      private bool _selectElement;
      public bool SelectElement
      {
         get { return _selectElement; }
         set
         {
            if (_selectElement != value)
            {
               var previousValue = _selectElement;
               _selectElement = value;
               Validate();
               FirePropertyChanged(nameof(SelectElement));
            }
         }
      }

      #endregion
      private void ValidateSubElementsSortCriteria()
      {
         string validationError = null;

         SetValidationError(nameof(SubElementsSortCriteria), validationError);
      }

      private void ValidateSelectElement()
      {
         string validationError = null;

         SetValidationError(nameof(SelectElement), validationError);
      }

      #region VariantName

      private string _variantName;
      public string VariantName
      {
         get { return _variantName; }
         set
         {
            if (_variantName != value)
            {
               var previousValue = _variantName;
               _variantName = value;
               Validate();
               FirePropertyChanged(nameof(VariantName));
            }
         }
      }

      #endregion
      private void ValidateVariantName()
      {
         string validationError = null;

         // Null, empty and whitespace-only names all fail. For example, "   " gives the localized
         // empty-name error.
         if (string.IsNullOrWhiteSpace(_variantName))
         {
            validationError = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
         }

         SetValidationError(nameof(VariantName), validationError);
      }

      public override bool IsManualRefreshDisabled => true;

      private void ValidateRootActivities()
      {
         string validationError = null;

         SetValidationError(nameof(RootActivities), validationError);
      }

      #region SelectedElementId

      private global::Ixtevo.RiaFramework.RiaViewData.EntityId _selectedElementId;

      public global::Ixtevo.RiaFramework.RiaViewData.EntityId SelectedElementId
      {
         get { return _selectedElementId; }
         // There is no equality guard, so every assignment revalidates. Notification follows the
         // null-to-value or differs-ignoring-version rule, so a version-only change is stored
         // silently.
         set
         {
            var previousValue = _selectedElementId;
            _selectedElementId = value;
            Validate();
            if ((previousValue == null && _selectedElementId != null)
               || (previousValue != null && !previousValue.EqualsIgnoreVersion(_selectedElementId)))
            {
               FirePropertyChanged(nameof(SelectedElementId));
            }
         }
      }
      private void ValidateSelectedElementId()
      {
         string validationError = null;

         // A null selection passes. The error appears only when selecting is on, an id is set, and
         // HasCreateAccessKind is false.
         if (SelectElement && SelectedElementId != null && !SelectedElementId.HasCreateAccessKind())
         {
            validationError = "Not valid item selected";
         }

         SetValidationError(nameof(SelectedElementId), validationError);
      }
      #endregion

      #region AcceptedStereoTypeHierarchies

      private List<string> _acceptedStereoTypeHierarchies;
      public List<string> AcceptedStereoTypeHierarchies
      {
         get { return _acceptedStereoTypeHierarchies; }
         set
         {
            if (_acceptedStereoTypeHierarchies != value)
            {
               var previousValue = _acceptedStereoTypeHierarchies;
               _acceptedStereoTypeHierarchies = value;
               Validate();
               FirePropertyChanged(nameof(AcceptedStereoTypeHierarchies));
            }
         }
      }

      #endregion
      private void ValidateAcceptedStereoTypeHierarchies()
      {
         string validationError = null;

         SetValidationError(nameof(AcceptedStereoTypeHierarchies), validationError);
      }

      #region SelectedElementStereoTypeHierarchy

      private string _selectedElementStereoTypeHierarchy;
      public string SelectedElementStereoTypeHierarchy
      {
         get { return _selectedElementStereoTypeHierarchy; }
         set
         {
            if (_selectedElementStereoTypeHierarchy != value)
            {
               var previousValue = _selectedElementStereoTypeHierarchy;
               _selectedElementStereoTypeHierarchy = value;
               Validate();
               FirePropertyChanged(nameof(SelectedElementStereoTypeHierarchy));
            }
         }
      }

      #endregion
      private void ValidateSelectedElementStereoTypeHierarchy()
      {
         string validationError = null;

         // Skipped when SelectElement is off or the accepted list is null or empty. Otherwise the
         // selected hierarchy must be non-blank and end with one of the accepted entries. For
         // example, with accepted ["Package"], "Root/Package" passes and "Package/Folder" fails.
         // EndsWith(string) compares using the current culture.
         if (SelectElement
            && AcceptedStereoTypeHierarchies != null
            && AcceptedStereoTypeHierarchies.Any()
            && (
               string.IsNullOrWhiteSpace(SelectedElementStereoTypeHierarchy)
               || !AcceptedStereoTypeHierarchies.Any(i => SelectedElementStereoTypeHierarchy.EndsWith(i))
            ))
         {
            validationError = "Not valid item selected";
         }

         SetValidationError(nameof(SelectedElementStereoTypeHierarchy), validationError);
      }

      #region CanHaveSameOwner

      private bool _canHaveSameOwner;
      public bool CanHaveSameOwner
      {
         get { return _canHaveSameOwner; }
         set
         {
            if (_canHaveSameOwner != value)
            {
               var previousValue = _canHaveSameOwner;
               _canHaveSameOwner = value;
               Validate();
               FirePropertyChanged(nameof(CanHaveSameOwner));
            }
         }
      }

      #endregion
      private void ValidateCanHaveSameOwner()
      {
         string validationError = null;

         SetValidationError(nameof(CanHaveSameOwner), validationError);
      }

      private void SetUpParentSelection()
      {
         // if SameOwner or ProjectAsOwner (in this case the owner was read from the data, else the owner was determined by the server)
         // Then nothing should be done; the fields are presented as disabled
         // Else initial suggestion should be to create a new package
         if (SameOwner || ProjectAsOwner)
            return;

         // Setting it through the property reruns Validate, so the selection rules apply right
         // after loading.
         SelectElement = true;
      }
   }
}

#pragma warning restore 1591
