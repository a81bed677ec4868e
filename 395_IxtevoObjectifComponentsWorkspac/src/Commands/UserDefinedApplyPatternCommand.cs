/*
 * Exposes a user-defined pattern as a create-level command that can run through the local
 * view-model pipeline or through a redirect to a controller action. Locally, CanExecute asks
 * ApplyPatternService whether the pattern fits the context view model. QueryViewModelToProceed
 * obtains a pattern-setting view model for the deviance context entity and the pattern. ShowView
 * then lets the service apply the pattern directly or falls back to a dialog. For the redirect
 * path, SetContextViewModelInstanceId should run before ActionParameters is read, because the
 * parameters carry that stored instance id and it stays null until set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// A user defined command to show a pattern.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class UserDefinedApplyPatternCommand :
        ProceedToNextViewCmd<ViewModel, ViewModel>,
        IUserDefinedProceedToNextViewCommand,
        IRedirectToActionCommand
    {
        /// <summary>
        /// Holds only the context view model's instance id, never the view model itself;
        /// ActionParameters is the only reader.
        /// </summary>
        private Int64? _contextViewModelInstanceId;

        /// <inheritdoc />
        public String AvailableForEntityType { get; set; }

        /// <inheritdoc />
        public String AvailableForStereoType { get; set; }

        /// <inheritdoc />
        public String CommandContextId { get; private set; }

        /// <inheritdoc />
        public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes { get; }

        /// <inheritdoc />
        public String CommandName => "Apply" + PatternName + "Pattern";

        /// <inheritdoc />
        public String ContextMenuGroupName { get; set; }

        /// <inheritdoc />
        public EntityId DevianceContextEntityId { get; set; }

        /// <inheritdoc />
        public String DisplayNameFallback => PatternName;

        /// <inheritdoc />
        public Object FallbackIcon { get; set; }

        /// <inheritdoc />
        public EntityId PatternId { get; set; }

        /// <inheritdoc />
        public String PatternName { get; set; }

        /// <inheritdoc />
        public byte[] Icon { get; set; }

        /// <inheritdoc />
        public bool IsTopLevelCommandInContextMenu { get; set; }

        /// <inheritdoc />
        public Dictionary<String, String> Localizations { get; set; }

        /// <inheritdoc />
        public override string Name
        {
            // Adding the pattern id and stereotype keeps names distinct per pattern and
            // stereotype; for example, pattern id 5 with stereotype "S" appends "#5#S" to the base
            // name. PatternId must be non-null when this is read.
            get => base.Name + "#" + PatternId.Id + "#" + AvailableForStereoType;
        }
    
        /// <inheritdoc />
        public long Weight { get; set; }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="patternId">The id of the pattern.</param>
        public UserDefinedApplyPatternCommand(EntityId patternId)
        {
            PatternId = patternId;
            // The null-conditional leaves CommandContextId null for a null pattern id instead of
            // throwing.
            CommandContextId = patternId?.ContextId.ToString();
            // The property is get-only, so this empty list is the one instance it can ever hold.
            CommandCreatingTypes = new List<CommandCreatingTypesAttribute>();
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The decision rests entirely on the service; none of this command's own properties
            // are checked here.
            return ApplyPatternService.CanApplyTo(contextViewModel);
        }

        /// <inheritdoc />
        public override ViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // DevianceContextEntityId is assigned from outside after construction, so the service
            // receives whatever value it holds at call time.
            return ApplyPatternService.QueryPatternSettingDialog(DevianceContextEntityId, PatternId, contextViewModel);
        }

        /// <inheritdoc />
        protected override void ShowView(ViewModel viewModelToShow)
        {
            // When the service reports the pattern was applied without user input, no dialog is
            // shown.
            if (ApplyPatternService.TryApplyPatternWithoutDialog(viewModelToShow))
            {
                return;
            }

            // Fallback for every case the service did not handle: the setting view model is shown
            // as a dialog.
            ViewModelService.ViewService.ShowDialog(viewModelToShow);
        }

        /// <summary>
        /// Gives callers holding the interface access to the protected override, keeping the same
        /// apply-or-dialog behaviour.
        /// </summary>
        void IUserDefinedProceedToNextViewCommand.ShowView(ViewModel viewModelToShow)
        {
            ShowView(viewModelToShow);
        }

        /// <inheritdoc />
        public void SetContextViewModelInstanceId(ViewModel contextModel)
        {
            // Dereferences contextModel, so it must not be null.
            _contextViewModelInstanceId = contextModel.InstanceId;
        }

        /// <inheritdoc />
        public String ControllerName => ApplyPatternService.GetRedirectControllerName();

        /// <inheritdoc />
        public String ActionName => ApplyPatternService.GetRedirectControllerActionName();

        /// <inheritdoc />
        public IDictionary<String, Object> ActionParameters => ApplyPatternService.GetRedirectedControllerActionParams(DevianceContextEntityId, PatternId, _contextViewModelInstanceId);
    }
}
