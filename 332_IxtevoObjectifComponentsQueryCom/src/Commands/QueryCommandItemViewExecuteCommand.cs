/*
 * Runs the command that a query command item refers to; this is the item's default command and
 * needs read rights. Execute and CanExecute pick a route in the same order: a referenced form
 * first, then a dynamic hierarchical query, and otherwise a configurable action, script or bulk
 * action. Each route resolves its command through a service by the item's command type name. The
 * command runs against an entity context built from the item's command context element. Lookup
 * failures are reported through ErrorProvider and are not thrown.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{

    [CommandPosition(1500)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryCommandItemViewExecuteCommand : ViewModelCommand<QueryCommandItemViewModel>
    {
        public override void Execute(QueryCommandItemViewModel contextViewModel, object contextView)
        {
            // Execute does no null check of its own, so it relies on CanExecute having passed. The
            // wrapped element's EntityId becomes the target on every route.
            var elementContextViewModel = new EntityContextViewModel();
            elementContextViewModel.Init(contextViewModel.CommandContextElementId);

            // Check Form
            if (contextViewModel.ReferencedFormId != null)
            {
                // A form reference takes precedence. An item with both a form id and a
                // hierarchical query id only opens the form.
                ExecuteCommandWithForm(contextViewModel, elementContextViewModel, contextView);
                return;
            }

            // Check HierarchicalQuery
            if (contextViewModel.DynamicHierarchicalQueryId != null)
            {
                ExecuteCommandWithDynamicHierarchicalQuery(contextViewModel, elementContextViewModel, contextView);
                return;
            }

            // Actions, Scripts and Bulk Actions
            ExecuteGenericConfigurableCommand(contextViewModel, elementContextViewModel, contextView);
        }

        /// <summary>
        /// Gets the create-with-form extension for the command type name and asks it for the
        /// default command for the element and form. The `as` cast turns any result that is not a
        /// DynamicProceedToNextViewCmd into null, which is reported as "form not found".
        /// </summary>
        private void ExecuteCommandWithForm(QueryCommandItemViewModel contextViewModel,
                                                 EntityContextViewModel elementContextViewModel, object contextView)
        {
            if(!TryGetDynamicCommandExtension<IGenericDynamicCreateWithFormCommand>(contextViewModel, out var extension))
                return;

            var openFormCommand = extension.GetDefaultCommand(elementContextViewModel,
                                                              elementContextViewModel.EntityId,
                                                              contextViewModel.ReferencedFormId) as DynamicProceedToNextViewCmd;

            if (openFormCommand == null)
            {
                ErrorProvider.Instance.AddError(new Exception(LocalizationService.Localize("Failed to execute Command. Form not found.")));
                return;
            }

            openFormCommand.Execute(elementContextViewModel,contextView);
        }

        /// <summary>
        /// Follows the same shape as the form route. It asks the open-hierarchical-query extension
        /// for a command built from the query id and its stereotype, and reports a null result as
        /// "query not found".
        /// </summary>
        private void ExecuteCommandWithDynamicHierarchicalQuery(QueryCommandItemViewModel contextViewModel,
                                                                     EntityContextViewModel elementContextViewModel, object contextView)
        {
            if(!TryGetDynamicCommandExtension<IGenericDynamicOpenHierarchicalQueryConfigurableCommand>(contextViewModel, out var extension))
                return;

            var openFormCommand = extension.GetDynamicQueryCommand(elementContextViewModel,
                                                                   elementContextViewModel.EntityId,
                                                                   contextViewModel.DynamicHierarchicalQueryId,
                                                                   contextViewModel.StereotypeOfDynamicHierarchicalQuery);

            if (openFormCommand == null)
            {
                ErrorProvider.Instance.AddError(new Exception(LocalizationService.Localize("Failed to execute Command. Hierarchical query not found.")));
                return;
            }

            openFormCommand.Execute(elementContextViewModel, contextView);
        }

        /// <summary>
        /// This is the fallback route. It resolves the configurable command by type name through
        /// ConfigurableCommandFactory and runs it against the element context.
        /// </summary>
        private void ExecuteGenericConfigurableCommand(QueryCommandItemViewModel contextViewModel,
                                                            EntityContextViewModel elementContextViewModel, object contextView)
        {
            if (!ConfigurableCommandFactory.TryGetConfigurableCommand<IGenericConfigurableCommand>(contextViewModel.CommandTypeFullName,
                                                                      out var configurableCommand))
            {
                ErrorProvider.Instance.AddError(new Exception("Command not found."));
                return;
            }

            // QueryCommands will use either the context element of the query or the query instance.
            // If the command is supposed to use the query instance, the deviance needs to be set here.
            if (configurableCommand is IGenericViewModelCommand concreteConfigurableCommand)
            {
                concreteConfigurableCommand.SetDevianceContextEntityId(contextViewModel, contextViewModel.CommandContextElementId);
            }

            configurableCommand.Execute(elementContextViewModel, contextView);
        }

        /// <summary>
        /// Checks run in this order: null item or element id, empty command type name, then the
        /// route check. The order matches Execute, so CanExecute judges the route Execute would
        /// take. For example, an item with an Edit-kind form and a hierarchical query id returns
        /// false without looking at the query.
        /// </summary>
        public override bool CanExecute(QueryCommandItemViewModel contextViewModel)
        {
            if (contextViewModel?.CommandContextElementId == null)
                return false;

            if (string.IsNullOrEmpty(contextViewModel.CommandTypeFullName))
                return false;

            if (contextViewModel.ReferencedFormId != null)
                return CanExecuteCommandWithForm(contextViewModel);

            if (contextViewModel.DynamicHierarchicalQueryId != null)
                return CanExecuteCommandWithDynamicHierarchicalQuery(contextViewModel);

            return CanExecuteGenericConfigurableCommand(contextViewModel);
        }
     
        /// <summary>
        /// Visibility needs both the base rules and CanExecute, so a command that cannot run is
        /// hidden.
        /// </summary>
        public override bool IsVisible(QueryCommandItemViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel) && CanExecute(contextViewModel);
        }

        /// <summary>
        /// A form whose execution kind is Edit never runs from here. Any other kind needs create
        /// access on the context element.
        /// </summary>
        private bool CanExecuteCommandWithForm(QueryCommandItemViewModel contextViewModel)
        {
            if (contextViewModel.ReferencedFormFormExecutionKind == FormExecutionKind.Edit)
                return false;

            return contextViewModel.CommandContextElementId.HasCreateAccessKind();
        }

        /// <summary>
        /// Needs a non-blank stereotype, which Execute passes on to the extension, plus read access
        /// on the context element.
        /// </summary>
        private bool CanExecuteCommandWithDynamicHierarchicalQuery(QueryCommandItemViewModel contextViewModel)
        {
            if (string.IsNullOrWhiteSpace(contextViewModel.StereotypeOfDynamicHierarchicalQuery))
                return false;

            return contextViewModel.CommandContextElementId.HasReadAccessKind();
        }

        private bool CanExecuteGenericConfigurableCommand(QueryCommandItemViewModel contextViewModel)
        {
            if (!ConfigurableCommandFactory.TryGetConfigurableCommand<IGenericConfigurableCommand>(contextViewModel.CommandTypeFullName,
                                                                      out var configurableCommand))
            {
                return false;
            }

            // The required right is read from the resolved command's CommandRequiredAccessRight
            // attribute. None skips the check; any other kind is checked on the context element.
            var accessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(configurableCommand);

            if (accessKind != AccessKind.None && !contextViewModel.CommandContextElementId.HasAccessKind(accessKind, true))
                return false;

            return true;
        }

        /// <summary>
        /// Shared by both dynamic routes. It looks up the requested extension interface by command
        /// type name. On failure it reports an error naming that type and returns false, so the
        /// caller stops.
        /// </summary>
        private bool TryGetDynamicCommandExtension<TExtensionType>(QueryCommandItemViewModel contextViewModel, out TExtensionType extension)
            where TExtensionType : IGenericDynamicViewModelCommandExtension
        {
            extension = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtension<TExtensionType>(contextViewModel.CommandTypeFullName);

            if (extension != null)
                return true;

            ErrorProvider.Instance.AddError(new Exception($"Command {contextViewModel.CommandTypeFullName} not found."));
            return false;
        }
    }
}
