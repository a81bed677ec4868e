/*
 * Represents one file queued for upload, with a Name, Extension and Filesize that round-trip in
 * both directions between the model and its view data. Every setter compares, stores, calls
 * Validate and then raises its notification, so a single copy from view data may validate up to
 * three times, once per changed field. The per-field validators report a null error for each
 * field. GetObservedEntityIds watches only the model's own entity, once it has one.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof (UploadFileProductFileData))]
    public class UploadFileProductFileModel : ValidatingViewModel
    {
        private string _name;
        private string _extension;
        private long _filesize;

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
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion
        #region Extension
        
        public string Extension
        {
            get { return _extension; }
            set
            {
                if (_extension != value)
                {
                    string oldValue = _extension;
                    _extension = value;
                    Validate();
                    FirePropertyChanged("Extension");
                }
            }
        }

        #endregion

        public UploadFileProductFileModel()
        {
        }

        /// <summary>
        /// All three checks run on any change; for example, setting Extension also re-reports Name
        /// and Filesize.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateExtension();
            ValidateFilesize();
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }

        private void ValidateExtension()
        {
            string error = null;

            SetValidationError("Extension", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The order matters only for notifications: Name fires first, then Extension, then
            // Filesize, each after a full Validate pass.
            var data = (UploadFileProductFileData)viewData;
            {
                Name = data.Name;
                Extension = data.Extension;
                Filesize = data.Filesize;
            }
        }

        /// <summary>
        /// Writes the current values into the given view data object, overwriting all three fields.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UploadFileProductFileData)viewData;
            {
                data.Name = Name;
                data.Extension = Extension;
                data.Filesize = Filesize;
            }
        }

        #region //// Generator-Region Custom methods
        /// <summary>
        /// Yields nothing while EntityId is null, for example for a model created without an
        /// entity, and otherwise yields exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
        #region Filesize
        
        public long Filesize
        {
            get { return _filesize; }
            set
            {
                // Long comparison: setting the same byte count twice validates and notifies only
                // the first time.
                if (_filesize != value)
                {
                    long oldValue = _filesize;
                    _filesize = value;
                    Validate();
                    FirePropertyChanged("Filesize");
                }
            }
        }

        private void ValidateFilesize()
        {
            string error = null;

            SetValidationError("Filesize", error);
        }
        #endregion
    }
}
