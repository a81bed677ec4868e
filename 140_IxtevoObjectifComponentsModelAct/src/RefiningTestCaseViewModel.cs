/*
 * Presents a refining test-case relation between a server element and a client element as a
 * validating view model tied to RefiningTestCaseViewData. CopyFromViewData loads the server
 * element name, both element ids and the server stereotype hierarchy through their setters, and
 * CopyToViewData sends back only the two ids. Setting an id or the hierarchy reruns Validate,
 * which clears the errors of all four properties. The non-null ids are observed, and the server
 * element id alone forms the deviance command context.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Enables both the Generic and the Dynamic extended command kinds.
    /// </summary>
    [ViewModel(typeof(RefiningTestCaseViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.Dynamic)]
    public class RefiningTestCaseViewModel : ValidatingViewModel
    {
        public RefiningTestCaseViewModel() { }

        private string _serverElementName;
        private EntityId _serverElementId;
        private EntityId _clientElementId;
        private string _serverElementStereoTypeHierarchy;

        public string ServerElementName
        {
            get => _serverElementName;
            // Internal setter; code outside the assembly reaches it through SetServerElementName.
            // Notifies only on change and skips Validate.
            internal set
            {
                if (_serverElementName != value)
                {
                    _serverElementName = value;
                    FirePropertyChanged();
                }
            }
        }

        public EntityId ServerElementId
        {
            get => _serverElementId;
            // Validate always runs, even when nothing changed. Example: old id null and new id set
            // gives a notification; old and new naming the same entity at different versions gives
            // none, because EqualsIgnoreVersion treats them as equal.
            set
            {
                EntityId oldValue = _serverElementId;
                _serverElementId = value;
                Validate();
                if ((oldValue == null && _serverElementId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each check sets a null error, so this pass only clears errors.
        /// </summary>
        protected override void Validate()
        {
            ValidateServerElementName();
            ValidateServerElementId();
            ValidateClientElementId();
            ValidateServerElementStereoTypeHierarchy();
        }

        private void ValidateServerElementName()
        {
            string validationError = null;
            SetValidationError(nameof(ServerElementName), validationError);
        }

        private void ValidateServerElementId()
        {
            string validationError = null;
            SetValidationError(nameof(ServerElementId), validationError);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            RefiningTestCaseViewData data = (RefiningTestCaseViewData)viewData;
            ServerElementName = data.ServerElementName;
            ServerElementId = data.ServerElementId;
            ClientElementId = data.ClientElementId;
            ServerElementStereoTypeHierarchy = data.ServerElementStereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            RefiningTestCaseViewData data = (RefiningTestCaseViewData)viewData;
            // ServerElementName and ServerElementStereoTypeHierarchy are loaded but never written
            // back.
            data.ServerElementId = ServerElementId;
            data.ClientElementId = ClientElementId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Order is own id, server element id, client element id; null ids are skipped.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ServerElementId != null)
            {
                yield return ServerElementId;
            }
            if (ClientElementId != null)
            {
                yield return ClientElementId;
            }
        }

        private void ValidateClientElementId()
        {
            string validationError = null;
            SetValidationError(nameof(ClientElementId), validationError);
        }

        public EntityId ClientElementId
        {
            get => _clientElementId;
            set
            {
                EntityId oldValue = _clientElementId;
                _clientElementId = value;
                Validate();
                if ((oldValue == null && _clientElementId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Public route to the internal ServerElementName setter, with the same change check and
        /// notification.
        /// </summary>
        public void SetServerElementName(string value)
        {
            ServerElementName = value;
        }

        public string ServerElementStereoTypeHierarchy
        {
            get => _serverElementStereoTypeHierarchy;
            set
            {
                // Strings compare by value; Validate and the notification run only when the text
                // differs.
                if (_serverElementStereoTypeHierarchy != value)
                {
                    string oldValue = _serverElementStereoTypeHierarchy;
                    _serverElementStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateServerElementStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(ServerElementStereoTypeHierarchy), validationError);
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // No null filter here, so the single yielded value is ServerElementId as it stands.
            yield return ServerElementId;
        }
    }
}
