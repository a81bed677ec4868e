/*
 * Represents one target directory in the upload dialog's tree, holding its Name, Uuid and Path.
 * The Name and Uuid setters re-run Validate before raising their notification, while the Path
 * setter only notifies. CopyFromViewData fills all three from view data, but CopyToViewData writes
 * back only Name and Uuid, so Path travels one way, from view data into the model. Each per-field
 * validator reports a null error for its field.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(UploadFileProductDirectoryData))]
    public class UploadFileProductDirectoryModel : ValidatingViewModel
    {
        private string _name;
        private System.Guid _uuid;
        private string _path;

        #region Name
        
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validation runs before the notification, so any error state set by Validate
                    // is already in place when listeners react to the change.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Goes through the Name property, so the same equality check, validation and notification
        /// apply as with a direct assignment.
        /// </summary>
        public void SetName(string name)
        {
            this.Name = name;
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of another
            // type.
            var data = (UploadFileProductDirectoryData)viewData;
            {
                Name = data.Name;
                Uuid = data.Uuid;
                Path = data.Path;
            }
        }
        #endregion
        #region Uuid
        
        public System.Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if (_uuid != value)
                {
                    System.Guid oldValue = _uuid;
                    _uuid = value;
                    Validate();
                    FirePropertyChanged("Uuid");
                }
            }
        }

        #endregion

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #region Path
        
        public string Path
        {
            get { return _path; }
            internal set
            {
                if (_path != value)
                {
                    string oldValue = _path;
                    _path = value;
                    FirePropertyChanged("Path");
                }
            }
        }

        #endregion

        public UploadFileProductDirectoryModel()
        {
        }

        /// <summary>
        /// Re-checks every field whenever Name or Uuid changes, not just the one that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateUuid();
            ValidatePath();
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }

        private void ValidateUuid()
        {
            string error = null;

            SetValidationError("Uuid", error);
        }

        private void ValidatePath()
        {
            string error = null;

            SetValidationError("Path", error);
        }

        /// <summary>
        /// Path is not written back here, so the view data keeps whatever Path it already held.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UploadFileProductDirectoryData)viewData;
            {
                data.Name = Name;
                data.Uuid = Uuid;
            }
        }

        #region //// Generator-Region Custom methods

        #endregion
    }
}
