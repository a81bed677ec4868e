using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	/// <summary>
	/// BusinessObject provides business specific presentation semantics
	/// </summary>
    [ViewModelAttribute(typeof(DirectoryProductCheckInSettingsViewData))]
	public class DirectoryProductCheckInSettingsViewModel : ValidatingViewModel
	{
		public DirectoryProductCheckInSettingsViewModel() : base()
		{
		}
		/// <summary>
		/// Both flags default to false until they are set or loaded from the view data.
		/// </summary>
		private bool _importNewProducts;
        /// <summary>
        /// Gets or sets the ImportNewProducts property. 
        /// </summary>
        /// <value>
        /// A bool that contains the selection from the checkbox to create all missing products.
        /// </value>
        public bool ImportNewProducts {
			get  {
                return this._importNewProducts;
			}
			set  {
                // The equality guard skips validation and notification when the value is
                // unchanged.
                if (this._importNewProducts != value)
				{
					var oldValue = this._importNewProducts;
                    this._importNewProducts = value;
                    // Validation runs before the change notification, so listeners see the current
                    // error state.
                    Validate();
					FirePropertyChanged("ImportNewProducts");
					
				}
            }
        }
		private bool _includeEmptyDirectories;
        /// <summary>
        /// Gets or sets the IncludeEmptyDirectories property. 
        /// </summary>
        /// <value>
        /// A bool that contains the flag if the empty directories need to be checked in.
        /// </value>
        public bool IncludeEmptyDirectories {
			get  {
                return this._includeEmptyDirectories;
			}
			set  {
                // The equality guard skips validation and notification when the value is
                // unchanged.
                if (this._includeEmptyDirectories != value)
				{
					var oldValue = this._includeEmptyDirectories;
                    this._includeEmptyDirectories = value;
                    Validate();
					FirePropertyChanged("IncludeEmptyDirectories");
					
				}
            }
        }
        /// <summary>
        /// Validate the ViewModel. This includes validation of dependencies between the values of
        /// the contained properties and the definition of validation errors to indicate detected 
        /// validation problems.
        /// </summary>
        protected override void Validate()  {
            // Each step only sets its own property's error entry, so their order does not matter.
            ValidateImportNewProducts();
            ValidateIncludeEmptyDirectories();
        }
        private void ValidateImportNewProducts()  {
			String validationError = null;
			// A null error clears any earlier error. The key must match the property name.
			SetValidationError("ImportNewProducts", validationError);
        }
        private void ValidateIncludeEmptyDirectories()  {
			String validationError = null;
			SetValidationError("IncludeEmptyDirectories", validationError);
        }
        /// <summary>
        ///  Copy the attribute values from given ViewData.This is the point where the ViewMedel copies 
        ///  the data from the instance of the ViewData and updates its properties.
        /// </summary>
        /// <param name="viewData">ViewData that should be transfered to the ViewModel.</param>
        protected override void CopyFromViewData(ViewData viewData)  {
			// The cast throws InvalidCastException if the view data is of another type. Values
			// load through the setters, so each one validates and notifies.
			DirectoryProductCheckInSettingsViewData data = (DirectoryProductCheckInSettingsViewData)viewData;
			ImportNewProducts = data.ImportNewProducts;
            IncludeEmptyDirectories = data.IncludeEmptyDirectories;
		}
        /// <summary>
        /// Access the attribute values from given ViewData.This is the point where the ViewModel copies its
        /// properties over into the instance of the ViewData.
        /// </summary>
        /// <param name="viewData">ViewData that should be filled from the ViewModel.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            DirectoryProductCheckInSettingsViewData data = (DirectoryProductCheckInSettingsViewData)viewData;
			// Both flags are written back, so the view data mirrors the model.
			data.ImportNewProducts = this.ImportNewProducts;
            data.IncludeEmptyDirectories = this.IncludeEmptyDirectories;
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
