/*
 * Adds a redirect target to a command that otherwise proceeds to the next view like its base. The
 * controller name, action name and action parameters all come from ApplyPatternService. The
 * parameters are built from the base's DevianceEntityId, the pattern entity id given to the
 * constructor, and the instance id of a context view model. SetContextViewModelInstanceId must run
 * before ActionParameters is read if the context instance id is to be included; otherwise null is
 * passed.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    public class ApplyPatternDynamicViewModelCommand : DynamicProceedToNextViewCmd, IRedirectToActionCommand
    {
        /// <summary>
        /// Stays null until SetContextViewModelInstanceId receives a non-null view model. Passing
        /// null resets it to null.
        /// </summary>
        private Int64? _commandContextViewModelInstanceId;
        private EntityId _patternEntityId;

        public ApplyPatternDynamicViewModelCommand(String id,
                                                   String name,
                                                   String iconName,
                                                   Func<ViewModel, ViewModel> queryViewModelToProceed,
                                                   Action<ViewModel> showView,
                                                   EntityId devianceEntityId,
                                                   EntityId patternEntityId,
                                                   String stereoTypeHierarchy = null,
                                                   Object helpContext = null)
            : base(id, name, iconName, queryViewModelToProceed, showView, devianceEntityId, stereoTypeHierarchy, helpContext)
            => _patternEntityId = patternEntityId;

        public String ControllerName => ApplyPatternService.GetRedirectControllerName();
        public String ActionName => ApplyPatternService.GetRedirectControllerActionName();
        /// <summary>
        /// Rebuilt on every read, so it always reflects the most recently set context instance id.
        /// </summary>
        public IDictionary<String, Object> ActionParameters => ApplyPatternService.GetRedirectedControllerActionParams(DevianceEntityId,
                                                                                                                       _patternEntityId,
                                                                                                                       _commandContextViewModelInstanceId);

        public void SetContextViewModelInstanceId(ViewModel contextModel) => _commandContextViewModelInstanceId = contextModel?.InstanceId;
    }
}
