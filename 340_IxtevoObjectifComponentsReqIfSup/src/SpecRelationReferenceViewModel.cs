/*
 * Represents a spec relation reference as a validating view model with three display names, a
 * stereotype name, four entity ids and a stereotype hierarchy string. CopyFromViewData loads all
 * of them from a SpecRelationReferenceViewData and then substitutes a localized text when the
 * target-domain dependency name is null or empty. CopyToViewData writes back only the four ids,
 * which are also the only properties a binding can set. Each id setter, and the hierarchy setter
 * when its text changes, runs Validate, which calls one validator per property and passes each
 * result to SetValidationError. GetObservedEntityIds yields this reference's EntityId plus each
 * referenced id that is not null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels {
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast their argument to SpecRelationReferenceViewData,
    /// the type named here; any other type makes them throw.
    /// </summary>
    [ViewModel(typeof(SpecRelationReferenceViewData))]
    public class SpecRelationReferenceViewModel : ValidatingViewModel {
        private string _clientElementName;

        /// <summary>
        /// This setter and the three name setters below are internal and fire PropertyChanged only
        /// when the text differs; they do not run Validate.
        /// </summary>
        public string ClientElementName {
            get { return _clientElementName; }
            internal set {
                if (_clientElementName != value) {
                    _clientElementName = value;
                    FirePropertyChanged(nameof(ClientElementName));
                }
            }
        }

        private string _serverElementName;

        public string ServerElementName {
            get { return _serverElementName; }
            internal set {
                if (_serverElementName != value) {
                    _serverElementName = value;
                    FirePropertyChanged(nameof(ServerElementName));
                }
            }
        }

        private string _targetDomainDependencyName;

        public string TargetDomainDependencyName {
            get { return _targetDomainDependencyName; }
            internal set {
                if (_targetDomainDependencyName != value) {
                    _targetDomainDependencyName = value;
                    FirePropertyChanged(nameof(TargetDomainDependencyName));
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName {
            get { return _stereoTypeName; }
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _targetDomainDependencyId;

        /// <summary>
        /// Assigns, then validates all properties, then compares the old and new values; Validate
        /// runs even when the id is unchanged.
        /// </summary>
        public EntityId TargetDomainDependencyId {
            get { return _targetDomainDependencyId; }
            set {
                var currentValue = _targetDomainDependencyId;
                _targetDomainDependencyId = value;
                Validate();

                // Example cases: null to an id notifies; an id to an id that differs apart from
                // its version notifies; null to null stays silent; the same id with only another
                // version is stored without notification.
                if (currentValue == null && _targetDomainDependencyId != null || currentValue != null && !currentValue.EqualsIgnoreVersion(_targetDomainDependencyId)) {
                    FirePropertyChanged(nameof(TargetDomainDependencyId));
                }
            }
        }

        private EntityId _clientElementId;

        /// <summary>
        /// Same assign, validate and compare sequence as TargetDomainDependencyId; ServerElementId
        /// and StereoTypeId below follow it too.
        /// </summary>
        public EntityId ClientElementId {
            get { return _clientElementId; }
            set {
                var currentValue = _clientElementId;
                _clientElementId = value;
                Validate();

                if (currentValue == null && _clientElementId != null || currentValue != null && !currentValue.EqualsIgnoreVersion(_clientElementId)) {
                    FirePropertyChanged(nameof(ClientElementId));
                }
            }
        }

        private EntityId _serverElementId;

        public EntityId ServerElementId {
            get { return _serverElementId; }
            set {
                var currentValue = _serverElementId;
                _serverElementId = value;
                Validate();

                if (currentValue == null && _serverElementId != null || currentValue != null && !currentValue.EqualsIgnoreVersion(_serverElementId)) {
                    FirePropertyChanged(nameof(ServerElementId));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
            set {
                var currentValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if (currentValue == null && _stereoTypeId != null || currentValue != null && !currentValue.EqualsIgnoreVersion(_stereoTypeId)) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Checks all nine properties in a fixed order every time, so any single id assignment
        /// refreshes the error state of the whole reference.
        /// </summary>
        protected override void Validate() {
            ValidateClientElementName();
            ValidateServerElementName();
            ValidateTargetDomainDependencyName();
            ValidateStereoTypeName();
            ValidateTargetDomainDependencyId();
            ValidateClientElementId();
            ValidateServerElementId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Each validator below builds an error string and passes it to SetValidationError under
        /// its property's name; for this property that string is null.
        /// </summary>
        private void ValidateClientElementName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(ClientElementName), validationErrorString);
        }

        private void ValidateServerElementName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(ServerElementName), validationErrorString);
        }

        private void ValidateTargetDomainDependencyName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(TargetDomainDependencyName), validationErrorString);
        }

        private void ValidateStereoTypeName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(StereoTypeName), validationErrorString);
        }

        /// <summary>
        /// Called fifth in Validate, before the client, server and stereotype id checks.
        /// </summary>
        private void ValidateTargetDomainDependencyId() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(TargetDomainDependencyId), validationErrorString);
        }

        private void ValidateClientElementId() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(ClientElementId), validationErrorString);
        }

        private void ValidateServerElementId() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(ServerElementId), validationErrorString);
        }

        private void ValidateStereoTypeId() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(StereoTypeId), validationErrorString);
        }

        /// <summary>
        /// Scalar names are copied before the ids, so the four id assignments each run Validate
        /// once the strings are in place; StereoTypeHierarchy adds a fifth Validate when its text
        /// changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var specRelationReferenceViewData = (SpecRelationReferenceViewData)viewData;

            ClientElementName = specRelationReferenceViewData.ClientElementName;
            ServerElementName = specRelationReferenceViewData.ServerElementName;
            TargetDomainDependencyName = specRelationReferenceViewData.TargetDomainDependencyName;
            StereoTypeName = specRelationReferenceViewData.StereoTypeName;
            TargetDomainDependencyId = specRelationReferenceViewData.TargetDomainDependencyId;
            ClientElementId = specRelationReferenceViewData.ClientElementId;
            ServerElementId = specRelationReferenceViewData.ServerElementId;
            StereoTypeId = specRelationReferenceViewData.StereoTypeId;
            StereoTypeHierarchy = specRelationReferenceViewData.StereoTypeHierarchy;
            // Replaces an empty name only after every copy has run. For example, empty text from
            // the view data is first stored as is, then overwritten with the text localized for
            // "RelationGroup_Text_EmptyName", so a view can receive two PropertyChanged events for
            // this property.
            if (string.IsNullOrEmpty(TargetDomainDependencyName)) {
                TargetDomainDependencyName = LocalizationService.Localize("RelationGroup_Text_EmptyName");
            }
        }

        /// <summary>
        /// Writes back only the four ids; the names, including any localized substitute, and the
        /// hierarchy string are never copied into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var specRelationReferenceViewData = (SpecRelationReferenceViewData)viewData;
            specRelationReferenceViewData.TargetDomainDependencyId = TargetDomainDependencyId;
            specRelationReferenceViewData.ClientElementId = ClientElementId;
            specRelationReferenceViewData.ServerElementId = ServerElementId;
            specRelationReferenceViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Order is fixed: own EntityId, target-domain dependency, client, server, then stereotype
        /// id, with null ids left out. Being an iterator, it reads the properties when the sequence
        /// is enumerated.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }

            if (TargetDomainDependencyId != null) {
                yield return TargetDomainDependencyId;
            }

            if (ClientElementId != null) {
                yield return ClientElementId;
            }

            if (ServerElementId != null) {
                yield return ServerElementId;
            }

            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Public setter that runs Validate only when the text actually changes, and before
        /// PropertyChanged is raised.
        /// </summary>
        public string StereoTypeHierarchy {
            get { return _stereoTypeHierarchy; }
            set {
                if (_stereoTypeHierarchy != value) {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Same pattern as the other validators; Validate calls it last.
        /// </summary>
        private void ValidateStereoTypeHierarchy() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(StereoTypeHierarchy), validationErrorString);
        }
    }
}
