using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// BusinessObject provides business specific presentation semantics
    /// </summary>
    [ViewModelAttribute(typeof(FileProductDownloadSettingsViewData))]
    public class FileProductDownloadSettingsViewModel : ValidatingViewModel
    {
        public FileProductDownloadSettingsViewModel() : base()
        {
        }
        
		/// <summary>
		/// Defaults to false until it is set or loaded from the view data.
		/// </summary>
		private bool _useWorkingFolders;
        /// <summary>
        /// Gets or sets the UseWorkingFolders property. 
        /// </summary>
        /// <value>
        /// A bool that contains the flag if the working folders need to be used for the download.
        /// </value>
        public bool UseWorkingFolders {
			get  {
                return this._useWorkingFolders;
			}
			set  {
                // The equality guard skips validation and notification when the value is
                // unchanged.
                if (this._useWorkingFolders != value)
				{
					var oldValue = this._useWorkingFolders;
                    this._useWorkingFolders = value;
                    // Validation runs before the change notification, so listeners see the current
                    // error state.
                    Validate();
					FirePropertyChanged("UseWorkingFolders");
					
				}
            }
        }
        /// <summary>
        /// Validate the ViewModel. This includes validation of dependencies between the values of
        /// the contained properties and the definition of validation errors to indicate detected 
        /// validation problems.
        /// </summary>
        protected override void Validate()
        {
            ValidateUseWorkingFolders();
        }
        private void ValidateUseWorkingFolders()
        {
            String validationError = null;
			// A null error clears any earlier error. The key must match the property name exactly.
			SetValidationError("UseWorkingFolders", validationError);
        }
        /// <summary>
        ///  Copy the attribute values from given ViewData.This is the point where the ViewMedel copies 
        ///  the data from the instance of the ViewData and updates its properties.
        /// </summary>
        /// <param name="viewData">ViewData that should be transfered to the ViewModel.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of another type.
            FileProductDownloadSettingsViewData data = (FileProductDownloadSettingsViewData)viewData;
			// Loading through the setter runs validation and raises a change notification.
			UseWorkingFolders = data.UseWorkingFolders;
        }
        /// <summary>
        /// Access the attribute values from given ViewData.This is the point where the ViewModel copies its
        /// properties over into the instance of the ViewData.
        /// </summary>
        /// <param name="viewData">ViewData that should be filled from the ViewModel.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            FileProductDownloadSettingsViewData data = (FileProductDownloadSettingsViewData)viewData;
			data.UseWorkingFolders = this.UseWorkingFolders;
        }
		/// <summary>
        /// Implements <see cref="Ixtevo.RiaFramework.RiaViewModel.ViewModel"/> members
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no EntityId the sequence is empty and nothing is observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
