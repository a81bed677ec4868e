using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// View model of an available project component from the Cloud Storage.
    /// </summary>
    [ViewModel(typeof(AvailableProjectComponentFromCloudStorageViewData))]
    public class AvailableProjectComponentFromCloudStorageViewModel : ValidatingViewModel
    {
        #region public properties

        /// <summary>
        /// Project component name
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Validation runs only when the value changes, so the first assignment of null
                // does not validate.
                if (_name != value)
                {
                    // The previous name is captured but not otherwise used.
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private string _name;

        /// <summary>
        /// The base url of the Project Component in Cloud Storage. The 'XMIFilePathOnServer' will be added to this path
        /// so can continue if wanted this base url to be modified during the importing process without affecting the original value.
        /// </summary>
        public string BaseUrl
        {
            get => _baseUrl;
            set
            {
                if (_baseUrl != value)
                {
                    string oldValue = _baseUrl;
                    _baseUrl = value;
                    Validate();
                    FirePropertyChanged(nameof(BaseUrl));
                }
            }
        }
        private string _baseUrl;

        /// <summary>
        /// The xmi file path on Cloud Storage.
        /// </summary>
        public string XMIFilePathOnServer
        {
            get => _xMIFilePathOnServer;
            set
            {
                // Same pattern as Name: compare, store, validate, then notify.
                if (_xMIFilePathOnServer != value)
                {
                    string oldValue = _xMIFilePathOnServer;
                    _xMIFilePathOnServer = value;
                    Validate();
                    FirePropertyChanged(nameof(XMIFilePathOnServer));
                }
            }
        }
        private string _xMIFilePathOnServer;

        #endregion public properties

        #region constructors
        public AvailableProjectComponentFromCloudStorageViewModel()
        {
        }
        #endregion constructors

        #region protected/private methods

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            // All three properties are revalidated whenever any one of them changes.
            ValidateName();
            ValidateBaseUrl();
            ValidateXMIFilePathOnServer();
        }
        /// <summary>
        /// Validates the property <see cref="Name"/>.
        /// </summary>
        void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }
        /// <summary>
        /// Validates the property <see cref="BaseUrl"/>.
        /// </summary>
        void ValidateBaseUrl()
        {
            string validationError = null;
            SetValidationError(nameof(BaseUrl), validationError);
        }
        /// <summary>
        /// Validates the property <see cref="XMIFilePathOnServer"/>.
        /// </summary>
        void ValidateXMIFilePathOnServer()
        {
            string validationError = null;
            SetValidationError(nameof(XMIFilePathOnServer), validationError);
        }
        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailableProjectComponentFromCloudStorageViewData data = (AvailableProjectComponentFromCloudStorageViewData)viewData;
            // Each setter validates on its own, so a full copy can validate up to three times.
            Name = data.Name;
            BaseUrl = data.BaseUrl;
            XMIFilePathOnServer = data.XMIFilePathOnServer;
        }

        /// <summary>
        /// Copies the values from <see cref="ValidatingViewModel"/> to the given <paramref name="viewData"/>.
        /// </summary>
        /// <param name="viewData">The view data retrieve the data from the view model.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            AvailableProjectComponentFromCloudStorageViewData modelViewData = (AvailableProjectComponentFromCloudStorageViewData)viewData;
            modelViewData.Name = Name;
            modelViewData.BaseUrl = BaseUrl;
            // All three values go back to the view data, so edits made during import persist
            // there.
            modelViewData.XMIFilePathOnServer = XMIFilePathOnServer;
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion protected/private methods
    }
}
