/*
 * Holds one selectable entry of a synchronization dialog: a configuration's name, its application
 * and a flag saying whether it takes part in synchronization. The framework fills it from its view
 * data through CopyFromViewData and writes it back through CopyToViewData. Only Application and
 * IsSelectedForSync are written back, so Name only flows from the view data into the model.
 * Changing the selection flag also re-validates the parent when the parent is of the dialog type
 * tested in that setter.
 */
#pragma warning disable 0649

using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(AvailableRestApiConfigurationViewData))]
    public class AvailableRestApiConfigurationViewModel : ValidatingViewModel  
    {
        
        private string _name;
        
        private bool _isSelectedForSync;
        
        private string _application;

		/// <summary>
		/// The name of the configuration stored in Rest Api Configuration Entity
		/// </summary>
        public string Name
        {
            get => _name;
            // Only code in the same assembly can set Name; outside it, Name changes only through
            // CopyFromViewData.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Whether the configuration is selected for synchronization
        /// </summary>
        public bool IsSelectedForSync
        {
            get => _isSelectedForSync;
            set
            {
                if (_isSelectedForSync != value)
                {
                    bool oldValue = _isSelectedForSync;
                    _isSelectedForSync = value;

                    // The parent is re-validated after the field is stored, so its check sees the
                    // new value; parents of any other type are not told.
                    if (ParentViewModel is AzureRestApiSynchronizationDialogModel vm)
                    {
                        //update parents validation
                        vm.ValidateFromChildViewModel();
                    }
                    // Validation runs before the change notification, so listeners see the error
                    // state that matches the new value.
                    Validate();
                    FirePropertyChanged("IsSelectedForSync");
                   
                }
            }
        }
        
        public AvailableRestApiConfigurationViewModel()
        {
        }

        /// <summary>
        /// Each per-property check sets a null error, so this model never reports an error of its
        /// own.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateIsSelectedForSync();
            ValidateApplication();
        }

        
		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}
		
		private void ValidateIsSelectedForSync()
		{
			string validationError = null;
			SetValidationError("IsSelectedForSync", validationError);
		}

        /// <summary>
        /// Assigning through the setters means each value that differs fires validation and a
        /// notification; setting IsSelectedForSync here also re-validates a matching parent if one
        /// is already set.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailableRestApiConfigurationViewData availableRestApiConfigurationData = (AvailableRestApiConfigurationViewData)viewData;

            Name = availableRestApiConfigurationData.Name;
            IsSelectedForSync = availableRestApiConfigurationData.IsSelectedForSync;
            Application = availableRestApiConfigurationData.Application;

        }

        /// <summary>
        /// Name is not written here, so edits to it never reach the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            AvailableRestApiConfigurationViewData availableRestApiConfigurationData = (AvailableRestApiConfigurationViewData)viewData;

            availableRestApiConfigurationData.Application = Application;
            availableRestApiConfigurationData.IsSelectedForSync = IsSelectedForSync;
        }

        /// <summary>
        /// Observes only its own entity and yields nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }

        /// <summary>
        /// The name of the application for which the configuration was created. 
        /// </summary>
        public string Application
        {
            get => _application;
            set
            {
                if (_application != value)
                {
                    string oldValue = _application;
                    _application = value;
                    Validate();
                    FirePropertyChanged("Application");
                }
            }
        }
		
		private void ValidateApplication()
		{
			string validationError = null;
			SetValidationError("Application", validationError);
		}

    }
}
