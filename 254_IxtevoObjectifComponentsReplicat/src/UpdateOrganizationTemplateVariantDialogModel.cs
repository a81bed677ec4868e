/*
 * Backs the dialog for updating organizations from an organization template. It holds the dialog
 * name, the selected organization, a child collection of organization view models, and the flags
 * and status text of an operation. CopyFromViewData loads the name, selection and organizations
 * from view data, resets the operation flags, validates, and sets HasOrganizationsToUpdate from
 * the collection count. The organizations live in a private collection and are exposed read-only.
 * Children come in through AddChild or CreateItemInOrganizations and are attached to this dialog
 * as parent.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
   [ViewModel(typeof(UpdateOrganizationTemplateVariantDialogData))]
   public class UpdateOrganizationTemplateVariantDialogModel : ValidatingViewModel
   {
      /// <summary>
      /// Writable store behind the read-only Organizations wrapper; GetChildren, AddChild and the
      /// create and remove helpers work on it directly.
      /// </summary>
      private readonly ViewModelCollection<UpdateOrganizationTemplateOrganizationViewModel> _organizations = new ViewModelCollection<UpdateOrganizationTemplateOrganizationViewModel>();

      private bool _hasOrganizationsToUpdate;
      private bool _isMergeInProgress;
      private bool _operationCanceled;
      private bool _operationFailed;
      private string _operationStatus;
      private bool _operationSucceeded;
      private string _name;
      private EntityId _selectedOrganizationId;

      public string Name
      {
         get => _name;
         internal set
         {
            if (_name != value)
            {
               _name = value;
               FirePropertyChanged(nameof(Name));
            }
         }
      }

      public EntityId SelectedOrganizationId
      {
         get => _selectedOrganizationId;
         // Unlike the other setters, this one always raises SelectionIsValid and revalidates, even
         // when the id is unchanged. SelectedOrganizationId itself is notified only when the id
         // changes with version ignored.
         set
         {
            EntityId old = _selectedOrganizationId;
            _selectedOrganizationId = value;

            FirePropertyChanged(nameof(SelectionIsValid));
            Validate();

            if (old == null && _selectedOrganizationId != null || old != null && !old.EqualsIgnoreVersion(_selectedOrganizationId))
            {
               FirePropertyChanged(nameof(SelectedOrganizationId));
            }
         }
      }

      public ReadOnlyObservableCollection<UpdateOrganizationTemplateOrganizationViewModel> Organizations { get; private set; }

      public UpdateOrganizationTemplateVariantDialogModel()
      {
         // The wrapper views the live _organizations collection, so later additions and removals
         // show through it without reassigning the property.
         Organizations = new ReadOnlyObservableCollection<UpdateOrganizationTemplateOrganizationViewModel>(_organizations);
      }

      public bool HasOrganizationsToUpdate
      {
         get => _hasOrganizationsToUpdate;
         set
         {
            if (_hasOrganizationsToUpdate == value)
            {
               return;
            }

            _hasOrganizationsToUpdate = value;
            FirePropertyChanged(nameof(HasOrganizationsToUpdate));
         }
      }

      public override bool IsAutoRefreshDisabled => true;

      public bool IsMergeInProgress
      {
         get => _isMergeInProgress;
         set
         {
            if (_isMergeInProgress == value)
            {
               return;
            }

            if (_isMergeInProgress != value)
            {
               _isMergeInProgress = value; 
               FirePropertyChanged(nameof(IsMergeInProgress));
            }
         }
      }

      public override bool IsManualRefreshDisabled => true;

      public bool OperationCanceled
      {
         get => _operationCanceled;
         set
         {
            // These operation setters notify on every assignment, even when the value is
            // unchanged, so ResetOperationInfo always raises three notifications.
            _operationCanceled = value;
            FirePropertyChanged(nameof(OperationCanceled));
         }
      }

      public bool OperationFailed
      {
         get => _operationFailed;
         set
         {
            _operationFailed = value;
            FirePropertyChanged(nameof(OperationFailed));
         }
      }

      public string OperationStatus
      {
         get => _operationStatus;
         set
         {
            _operationStatus = value;
            FirePropertyChanged(nameof(OperationStatus));
         }
      }

      public bool OperationSucceeded
      {
         get => _operationSucceeded;
         set
         {
            _operationSucceeded = value;
            FirePropertyChanged(nameof(OperationSucceeded));
         }
      }

      /// <summary>
      /// Computed from the selection and never notified by itself; the SelectedOrganizationId
      /// setter and ForceValidityCheck raise its notification.
      /// </summary>
      public bool SelectionIsValid => SelectedOrganizationId != null;

      /// <summary>
      /// Force revalidation of the dialog contents. Necessary for dialogs using SelectionIsValid within
      /// triggers, which causes XAML refresh to miss triggering due to non-settter properties.
      /// </summary>
      public void ForceValidityCheck()
      {
         FirePropertyChanged(nameof(SelectionIsValid));
      }

      protected override void Validate()
      {
         // Each step passes null as the error for its property; no step in this class produces an
         // error message.
         ValidateName();
         ValidateSelectedOrganizationId();
         ValidateOrganizations();
         ValidateHasOrganizationsToUpdate();
         ValidateIsMergeInProgress();
         ValidateOperationCanceled();
         ValidateOperationFailed();
         ValidateOperationStatus();
         ValidateOperationSucceeded();
      }

      private void ValidateName()
      {
         string validationError = null;
         SetValidationError(nameof(Name), validationError);
      }

      private void ValidateSelectedOrganizationId()
      {
         string validationError = null;
         SetValidationError(nameof(SelectedOrganizationId), validationError);
      }

      private void ValidateOrganizations()
      {
         string validationError = null;
         SetValidationError(nameof(Organizations), validationError);
      }

      protected override List<ViewModel> GetChildren()
      {
         // Organizations are appended after the base class children, in collection order.
         List<ViewModel> children = base.GetChildren();
         children.AddRange(_organizations.Cast<ViewModel>());
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Only children for the Organizations property go into the local collection, and the cast
         // requires them to be organization view models. All other children go to the base class.
         // Either way, the child's parent is set to this dialog afterwards.
         if (propertyName == nameof(Organizations))
         {
            _organizations.Add((UpdateOrganizationTemplateOrganizationViewModel) childViewModel);
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }

         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         // The direct cast throws InvalidCastException if a different view data type is passed.
         var typedViewData = (UpdateOrganizationTemplateVariantDialogData)viewData;
         Name = typedViewData.Name;
         // Assigning the selection runs its setter, which already validates once before the
         // organizations are copied.
         SelectedOrganizationId = typedViewData.SelectedOrganizationId;

         _organizations.CopyFromViewDataCollection(this, typedViewData.Organizations);

         // The flags are reset and validation runs after the data is copied, so a reload starts
         // with no success, failure or cancel state.
         ResetOperationInfo();
         Validate();
         
         // Set last from the copied count: zero organizations gives false, one or more gives true.
         HasOrganizationsToUpdate = _organizations.Count > 0;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         // Only the cast happens here; no property is written to the view data.
         var typedViewData = (UpdateOrganizationTemplateVariantDialogData)viewData;
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (SelectedOrganizationId != null)
         {
            yield return SelectedOrganizationId;
         }
      }

      public UpdateOrganizationTemplateOrganizationViewModel CreateItemInOrganizations(bool localInitialization)
      {
         UpdateOrganizationTemplateOrganizationViewModel added;
         // With local initialization the view model is built here and initialized with this
         // dialog's EntityId. Otherwise ViewModelService initializes it. In both cases it is then
         // added to the collection with this dialog passed along.
         if (localInitialization)
         {
            added = new UpdateOrganizationTemplateOrganizationViewModel();
            added.InitNew(EntityId, this);
         }
         else
         {
            added = ViewModelService.InitViewModel<UpdateOrganizationTemplateOrganizationViewModel>(this, 0);
         }
         _organizations.Add(this, added);
         return added;
      }

      public void RemoveItemFromOrganizations(UpdateOrganizationTemplateOrganizationViewModel item)
      {
         _organizations.Remove(item);
      }

      internal void ResetOperationInfo()
      {
         // Clears success, failure and cancel, but leaves OperationStatus and IsMergeInProgress
         // unchanged.
         OperationFailed = false;
         OperationSucceeded = false;
         OperationCanceled = false;
      }

      private void ValidateHasOrganizationsToUpdate()
      {
         string validationError = null;
         SetValidationError(nameof(HasOrganizationsToUpdate), validationError);
      }

      private void ValidateIsMergeInProgress()
      {
         string validationError = null;
         SetValidationError(nameof(IsMergeInProgress), validationError);
      }

      private void ValidateOperationCanceled()
      {
         string validationError = null;
         SetValidationError(nameof(OperationCanceled), validationError);
      }

      private void ValidateOperationFailed()
      {
         string validationError = null;
         SetValidationError(nameof(OperationFailed), validationError);
      }

      private void ValidateOperationStatus()
      {
         string validationError = null;
         SetValidationError(nameof(OperationStatus), validationError);
      }

      private void ValidateOperationSucceeded()
      {
         string validationError = null;
         SetValidationError(nameof(OperationSucceeded), validationError);
      }
   }
}
