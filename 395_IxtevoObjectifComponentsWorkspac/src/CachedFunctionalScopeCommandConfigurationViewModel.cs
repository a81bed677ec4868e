/*
 * Holds one editable command configuration entry: a command name plus a stereotype reference made
 * of an id and a name. Every public setter stores the value, reruns Validate over all three
 * properties, and raises a change notification only when the value counts as changed.
 * CopyFromViewData loads the entry through those setters, and CopyToViewData writes the same three
 * values back. GetObservedEntityIds reports which entity ids the model depends on.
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
    [ViewModel(typeof(CachedFunctionalScopeCommandConfigurationViewData))]
    public class CachedFunctionalScopeCommandConfigurationViewModel : ValidatingViewModel {

        private String _commandName;
        private EntityId _stereoTypeId;
        private String _stereoTypeName;

        /// <summary>
        /// Overrides the base flag to true. What the flag changes is decided inside
        /// ValidatingViewModel.
        /// </summary>
        protected override bool DisableFirePropertyChanged {
            get { return true; }
        }

        public String CommandName {
            get { return _commandName; }
            set {
                // String inequality compares contents, so assigning text equal to the stored text
                // skips both validation and the notification.
                if (_commandName != value) {
                    _commandName = value;
                    Validate();
                    FirePropertyChanged(nameof(CommandName));
                }
            }
        }

        public CachedFunctionalScopeCommandConfigurationViewModel() {
        }

        /// <summary>
        /// Revalidates all three properties whichever one changed, so any setter call refreshes
        /// every validation entry of this model.
        /// </summary>
        protected override void Validate() {
            ValidateCommandName();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
        }

        private void ValidateCommandName() {
            // The cause is always null, so SetValidationError receives no message for CommandName.
            String cause = null; SetValidationError(nameof(CommandName), cause);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var vd = (CachedFunctionalScopeCommandConfigurationViewData)viewData;
            // These assignments go through the public setters. Each one can rerun Validate and
            // raise its own notification, so a load can trigger up to three validation passes.
            CommandName = vd.CommandName;
            StereoTypeId = vd.StereoTypeId;
            StereoTypeName = vd.StereoTypeName;
        }

        protected override void CopyToViewData(ViewData viewData) {
            var vd = (CachedFunctionalScopeCommandConfigurationViewData)viewData;
            vd.CommandName = CommandName;
            vd.StereoTypeId = StereoTypeId;
            vd.StereoTypeName = StereoTypeName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Yields zero, one or two ids and skips nulls, so the sequence never contains a null.
            if (EntityId != null) { yield return EntityId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }

        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
            set {
                EntityId oldValue = _stereoTypeId;
                // The field is overwritten before any comparison. An id that matches except for
                // its version is therefore stored, but no notification is raised for it.
                _stereoTypeId = value;
                Validate();
                // Notifies when going from null to an id, or when the old id differs ignoring
                // version. For example, replacing id 5 at version 1 with id 5 at version 2 updates
                // the field silently. Validate has already run in either case.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public String StereoTypeName {
            get { return _stereoTypeName; }
            set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private void ValidateStereoTypeId() {
            String cause = null; SetValidationError(nameof(StereoTypeId), cause);
        }

        private void ValidateStereoTypeName() {
            String cause = null; SetValidationError(nameof(StereoTypeName), cause);
        }

    }
}
