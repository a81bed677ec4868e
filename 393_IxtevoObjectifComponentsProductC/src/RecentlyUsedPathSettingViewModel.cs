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
    [ViewModelAttribute(typeof(RecentlyUsedPathSettingViewData))]
    public class RecentlyUsedPathSettingViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing field for FilePath. It is null until a value is set or copied in from the view
        /// data.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Gets or sets the FilePath property. 
        /// </summary>
        /// <value>
        /// A string that contains the file path.
        /// </value>
        public string FilePath {
			get  {
                return this._filePath;
			}
			set  {
                // The equality guard skips validation and change notification when the same path
                // is assigned again. This also stops two-way bindings from looping.
                if (this._filePath != value)
				{
					var oldValue = this._filePath;
                    this._filePath = value;
                    // Validation runs before the change notification, so listeners reacting to
                    // FilePath already see the updated error state.
                    Validate();
					FirePropertyChanged("FilePath");
					
				}
            }
        }
        /// <summary>
        /// Validate the ViewModel. This includes validation of dependencies between the values of
        /// the contained properties and the definition of validation errors to indicate detected 
        /// validation problems.
        /// </summary>
        protected override void Validate()  {
            ValidateFilePath();
        }
        private void ValidateFilePath()  {
            String validationError = null;
			// A null error clears any earlier error for FilePath. The key must match the property
			// name exactly, or the error is attached to the wrong binding.
			SetValidationError("FilePath", validationError);
        }
        /// <summary>
        ///  Copy the attribute values from given ViewData.This is the point where the ViewMedel copies 
        ///  the data from the instance of the ViewData and updates its properties.
        /// </summary>
        /// <param name="viewData">ViewData that should be transfered to the ViewModel.</param>
        protected override void CopyFromViewData(ViewData viewData)  {
			// The cast throws InvalidCastException if a view data of any other type is passed in.
			RecentlyUsedPathSettingViewData data = (RecentlyUsedPathSettingViewData)viewData;
			// Assigning through the property, not the field, makes loading run validation and
			// raise a change notification.
			FilePath = data.FilePath;
		}
        /// <summary>
        /// Access the attribute values from given ViewData.This is the point where the ViewModel copies its
        /// properties over into the instance of the ViewData.
        /// </summary>
        /// <param name="viewData">ViewData that should be filled from the ViewModel.</param>
        protected override void CopyToViewData(ViewData viewData)  {
			RecentlyUsedPathSettingViewData data = (RecentlyUsedPathSettingViewData)viewData;
			data.FilePath = this.FilePath;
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
