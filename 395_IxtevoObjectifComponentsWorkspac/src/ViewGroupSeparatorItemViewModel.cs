/*
 * Represents one entry in an ordered view group list, with a position, an element position id, a
 * name and stereotype details. It also has an IsSeparator flag that the constructor sets to true.
 * Most setters rerun Validate over all seven properties before notifying; IsSeparator and the
 * internal StereoTypeName setter notify without validating. CopyFromViewData brings in six values,
 * while CopyToViewData writes back four of them. IsSeparator is copied in neither direction.
 * GetObservedEntityIds reports the model's own id, the element position id and the stereotype id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    [ViewModel(typeof(ViewGroupSeparatorItemViewData))]
    public class ViewGroupSeparatorItemViewModel : ValidatingViewModel {

        private Int64 _position;
        private EntityId _elementPositionId;
        private Boolean _isSeparator;
        private String _name;
        private String _stereoTypeName;
        private EntityId _stereoTypeId;
        private String _stereoTypeHierarchy;

        public Boolean IsSeparator {
            get { return _isSeparator; }
            set {
                // This setter never calls Validate. The IsSeparator validation entry is refreshed
                // only when another setter runs Validate.
                if (_isSeparator != value) {
                    _isSeparator = value;
                    FirePropertyChanged(nameof(IsSeparator));
                }
            }
        }

        public Int64 Position {
            get { return _position; }
            set {
                // Plain Int64 comparison: setting 3 when the position is already 3 skips
                // validation and notification.
                if (_position != value) {
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        public EntityId ElementPositionId {
            get { return _elementPositionId; }
            set {
                EntityId oldValue = _elementPositionId;
                // The new id is stored, and Validate runs, before the change check. A version-only
                // update is therefore revalidated and saved but not announced.
                _elementPositionId = value;
                Validate();
                // Notifies on a change from null to an id, or when ids differ ignoring version.
                if (oldValue == null && _elementPositionId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_elementPositionId))) {
                    FirePropertyChanged(nameof(ElementPositionId));
                }
            }
        }

        /// <summary>
        /// Konstruktor Initialisierung des ViewModels
        /// </summary>
        public ViewGroupSeparatorItemViewModel() {
            // The field starts as false, so this assignment passes the inequality check and
            // reaches FirePropertyChanged.
            IsSeparator = true;
        }

        /// <summary>
        /// Seven checks run on every call, covering IsSeparator and StereoTypeName even though
        /// their own setters never call Validate.
        /// </summary>
        protected override void Validate() {
            ValidatePosition();
            ValidateElementPositionId();
            ValidateIsSeparator();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidatePosition() {
            String cause = null; SetValidationError(nameof(Position), cause);
        }

        private void ValidateElementPositionId() {
            String cause = null; SetValidationError(nameof(ElementPositionId), cause);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var vd = (ViewGroupSeparatorItemViewData)viewData;
            // Six values load through the setters, and IsSeparator keeps its current value.
            // ElementPositionId and StereoTypeId always run Validate, while Position, Name and
            // StereoTypeHierarchy do so only when changed. One load can therefore run Validate up
            // to five times.
            Position = vd.Position;
            ElementPositionId = vd.ElementPositionId;
            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData) {
            var vd = (ViewGroupSeparatorItemViewData)viewData;
            // Only Position, ElementPositionId, Name and StereoTypeId go back into the view data.
            // StereoTypeName, StereoTypeHierarchy and IsSeparator stay in this model.
            vd.Position = Position;
            vd.ElementPositionId = ElementPositionId;
            vd.Name = Name;
            vd.StereoTypeId = StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) { yield return EntityId; }
            // Yields up to three ids, skipping nulls.
            if (ElementPositionId != null) { yield return ElementPositionId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }

        private void ValidateIsSeparator() {
            // The cause is always null, so no message is passed for IsSeparator. The other
            // Validate methods in this class do the same for their properties.
            String cause = null; SetValidationError(nameof(IsSeparator), cause);
        }

        public String Name {
            get { return _name; }
            set {
                if (_name != value) {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public String StereoTypeName {
            get { return _stereoTypeName; }
            // The setter is internal and does not validate. Outside this assembly the value can
            // change only through CopyFromViewData.
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
            set {
                EntityId oldValue = _stereoTypeId;
                // Stored and validated even when the new id differs from the old one only in
                // version. The notification check below skips that case.
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public String StereoTypeHierarchy {
            get { return _stereoTypeHierarchy; }
            set {
                // Compares contents, so reloading the same hierarchy text leaves validation and
                // notification untouched.
                if (_stereoTypeHierarchy != value) {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateName() {
            String cause = null; SetValidationError(nameof(Name), cause);
        }

        private void ValidateStereoTypeName() {
            String cause = null; SetValidationError(nameof(StereoTypeName), cause);
        }

        private void ValidateStereoTypeId() {
            String cause = null; SetValidationError(nameof(StereoTypeId), cause);
        }

        private void ValidateStereoTypeHierarchy() {
            String cause = null; SetValidationError(nameof(StereoTypeHierarchy), cause);
        }

    }
}
