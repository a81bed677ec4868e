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
    [ViewModelAttribute(typeof(DirectoryProductDownloadSettingsViewData))]
	public class DirectoryProductDownloadSettingsViewModel : ValidatingViewModel
	{
		public DirectoryProductDownloadSettingsViewModel() : base()
		{
		}
                
        /// <summary>
        /// All four flags default to false until they are set or loaded.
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
                    // Every setter revalidates all four flags before it notifies, so the error
                    // state stays complete.
                    Validate();
					FirePropertyChanged("UseWorkingFolders");
					
				}
            }
        }
		private bool _recursiveDownload;
        /// <summary>
        /// Gets or sets the RecursiveDownload property. 
        /// </summary>
        /// <value>
        /// A bool that contains the flag if the child directories are affected during the download.
        /// </value>
        public bool RecursiveDownload {
			get  {
                return this._recursiveDownload;
			}
			set  {
                // The equality guard skips validation and notification when the value is
                // unchanged.
                if (this._recursiveDownload != value)
				{
					var oldValue = this._recursiveDownload;
                    this._recursiveDownload = value;
                    Validate();
					FirePropertyChanged("RecursiveDownload");
					
				}
            }
        }
		private bool _recursiveCheckOut;
        /// <summary>
        /// Gets or sets the RecursiveCheckOut property. 
        /// </summary>
        /// <value>
        /// A bool that contains the flag if the child directories are affected during the checkout.
        /// </value>
        public bool RecursiveCheckOut {
			get  {
                return this._recursiveCheckOut;
			}
			set  {
                // RecursiveCheckOut is kept separately from RecursiveDownload, and each flag is
                // copied on its own.
                if (this._recursiveCheckOut != value)
				{
					var oldValue = this._recursiveCheckOut;
                    this._recursiveCheckOut = value;
                    Validate();
					FirePropertyChanged("RecursiveCheckOut");
					
				}
            }
        }
		private bool _emptyDirectories;
        /// <summary>
        /// Gets or sets the EmptyDirectories property. 
        /// </summary>
        /// <value>
        /// A bool that contains the flag if empty directories need to be downloaded.
        /// </value>
        public bool EmptyDirectories {
			get  {
                return this._emptyDirectories;
			}
			set  {
                // The equality guard skips validation and notification when the value is
                // unchanged.
                if (this._emptyDirectories != value)
				{
					var oldValue = this._emptyDirectories;
                    this._emptyDirectories = value;
                    Validate();
					FirePropertyChanged("EmptyDirectories");
					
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
            // Each step only sets its own property's error entry, so their order does not matter.
            ValidateUseWorkingFolders();
            ValidateRecursiveDownload();
            ValidateRecursiveCheckOut();
            ValidateEmptyDirectories();
        }
        private void ValidateUseWorkingFolders()
        {
            String validationError = null;
			// A null error clears any earlier error. The key must match the property name.
			SetValidationError("UseWorkingFolders", validationError);
        }
        private void ValidateRecursiveDownload()
        {
            String validationError = null;
			SetValidationError("RecursiveDownload", validationError);
        }
        private void ValidateRecursiveCheckOut()
        {
            String validationError = null;
			SetValidationError("RecursiveCheckOut", validationError);
        }
        private void ValidateEmptyDirectories()
        {
            String validationError = null;
			SetValidationError("EmptyDirectories", validationError);
        }
        /// <summary>
        ///  Copy the attribute values from given ViewData.This is the point where the ViewMedel copies 
        ///  the data from the instance of the ViewData and updates its properties.
        /// </summary>
        /// <param name="viewData">ViewData that should be transfered to the ViewModel.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of another type.
            DirectoryProductDownloadSettingsViewData data = (DirectoryProductDownloadSettingsViewData)viewData;
			// Each flag loads through its setter, so loading raises up to four validation passes
			// and notifications.
			UseWorkingFolders = data.UseWorkingFolders;
            RecursiveDownload = data.RecursiveDownload;
            RecursiveCheckOut = data.RecursiveCheckOut;
            EmptyDirectories = data.EmptyDirectories;
        }
        /// <summary>
        /// Access the attribute values from given ViewData.This is the point where the ViewModel copies its
        /// properties over into the instance of the ViewData.
        /// </summary>
        /// <param name="viewData">ViewData that should be filled from the ViewModel.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            DirectoryProductDownloadSettingsViewData data = (DirectoryProductDownloadSettingsViewData)viewData;
			// All four flags are written back, so the view data mirrors the whole model.
			data.UseWorkingFolders = this.UseWorkingFolders;
            data.RecursiveDownload = this.RecursiveDownload;
            data.RecursiveCheckOut = this.RecursiveCheckOut;
            data.EmptyDirectories = this.EmptyDirectories;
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
