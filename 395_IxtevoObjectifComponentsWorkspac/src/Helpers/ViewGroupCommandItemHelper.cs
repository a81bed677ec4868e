/*
 * Decides whether a view group command item may run, and resolves its configurable command.
 * CanExecuteViewGroupCommandItem picks a single check based on which reference id is set. The
 * order is form, dynamic hierarchical query, document template, extension and AI assistant, with
 * the configurable command as the fallback. Most checks end in an access test on
 * CommandContextElementId. The fallback resolves the command through TryGetConfigurableCommand,
 * which also gives it its deviance context before its visibility is asked.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    public static class ViewGroupCommandItemHelper
    {
        /// <summary>
        /// Resolves the command from CommandTypeFullName through ConfigurableCommandFactory and
        /// returns false as soon as that lookup fails.
        /// </summary>
        public static bool TryGetConfigurableCommand(this ViewGroupCommandItemViewModel contextViewModel, out IGenericConfigurableCommand viewGroupCommand)
        {
            if (!ConfigurableCommandFactory.TryGetConfigurableCommand(contextViewModel.CommandTypeFullName, out viewGroupCommand))
            {
                return false;
            }

            // Only commands that implement IGenericViewModelCommand get a deviance context; other
            // commands are returned without it.
            if (viewGroupCommand is IGenericViewModelCommand viewGroupCommandViewModel)
            {
                // Each configurable command might optionally have a DevianceContextEntityId property
                // which the command can use to calculate elements for the execution. By default, the
                // parent of this ViewGroupCommandItemViewModel is used as deviance context (e.g. some
                // WorkspaceTextTemplateViewModel), while for pattern ViewGroupCommandItemViewModels,
                // we need to use the CommandContextElementId to calculate the correct devian context
                // e.g. when the user has clicked on a entity of a query result pattern.
                viewGroupCommandViewModel.SetDevianceContextEntityId(contextViewModel, contextViewModel.CommandContextElementId);
            }

            return true;
        }

        /// <summary>
        /// The first id that is set decides the check. An item that has both a ReferencedFormId and
        /// an ExtensionId, for example, is judged only as a form command.
        /// </summary>
        public static bool CanExecuteViewGroupCommandItem(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // The Command property may a configurable "commands" - this also includes the generation of Word templates and executing of external program calls.
            // We have to determine the type of the command property and execute the appropriate custom logic.

            if (contextViewModel.ReferencedFormId != null)
            {
                return CanExecuteFormCommand(contextViewModel);
            }

            if (contextViewModel.DynamicHierarchicalQueryId != null)
            {
                return CanExecuteDynamicHierarchicalQueryCommand(contextViewModel);
            }

            if (contextViewModel.DynamicDocumentTemplateId != null)
            {
                return CanExecuteGenerateWithDocumentTemplateCommand(contextViewModel);
            }

            if (contextViewModel.ExtensionId != null)
            {
                return CanExecuteExtensionCommand(contextViewModel);
            }

            if (contextViewModel.ConfigurableAiAssistantId != null)
            {
                return CanExecuteConfigurableAiAssistantCommand(contextViewModel);
            }

            // Configurable command, fall through

            return CanExecuteConfigurableCommand(contextViewModel);
        }

        /// <summary>
        /// Form commands need Create access on the context element, not Read access like the other
        /// kinds. Forms whose execution kind is Navigate are always refused.
        /// </summary>
        private static bool CanExecuteFormCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.ReferencedFormId == null)
            {
                return false;
            }

            // Navigating to Forms are not supported anymore.
            if (contextViewModel.ReferencedFormFormExecutionKind == FormExecutionKind.Navigate)
            {
                return false;
            }

            if (!contextViewModel.CommandContextElementId.HasContextElementIdAccessRight(AccessKind.Create))
            {
                return false;
            }

            // Both the context stereo type id and its name must be present, but only the name is
            // passed to the workspace menu for the final create check.
            if (contextViewModel.ReferencedFormContextStereoTypeId == null || string.IsNullOrEmpty(contextViewModel.ReferencedFormContextStereoTypeName))
            {
                return false;
            }

            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType(contextViewModel.ReferencedFormContextStereoTypeName);
        }

        /// <summary>
        /// Query commands need Read access on the context element. A null context element id gives
        /// false through HasContextElementIdAccessRight.
        /// </summary>
        private static bool CanExecuteDynamicHierarchicalQueryCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.DynamicHierarchicalQueryId == null)
            {
                return false;
            }

            return contextViewModel.CommandContextElementId.HasContextElementIdAccessRight(AccessKind.Read);
        }

        /// <summary>
        /// Document template commands use the same Read access rule as query commands.
        /// </summary>
        private static bool CanExecuteGenerateWithDocumentTemplateCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.DynamicDocumentTemplateId == null)
            {
                return false;
            }

            return contextViewModel.CommandContextElementId.HasContextElementIdAccessRight(AccessKind.Read);
        }

        /// <summary>
        /// Extension commands use the same Read access rule.
        /// </summary>
        private static bool CanExecuteExtensionCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.ExtensionId == null)
            {
                return false;
            }

            return contextViewModel.CommandContextElementId.HasContextElementIdAccessRight(AccessKind.Read);
        }

        /// <summary>
        /// AI assistant commands use the same Read access rule.
        /// </summary>
        private static bool CanExecuteConfigurableAiAssistantCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.ConfigurableAiAssistantId == null)
            {
                return false;
            }

            return contextViewModel.CommandContextElementId.HasContextElementIdAccessRight(AccessKind.Read);
        }

        private static bool CanExecuteConfigurableCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            // A configurable command without a context element is refused before any command
            // lookup happens.
            if (contextViewModel.CommandContextElementId == null)
            {
                return false;
            }

            // Resolving the command here also sets its deviance context, and the checks below rely
            // on that.
            if (!contextViewModel.TryGetConfigurableCommand(out IGenericConfigurableCommand viewGroupCommand))
            {
                return false;
            }

            // The required access kind comes from an attribute on the command, and None skips this
            // check. HasAccessKind is called with true here, while the other kinds go through
            // HasContextElementIdAccessRight, which passes false.
            AccessKind requiredAccessRight = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(viewGroupCommand);
            if (requiredAccessRight != AccessKind.None && !contextViewModel.CommandContextElementId.HasAccessKind(requiredAccessRight, true))
            {
                return false;
            }

            // The types the command creates, read from its CommandCreatingTypesAttribute, must be
            // creatable for the current stereo type access. Otherwise the item is refused.
            var isCreateCommandAvailableForAccessKind = ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute.GetFromObject(viewGroupCommand));
            if (!isCreateCommandAvailableForAccessKind)
            {
                return false;
            }

            // Last but not least check visibility of command, since viewgroup command configuration visibility rules does not checked in CanExecute of configurable commands
            if (viewGroupCommand.IsVisible(contextViewModel) == false)
            {
                return false;
            }

            // Once every check above has passed, the item is executable only if it names a command
            // type.
            return !string.IsNullOrEmpty(contextViewModel.CommandTypeFullName);
        }

        /// <summary>
        /// Returns false for a null element id, so callers need no null check of their own before
        /// asking for an access kind.
        /// </summary>
        private static bool HasContextElementIdAccessRight(this EntityId elementId, AccessKind accessKind)
        {
            if (elementId == null)
            {
                return false;
            }

            return elementId.HasAccessKind(accessKind, false);
        }
    }
}
