/*
 * Backs a synchronization dialog: a collection of available configurations that can each be
 * selected, options for deleting removed issues and for updating only existing requirements, and
 * status values for the operation outcome. Entries are created either locally through InitNew or
 * through ViewModelService, then added with this model as owner, and GetChildren appends them to
 * the base children. Validation puts an error on AvailableConfigurations while no entry is
 * selected. Loading from view data resets both outcome flags to false. Saving writes the
 * configurations and the two options but not the status values.
 */
#pragma warning disable 0649

using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(RestApiSynchronizationDialogData))]
    public class RestApiSynchronizationDialogModel : ValidatingViewModel  
    {
        private bool _deleteRemovedIssuesOnSync;
        
        private bool _operationSucceeded;
        
        private bool _operationFailed;
        
        private string _operationStatus;
        
        private readonly ViewModelCollection<AvailableRestApiConfigurationViewModel> _availableConfigurations
            = new ViewModelCollection<AvailableRestApiConfigurationViewModel>();
        
        private bool _isReadOnly;
        
        private bool _onlyUpdateExistingRequirements;
        
		/// <summary>
		/// A read-only view over _availableConfigurations that is built in the constructor. Entries
		/// change only through the create, remove and AddChild paths.
		/// </summary>
		public ReadOnlyObservableCollection<AvailableRestApiConfigurationViewModel> AvailableConfigurations	{ get; private set; }
		
		/// <summary>
		/// Creates the new item for AvailableConfigurations and initializes it by default.		
		/// </summary>
		/// <returns>The new AvailableRestApiConfigurationViewModel.</returns>
        public AvailableRestApiConfigurationViewModel CreateItemInAvailableConfigurations(bool localInitialization)
		{
			AvailableRestApiConfigurationViewModel viewModel;
            // if localInitialization then reset all properties in the view model
            // we have to call InitNew for the view model so all events corresponding to setting the properties
            // are fired in the view. This is important so we have a copy of all values in the binary diff.
            // we are also calling SetParentViewModel inside for the viewModel
            if (localInitialization)
            {
                viewModel = new AvailableRestApiConfigurationViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<AvailableRestApiConfigurationViewModel>(this);
            }
            // The new entry joins the collection whichever creation path was taken.
            _availableConfigurations.Add(this, viewModel);
		
			return viewModel;
		}

		/// <summary>
		/// Removes an item of AvailableConfigurations.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromAvailableConfigurations(AvailableRestApiConfigurationViewModel item)
		{
			_availableConfigurations.Remove(item);
		}
				
        public RestApiSynchronizationDialogModel()
        {

			// ReadOnlyObservableCollection wraps the inner collection and reflects its later
			// additions and removals; it does not take a copy.
			AvailableConfigurations = new ReadOnlyObservableCollection <AvailableRestApiConfigurationViewModel> (_availableConfigurations);


			ObserveChildren(_availableConfigurations);


        }

        protected override void Validate()
        {
            ValidateAvailableConfigurations();
            ValidateDeleteRemovedIssuesOnSync();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationStatus();
            ValidateIsReadOnly();
            ValidateOnlyUpdateExistingRequirements();
        }

        
		private void ValidateAvailableConfigurations()
		{
			string validationError = null;

            // All returns true for an empty sequence, so a dialog with zero configurations reports
            // the same error as one where every entry is unselected.
            if (_availableConfigurations == null ||
                _availableConfigurations.All(ac => !ac.IsSelectedForSync))
            {
                // The message comes from a localization key, so its text depends on the current
                // language resources.
                validationError = LocalizationService.Localize("RestApiSynchronizationDialog_Validation_NoConfigurationsSelected");
            }
            SetValidationError(nameof(AvailableConfigurations), validationError);
		}

        /// <summary>
        /// Base children come first, followed by the configurations in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_availableConfigurations.Cast<ViewModel>());
            return children;
        }
        /// <summary>
        /// A child named "AvailableConfigurations" is cast and added to the collection; a child of
        /// any other type under that name throws InvalidCastException. Other names go to the base.
        /// In both cases the parent is set afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {

			if(propertyName == "AvailableConfigurations")
			{
			   this._availableConfigurations.Add((AvailableRestApiConfigurationViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// when a value is set for a local viewmodel its parent has to be set - otherwise the delegate calls will fail (there are no RefreshConditionalValueDescriptions)
			childViewModel.SetParentViewModel(this);

        }

        /// <summary>
        /// The options are set first, and their setters validate against the configurations still
        /// held from before. The collection is then replaced from the view data, and finally the
        /// outcome flags are cleared so the dialog starts with no earlier result.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RestApiSynchronizationDialogData restApiSynchronizationDialogData = (RestApiSynchronizationDialogData)viewData;
            DeleteRemovedIssuesOnSync = restApiSynchronizationDialogData.DeleteRemovedIssuesOnSync;
            OnlyUpdateExistingRequirements = restApiSynchronizationDialogData.OnlyUpdateExistingRequirements;
            _availableConfigurations.CopyFromViewDataCollection<AvailableRestApiConfigurationViewData>(this, restApiSynchronizationDialogData.AvailableConfigurations);
            // These setters have no equality guard, so both notifications fire even when the flags
            // were already false.
            OperationSucceeded = false;
            OperationFailed = false;
        }

        /// <summary>
        /// OperationSucceeded, OperationFailed, OperationStatus and IsReadOnly are not written back
        /// to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RestApiSynchronizationDialogData restApiSynchronizationDialogData = (RestApiSynchronizationDialogData)viewData;

			restApiSynchronizationDialogData.AvailableConfigurations = _availableConfigurations.GetViewDataCollection<AvailableRestApiConfigurationViewData>();
            restApiSynchronizationDialogData.DeleteRemovedIssuesOnSync = DeleteRemovedIssuesOnSync;
			restApiSynchronizationDialogData.OnlyUpdateExistingRequirements = OnlyUpdateExistingRequirements;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }

        /// <summary>
        /// Determines if the [delete removed issues on synchronization] or not.
        /// </summary>
        public bool DeleteRemovedIssuesOnSync
        {
            get => _deleteRemovedIssuesOnSync;
            set
            {
                if (_deleteRemovedIssuesOnSync != value)
                {
                    bool oldValue = _deleteRemovedIssuesOnSync;
                    _deleteRemovedIssuesOnSync = value;
                    // Validate also re-checks the selection rule, so toggling this option
                    // refreshes the no-selection error.
                    Validate();
                    FirePropertyChanged("DeleteRemovedIssuesOnSync");
                }
            }
        }
		
		private void ValidateDeleteRemovedIssuesOnSync()
		{
			string validationError = null;
			SetValidationError("DeleteRemovedIssuesOnSync", validationError);
		}
		
		/// <summary>
		/// The outcome and status setters skip both the equality check and validation, so every
		/// assignment notifies.
		/// </summary>
		public bool OperationSucceeded
		{
			get
			{
				return _operationSucceeded;
			}
			set
			{
				_operationSucceeded = value;
				FirePropertyChanged("OperationSucceeded");
			}
		}
		
		public bool OperationFailed
		{
			get
			{
				return _operationFailed;
			}
			set
			{
				_operationFailed = value;
				FirePropertyChanged("OperationFailed");
			}
		}
		
		public string OperationStatus
		{
			get
			{
				return _operationStatus;
			}
			set
			{
				_operationStatus = value;
				FirePropertyChanged("OperationStatus");
			}
		}
		
		private void ValidateOperationSucceeded()
		{
			string validationError = null;
			SetValidationError("OperationSucceeded", validationError);
		}
		
		private void ValidateOperationFailed()
		{
			string validationError = null;
			SetValidationError("OperationFailed", validationError);
		}
		
		private void ValidateOperationStatus()
		{
			string validationError = null;
			SetValidationError("OperationStatus", validationError);
		}
		
		public bool IsReadOnly
		{
			get
			{
			    return _isReadOnly;
			}
			set
			{
				// Equal values are ignored; no validation runs for this flag.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		
		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError("IsReadOnly", validationError);
		}
		
		/// <summary>
        /// This property specify if we sync only existing requirements, including attachment, we don't add/delete any requirements
        /// </summary>
        public bool OnlyUpdateExistingRequirements
        {
            get => _onlyUpdateExistingRequirements;
            set
            {
                // Like DeleteRemovedIssuesOnSync, a change re-runs every check before notifying.
                if (_onlyUpdateExistingRequirements != value)
                {
                    bool oldValue = _onlyUpdateExistingRequirements;
                    _onlyUpdateExistingRequirements = value;
                    Validate();
                    FirePropertyChanged("OnlyUpdateExistingRequirements");
                }
            }
        }
		
		private void ValidateOnlyUpdateRequirements()
		{
			string validationError = null;
			SetValidationError("OnlyUpdateRequirements", validationError);
		}
		
		private void ValidateOnlyUpdateExistingRequirements()
		{
			string validationError = null;
			SetValidationError("OnlyUpdateExistingRequirements", validationError);
		}
    }
}
