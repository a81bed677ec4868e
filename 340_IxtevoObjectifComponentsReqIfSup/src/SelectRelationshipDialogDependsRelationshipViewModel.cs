/*
 * Holds one depends-relationship row of the select-relationship dialog as a validating view model.
 * CopyFromViewData fills the display strings, the three entity ids and the stereotype hierarchy
 * from a SelectRelationshipDialogDependsRelationshipViewData, and CopyToViewData writes back only
 * the three ids. Each id setter and the StereoTypeHierarchy setter run Validate, which calls one
 * validator per property in a fixed order and hands each result to SetValidationError. The four
 * name strings have internal setters, so only code in this assembly, such as CopyFromViewData,
 * changes them. GetObservedEntityIds yields the row's own EntityId and each referenced id that is
 * not null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels {

    /// <summary>
    /// Links this view model to SelectRelationshipDialogDependsRelationshipViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to; any other ViewData type makes
    /// those casts throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(SelectRelationshipDialogDependsRelationshipViewData))]
    public class SelectRelationshipDialogDependsRelationshipViewModel : ValidatingViewModel {

        private string _clientElementName;

        /// <summary>
        /// Like Name, DependsRelationshipName and StereoTypeName below, this setter compares with
        /// string inequality, so assigning the same text, or null over null, raises no
        /// PropertyChanged, and it never runs Validate.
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

        private string _name;

        public string Name {
            get { return _name; }
            internal set {
                if (_name != value) {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _dependsRelationshipName;

        public string DependsRelationshipName {
            get { return _dependsRelationshipName; }
            internal set {
                if (_dependsRelationshipName != value) {
                    _dependsRelationshipName = value;
                    FirePropertyChanged(nameof(DependsRelationshipName));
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

        private EntityId _clientElementId;

        /// <summary>
        /// Public setter, so a binding can change it. The new value is stored and Validate runs on
        /// every assignment, even an unchanged one; only afterwards is the old value compared to
        /// decide whether to notify.
        /// </summary>
        public EntityId ClientElementId {
            get { return _clientElementId; }
            set {
                var currentValue = _clientElementId;
                _clientElementId = value;
                Validate();

                // Notification cases: null to an id fires; an id to an id that differs apart from
                // its version fires; null to null does not fire; an id replaced by the same id
                // with only another version is stored but fires nothing, because
                // EqualsIgnoreVersion treats the two as equal.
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
        /// Runs every per-property check in declaration order, not only the check for the property
        /// that changed, so one assignment refreshes the error state of all eight properties.
        /// </summary>
        protected override void Validate() {
            ValidateClientElementName();
            ValidateName();
            ValidateDependsRelationshipName();
            ValidateStereoTypeName();
            ValidateClientElementId();
            ValidateServerElementId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Each validator below follows this pattern: it builds an error string and passes it to
        /// SetValidationError under the property's name; here that string is null for this
        /// property.
        /// </summary>
        private void ValidateClientElementName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(ClientElementName), validationErrorString);
        }

        private void ValidateName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(Name), validationErrorString);
        }

        private void ValidateDependsRelationshipName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(DependsRelationshipName), validationErrorString);
        }

        private void ValidateStereoTypeName() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(StereoTypeName), validationErrorString);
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
        /// The cast fixes the expected view data type. Assigning the ids through their setters runs
        /// Validate three times during one copy, plus a fourth time if StereoTypeHierarchy changes;
        /// the names are assigned first, so all the strings are already in place when those
        /// validations run.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var relationshipDialogDependsRelationshipViewData = (SelectRelationshipDialogDependsRelationshipViewData)viewData;
            ClientElementName = relationshipDialogDependsRelationshipViewData.ClientElementName;
            Name = relationshipDialogDependsRelationshipViewData.Name;
            DependsRelationshipName = relationshipDialogDependsRelationshipViewData.DependsRelationshipName;
            StereoTypeName = relationshipDialogDependsRelationshipViewData.StereoTypeName;
            ClientElementId = relationshipDialogDependsRelationshipViewData.ClientElementId;
            ServerElementId = relationshipDialogDependsRelationshipViewData.ServerElementId;
            StereoTypeId = relationshipDialogDependsRelationshipViewData.StereoTypeId;
            StereoTypeHierarchy = relationshipDialogDependsRelationshipViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Writes back only the three ids the dialog can change; the display names and the
        /// hierarchy string flow one way, from view data to this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var relationshipDialogDependsRelationshipViewData = (SelectRelationshipDialogDependsRelationshipViewData)viewData;
            relationshipDialogDependsRelationshipViewData.ClientElementId = ClientElementId;
            relationshipDialogDependsRelationshipViewData.ServerElementId = ServerElementId;
            relationshipDialogDependsRelationshipViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields in a fixed order: the row's own EntityId, then client, server and stereotype ids,
        /// each skipped when null. Because this is an iterator, the properties are read when the
        /// sequence is enumerated, not when the method is called.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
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
        /// Unlike the id setters, this one runs Validate only when the text actually changes, and
        /// it validates before raising PropertyChanged.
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
        /// Same pattern as the other validators; this one is called last in Validate.
        /// </summary>
        private void ValidateStereoTypeHierarchy() {
            var validationErrorString = (string)null;
            SetValidationError(nameof(StereoTypeHierarchy), validationErrorString);
        }
    }
}
