/*
 * Edits the settings of an extension service used for debugging: a service URL, a local IP
 * address, a service port and a separate debug port, copied to and from
 * ExtensionExecutionDebuggingViewData. ExtensionServiceDefaultUrl is derived from the IP and port.
 * The IP and port setters move ExtensionServiceUrl along with that default, but only while the URL
 * still equals the default built from the previous values. Every check records a null error, and
 * only the base EntityId is observed.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionExecutionDebuggingViewData))]
    public class ExtensionExecutionDebuggingViewModel : ValidatingViewModel
    {
        private string _extensionServiceUrl;

        public string ExtensionServiceUrl
        {
            get
            {
                return _extensionServiceUrl;
            }
            set
            {
                if (_extensionServiceUrl == value) return;
                _extensionServiceUrl = value;
                Validate();
                FirePropertyChanged("ExtensionServiceUrl");
            }
        }

        public string ExtensionServiceDefaultUrl => GetExtensionServiceDefaultUrl(LocalIpAddress, ExtensionServicePort);

        private string GetExtensionServiceDefaultUrl( string localIpAddress , long extensionServicePort)
        {
            return $"http://{localIpAddress}:{extensionServicePort}";
        }

        private string _localIpAddress;

        public string LocalIpAddress
        {
            get
            {
                return _localIpAddress;
            }
            set
            {
                if (_localIpAddress == value) return;
                // The old IP is kept so that the previous default URL can be rebuilt and compared
                // against.
                string oldLocalIpAddress = _localIpAddress;
                _localIpAddress = value;
                FirePropertyChanged("ExtensionServiceDefaultUrl");

                if ((ExtensionServiceUrl != null) && (ExtensionServiceUrl.Equals(GetExtensionServiceDefaultUrl(oldLocalIpAddress, _extensionServicePort))))
                {
                    // The ExtensionServiceUrl setter already revalidates and notifies, and the
                    // next line raises the same notification a second time.
                    ExtensionServiceUrl = ExtensionServiceDefaultUrl;
                    FirePropertyChanged("ExtensionServiceUrl");
                }

                Validate();
                FirePropertyChanged("LocalIpAddress");
            }
        }

        private long _extensionServicePort;

        public long ExtensionServicePort
        {
            get
            {
                return _extensionServicePort;
            }
            set
            {
                if (_extensionServicePort == value) return;
                // oldDefaultUrl holds the previous port number, and it is passed as the port
                // argument when the old default URL is rebuilt.
                long oldDefaultUrl = ExtensionServicePort;
                _extensionServicePort = value;
                FirePropertyChanged("ExtensionServiceDefaultUrl");

                if ((ExtensionServiceUrl != null) && (ExtensionServiceUrl.Equals(GetExtensionServiceDefaultUrl(_localIpAddress, oldDefaultUrl))))
                {
                    ExtensionServiceUrl = ExtensionServiceDefaultUrl;
                    FirePropertyChanged("ExtensionServiceUrl");
                }

                Validate();
                FirePropertyChanged("ExtensionServicePort");
            }
        }

        private long _extensionServiceDebugPort;

        public long ExtensionServiceDebugPort
        {
            get
            {
                return _extensionServiceDebugPort;
            }
            set
            {
                if (_extensionServiceDebugPort == value) return;
                _extensionServiceDebugPort = value;
                Validate();
                FirePropertyChanged("ExtensionServiceDebugPort");
            }
        }

        protected override void Validate()
        {
            ValidateExtensionServiceUrl();
            ValidateLocalIpAddress();
            ValidateExtensionServicePort();
            ValidateExtensionServiceDebugPort();
        }

        private void ValidateExtensionServiceUrl()
        {
            const string validationError = null;
            SetValidationError(nameof(ExtensionServiceUrl), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var debugValueInjection = (ExtensionExecutionDebuggingViewData) viewData;

            // The URL is assigned before the IP and the port, so a loaded URL is replaced during
            // the next two assignments if it equals the default built from the IP and port held
            // before loading.
            ExtensionServiceUrl = debugValueInjection.ExtensionServiceUrl;
            LocalIpAddress = debugValueInjection.LocalIpAddress;
            ExtensionServicePort = debugValueInjection.ExtensionServicePort;
            ExtensionServiceDebugPort = debugValueInjection.ExtensionServiceDebugPort;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var debugValueInjection = (ExtensionExecutionDebuggingViewData) viewData;

            debugValueInjection.ExtensionServiceUrl = ExtensionServiceUrl;
            debugValueInjection.LocalIpAddress = LocalIpAddress;
            debugValueInjection.ExtensionServicePort = ExtensionServicePort;
            debugValueInjection.ExtensionServiceDebugPort = ExtensionServiceDebugPort;
        }

        /// <summary>
        /// Yields the base EntityId alone, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateLocalIpAddress()
        {
            const string validationError = null;
            SetValidationError(nameof(LocalIpAddress), validationError);
        }

        private void ValidateExtensionServicePort()
        {
            const string validationError = null;
            SetValidationError(nameof(ExtensionServicePort), validationError);
        }

        private void ValidateExtensionServiceDebugPort()
        {
            const string validationError = null;
            SetValidationError(nameof(ExtensionServiceDebugPort), validationError);
        }
    }
}
