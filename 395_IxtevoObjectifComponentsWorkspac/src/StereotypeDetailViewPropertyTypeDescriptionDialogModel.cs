/*
 * Edits a property type's name, kind and description in a dialog and copies them to and from the
 * dialog's view data. Each setter revalidates all three properties and then notifies, but only
 * when the new value differs from the stored one. CopyFromViewData loads through the setters, so
 * loading also validates. CopyToViewData writes the three values back unchanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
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
    [ViewModel(typeof(StereotypeDetailViewPropertyTypeDescriptionDialogData))]
    public class StereotypeDetailViewPropertyTypeDescriptionDialogModel : ValidatingViewModel {

        private String _name;
        private PropertyTypeType _type;
        private String _description;

        public String Name {
            get { return _name; }
            set {
                // Compares string contents, so retyping the same name skips validation and
                // notification.
                if (_name != value) {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public PropertyTypeType Type {
            get { return _type; }
            set {
                // Inequality on PropertyTypeType decides whether anything happens. Assigning the
                // current type does nothing.
                if (_type != value) {
                    _type = value;
                    Validate();
                    FirePropertyChanged(nameof(Type));
                }
            }
        }

        public String Description {
            get { return _description; }
            set {
                if (_description != value) {
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        public StereotypeDetailViewPropertyTypeDescriptionDialogModel() {
        }

        /// <summary>
        /// Every change reruns all three checks, so each property's validation entry is refreshed
        /// together.
        /// </summary>
        protected override void Validate() {
            ValidateName();
            ValidateType();
            ValidateDescription();
        }

        private void ValidateName() {
            // The cause is always null, so no message reaches SetValidationError for Name. The
            // same holds for Type and Description.
            String cause = null; SetValidationError(nameof(Name), cause);
        }

        private void ValidateType() {
            String cause = null; SetValidationError(nameof(Type), cause);
        }

        private void ValidateDescription() {
            String cause = null; SetValidationError(nameof(Description), cause);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var vd = (StereotypeDetailViewPropertyTypeDescriptionDialogData)viewData;
            // Loading goes through the setters. Up to three changed values cause up to three
            // Validate passes and notifications.
            Name = vd.Name;
            Type = vd.Type;
            Description = vd.Description;
        }

        protected override void CopyToViewData(ViewData viewData) {
            var vd = (StereotypeDetailViewPropertyTypeDescriptionDialogData)viewData;
            // Writes the current values back without checking them.
            vd.Name = Name;
            vd.Type = Type;
            vd.Description = Description;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Only this model's own id is observed, and only when it is set.
            if (EntityId != null) { yield return EntityId; }
        }


    }
}
