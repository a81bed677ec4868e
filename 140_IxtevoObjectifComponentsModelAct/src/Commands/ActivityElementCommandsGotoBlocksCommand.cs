/*
 * Opens a relationship browser from an activity element toward its derived blocks, and hides the
 * command when the element reports none.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(100)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityElementEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityElementCommandsGotoBlocksCommand : GenericViewModelCommand
    {
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("GetActivityActionDerivedBlockRshps", "Block")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Like the use-case browser command, it starts from OwnerEntityId and filters with the
            // single pair in ItemsFilter.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "Block", ItemsFilter);
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            var actionContextVm = contextViewModel as ActivityActionNodeViewModel;
            // An action node carrying an ActivityElement answers from that element's
            // HasDerivedBlocks flag; a node without one falls through to the next check.
            if (actionContextVm?.ActivityElement != null)
            {
                return actionContextVm.ActivityElement.HasDerivedBlocks;
            }

            var elementContextVm = contextViewModel as ActivityElementViewModel;
            // Falls back to the context's own HasDerivedBlocks when it is an
            // ActivityElementViewModel; any context that is not, null included, yields true and
            // keeps the command visible.
            return elementContextVm == null || elementContextVm.HasDerivedBlocks;
        }
    }
}
