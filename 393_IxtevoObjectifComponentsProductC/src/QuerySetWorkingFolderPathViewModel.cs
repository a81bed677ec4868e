using System;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// BusinessObject provides business specific presentation semantics
    /// </summary>
    [ViewModelAttribute(typeof(QuerySetWorkingFolderPathViewData))]
    public class QuerySetWorkingFolderPathViewModel : ValidatingViewModel
    {
        public QuerySetWorkingFolderPathViewModel()
        {
        }

		/// <summary>
		/// Backing field for FilePath. It is null until a value is set or copied in.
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
                // The equality guard skips validation and notification when the value is
                // unchanged.
                if (this._filePath != value)
				{
					var oldValue = this._filePath;
                    this._filePath = value;
                    Validate();
					FirePropertyChanged("FilePath");
					
				}
            }
        }
		private bool _recursive;
        /// <summary>
        /// Gets or sets the Recursive property. 
        /// </summary>
        /// <value>
        /// A bool that contains the recursive flag.
        /// </value>
        public bool Recursive {
			get  {
                return this._recursive;
			}
			set  {
                if (this._recursive != value)
				{
					var oldValue = this._recursive;
                    this._recursive = value;
                    Validate();
					FirePropertyChanged("Recursive");
				}
            }
        }
        /// <summary>
        /// Validate the ViewModel. This includes validation of dependencies between the values of
        /// the contained properties and the definition of validation errors to indicate detected 
        /// validation problems.
        /// </summary>
        protected override void Validate()  {
            // IncludeParentDirectory is validated here too, so every setter refreshes the errors
            // of all three properties.
            ValidateFilePath();
            ValidateRecursive();
            ValidateIncludeParentDirectory();
        }
        private void ValidateFilePath()  {
            String validationError = null;
			// A null error clears any earlier error. The key must match the property name.
			SetValidationError("FilePath", validationError);
        }
        private void ValidateRecursive()  {
            String validationError = null;
            SetValidationError("Recursive", validationError);
        }
        /// <summary>
        ///  Copy the attribute values from given ViewData.This is the point where the ViewMedel copies 
        ///  the data from the instance of the ViewData and updates its properties.
        /// </summary>
        /// <param name="viewData">ViewData that should be transfered to the ViewModel.</param>
        protected override void CopyFromViewData(ViewData viewData)  {
			// The cast throws InvalidCastException if the view data is of another type.
			QuerySetWorkingFolderPathViewData data = (QuerySetWorkingFolderPathViewData)viewData;
			FilePath = data.FilePath;
            Recursive = data.Recursive;
            // All three values load through their setters, so each one validates and notifies.
            IncludeParentDirectory = data.IncludeParentDirectory;
		}
        /// <summary>
        /// Access the attribute values from given ViewData.This is the point where the ViewModel copies its
        /// properties over into the instance of the ViewData.
        /// </summary>
        /// <param name="viewData">ViewData that should be filled from the ViewModel.</param>
        protected override void CopyToViewData(ViewData viewData)  {
			QuerySetWorkingFolderPathViewData data = (QuerySetWorkingFolderPathViewData)viewData;
			data.FilePath = this.FilePath;
            data.Recursive = this.Recursive;
            // All three values are written back, so the view data mirrors the whole model.
            data.IncludeParentDirectory = this.IncludeParentDirectory;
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

        /// <summary>
        /// Defaults to false until it is set or loaded.
        /// </summary>
        private bool _includeParentDirectory;
        public bool IncludeParentDirectory
        {
            get
            {
                return _includeParentDirectory;
            }
            set
            {
                if (_includeParentDirectory != value)
                {
                    bool oldValue = _includeParentDirectory;
                    _includeParentDirectory = value;
                    Validate();
                    FirePropertyChanged("IncludeParentDirectory");
                }
            }
        }

        private void ValidateIncludeParentDirectory()
        {
            String validationError = null;
            SetValidationError("IncludeParentDirectory", validationError);
        }
    }
}
