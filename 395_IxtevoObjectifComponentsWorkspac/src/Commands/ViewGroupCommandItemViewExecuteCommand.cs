/*
 * Runs the action configured on a view-group command item against the element named by its
 * CommandContextElementId. Execute and CanExecute check the item's ids in the same fixed order
 * (form, hierarchical query, document template, extension, AI assistant) and take the first one
 * that is set, falling back to a generic configurable command. Each dynamic branch resolves a
 * command extension by CommandTypeFullName, asks it for a concrete command and runs that command
 * on a freshly built EntityContextViewModel. Lookup failures and null commands are reported
 * through ErrorProvider instead of being thrown, while CanExecute mostly checks access rights on
 * the context element. IsVisible reuses CanExecute, so items that cannot run are hidden.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    [DefaultCommand]
    [CommandPosition(900)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ViewGroupCommandItemViewExecuteCommand : ViewModelCommand<ViewGroupCommandItemViewModel>
    {
        public override void Execute(ViewGroupCommandItemViewModel contextViewModel, object contextView)
        {
            // One entity context is built for the element and passed to whichever branch runs; the
            // init call takes the element id and null.
            var elementContextViewModel = new EntityContextViewModel();
            elementContextViewModel.Init(contextViewModel.CommandContextElementId, null);

            // Only the first non-null id in this chain counts: an item with both ReferencedFormId
            // and ExtensionId set runs the form branch. CanExecute uses the same order, and both
            // must be changed together.
            if (contextViewModel.ReferencedFormId != null)
            {
                ExecuteCommandWithForm(contextViewModel, elementContextViewModel, contextView);
                return;
            }
            
            if (contextViewModel.DynamicHierarchicalQueryId != null)
            {
                ExecuteCommandWithDynamicHierarchicalQuery(contextViewModel, elementContextViewModel, contextView);
                return;
            }
            
            if (contextViewModel.DynamicDocumentTemplateId != null)
            {
                ExecuteCommandWithDynamicDocumentTemplate(contextViewModel, elementContextViewModel, contextView);
                return;
            }
            
            if (contextViewModel.ExtensionId != null)
            {
                ExecuteCommandWithExtension(contextViewModel, elementContextViewModel, contextView);
                return;
            }
            
            if (contextViewModel.ConfigurableAiAssistantId != null)
            {
                ExecuteCommandWithConfigurableAiAssistant(contextViewModel, elementContextViewModel, contextView);
                return;
            }

            // Reached only when none of the five ids is set.
            ExecuteGenericConfigurableCommand(contextViewModel, elementContextViewModel, contextView);
        }

        public override bool CanExecute(ViewGroupCommandItemViewModel contextViewModel)
        {
            // The null-conditional also turns a null view model into false.
            if (contextViewModel?.CommandContextElementId == null)
            {
                return false;
            }
            
            // Every branch needs the type name, because extension and configurable-command lookups
            // go by it.
            if (string.IsNullOrWhiteSpace(contextViewModel.CommandTypeFullName))
            {
                return false;
            }

            // Each branch here only checks stereotypes and access rights. A missing command
            // extension is not detected, so it shows up as an error only when Execute runs.
            if (contextViewModel.ReferencedFormId != null)
            {
                return CanExecuteCommandWithForm(contextViewModel);
            }

            if (contextViewModel.DynamicHierarchicalQueryId != null)
            {
                return CanExecuteCommandWithDynamicHierarchicalQuery(contextViewModel);
            }
            
            if (contextViewModel.DynamicDocumentTemplateId != null)
            {
                return CanExecuteCommandWithDynamicDocumentTemplate(contextViewModel);
            }

            if (contextViewModel.ExtensionId != null)
            {
                return CanExecuteCommandWithExtension(contextViewModel);
            }
            
            if (contextViewModel.ConfigurableAiAssistantId != null)
            {
                return CanExecuteCommandWithConfigurableAiAssistant(contextViewModel);
            }

            return CanExecuteGenericConfigurableCommand(contextViewModel);
        }

        public override bool IsVisible(ViewGroupCommandItemViewModel contextViewModel)
        {
            // Because visibility depends on CanExecute, an item the user cannot run is hidden
            // rather than shown disabled.
            return base.IsVisible(contextViewModel) && CanExecute(contextViewModel);
        }

        private void ExecuteCommandWithForm(ViewGroupCommandItemViewModel contextViewModel,
            EntityContextViewModel elementContextViewModel, object contextView)
        {
            // Returns without an error; CanExecute already reports false for this kind, so the
            // command normally never reaches this point.
            if (contextViewModel.ReferencedFormFormExecutionKind == FormExecutionKind.UseFormExecutionKindFlagOfClient)
            {
                return;
            }
            
            // TryGetDynamicCommandExtension has already recorded the error when it returns false.
            if (!TryGetDynamicCommandExtension(contextViewModel, out IGenericDynamicCreateWithFormCommand genericDynamicCreateWithFormCommand))
            {
                return;
            }
            
            // The "as" cast means any default command of another type is handled like a missing
            // one and leads to the error below.
            DynamicProceedToNextViewCmd dynamicProceedToNextViewCmd = genericDynamicCreateWithFormCommand.GetDefaultCommand(
                    elementContextViewModel, elementContextViewModel.EntityId, contextViewModel.ReferencedFormId)
                as DynamicProceedToNextViewCmd;

            if (dynamicProceedToNextViewCmd == null)
            {
                // Reported through the shared ErrorProvider with a localized message; nothing is
                // thrown to the caller.
                ErrorProvider.Instance.AddError(new System.Exception(LocalizationService.Localize("ViewGroupCommandItem_CannotExecuteException")));
                return;
            }
            
            dynamicProceedToNextViewCmd.Execute(elementContextViewModel, contextView);
        }
        
        private void ExecuteCommandWithDynamicHierarchicalQuery(ViewGroupCommandItemViewModel contextViewModel,
            EntityContextViewModel elementContextViewModel, object contextView)
        {
            if (!TryGetDynamicCommandExtension(contextViewModel, out IGenericDynamicOpenHierarchicalQueryConfigurableCommand genericDynamicOpenHierarchicalQueryConfigurableCommand))
            {
                return;
            }
            
            // Passes the element id, the query id and the query's stereotype, which CanExecute
            // requires to be non-blank; the last argument is null.
            DynamicProceedToNextViewCmd dynamicProceedToNextViewCmd = genericDynamicOpenHierarchicalQueryConfigurableCommand.GetDynamicQueryCommand(
                    elementContextViewModel, elementContextViewModel.EntityId, contextViewModel.DynamicHierarchicalQueryId, contextViewModel.StereotypeOfDynamicHierarchicalQuery, null);

            if (dynamicProceedToNextViewCmd == null)
            {
                ErrorProvider.Instance.AddError(new System.Exception(LocalizationService.Localize("ViewGroupCommandItem_CannotExecuteException")));
                return;
            }
            
            dynamicProceedToNextViewCmd.Execute(elementContextViewModel, contextView);
        }
        
        private void ExecuteCommandWithDynamicDocumentTemplate(ViewGroupCommandItemViewModel contextViewModel,
            EntityContextViewModel elementContextViewModel, object contextView)
        {
            if (!TryGetDynamicCommandExtension(contextViewModel, out IGenericDynamicGenerateDocumentConfigurableCommand genericDynamicGenerateDocumentConfigurableCommand))
            {
                return;
            }
            
            // The same pattern as the hierarchical query, using the document template id and its
            // stereotype.
            DynamicViewModelCommand dynamicViewModelCommand = genericDynamicGenerateDocumentConfigurableCommand.GetDynamicDocumentTemplateCommand(
                    elementContextViewModel, elementContextViewModel.EntityId, contextViewModel.DynamicDocumentTemplateId, contextViewModel.StereotypeOfDynamicDocumentTemplate, null);

            if (dynamicViewModelCommand == null)
            {
                ErrorProvider.Instance.AddError(new System.Exception(LocalizationService.Localize("ViewGroupCommandItem_CannotExecuteException")));
                return;
            }
            
            dynamicViewModelCommand.Execute(elementContextViewModel, contextView);
        }
        
        private void ExecuteCommandWithExtension(ViewGroupCommandItemViewModel contextViewModel,
            EntityContextViewModel elementContextViewModel, object contextView)
        {
            if (!TryGetDynamicCommandExtension(contextViewModel, out IGenericDynamicRunExtensionConfigurableCommand genericDynamicRunExtensionConfigurableCommand))
            {
                return;
            }
            
            // The item's Name goes along with the extension id.
            DynamicViewModelCommand dynamicViewModelCommand = genericDynamicRunExtensionConfigurableCommand.GetExtensionCommand(
                    elementContextViewModel, elementContextViewModel.EntityId, contextViewModel.ExtensionId, contextViewModel.Name);

            if (dynamicViewModelCommand == null)
            {
                ErrorProvider.Instance.AddError(new System.Exception(LocalizationService.Localize("ViewGroupCommandItem_CannotExecuteException")));
                return;
            }
            
            dynamicViewModelCommand.Execute(elementContextViewModel, contextView);
        }
        
        private void ExecuteCommandWithConfigurableAiAssistant(ViewGroupCommandItemViewModel contextViewModel,
            EntityContextViewModel elementContextViewModel, object contextView)
        {
            if (!TryGetDynamicCommandExtension(contextViewModel, out IGenericDynamicAiAssistantConfigurableCommand genericDynamicAiAssistantConfigurableCommand))
            {
                return;
            }
            
            // Mirrors the extension branch, using the AI assistant id and the item's Name.
            DynamicViewModelCommand dynamicViewModelCommand = genericDynamicAiAssistantConfigurableCommand.GetConfigurableAiAssistantCommand(
                    elementContextViewModel, elementContextViewModel.EntityId, contextViewModel.ConfigurableAiAssistantId, contextViewModel.Name);

            if (dynamicViewModelCommand == null)
            {
                ErrorProvider.Instance.AddError(new System.Exception(LocalizationService.Localize("ViewGroupCommandItem_CannotExecuteException")));
                return;
            }
            
            dynamicViewModelCommand.Execute(elementContextViewModel, contextView);
        }

        private void ExecuteGenericConfigurableCommand(ViewGroupCommandItemViewModel contextViewModel,
            EntityContextViewModel elementContextViewModel, object contextView)
        {
            // Unlike the dynamic branches, this error message is not localized.
            if (!ViewGroupCommandItemHelper.TryGetConfigurableCommand(contextViewModel, out IGenericConfigurableCommand genericConfigurableCommand))
            {
                ErrorProvider.Instance.AddError(new System.Exception("Command not found."));
                return;
            }
            
            genericConfigurableCommand.Execute(elementContextViewModel, contextView);
        }

        private bool CanExecuteCommandWithForm(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (contextViewModel.ReferencedFormFormExecutionKind == FormExecutionKind.UseFormExecutionKindFlagOfClient)
            {
                return false;
            }
            
            // Forms require create access on the context element, while queries and templates need
            // read access and extensions and assistants need list access.
            return contextViewModel.CommandContextElementId.HasCreateAccessKind();
        }
        
        private bool CanExecuteCommandWithDynamicHierarchicalQuery(ViewGroupCommandItemViewModel contextViewModel)
        {
            // A blank stereotype disables the item even when the element is readable.
            if (string.IsNullOrWhiteSpace(contextViewModel.StereotypeOfDynamicHierarchicalQuery))
            {
                return false;
            }

            return contextViewModel.CommandContextElementId.HasReadAccessKind();
        }
        
        private bool CanExecuteCommandWithDynamicDocumentTemplate(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (string.IsNullOrWhiteSpace(contextViewModel.StereotypeOfDynamicDocumentTemplate))
            {
                return false;
            }

            return contextViewModel.CommandContextElementId.HasReadAccessKind();
        }
        
        private bool CanExecuteCommandWithExtension(ViewGroupCommandItemViewModel contextViewModel)
        {
            // Extensions and AI assistants only require list access on the element.
            return contextViewModel.CommandContextElementId.HasListAccessKind();
        }
        
        private bool CanExecuteCommandWithConfigurableAiAssistant(ViewGroupCommandItemViewModel contextViewModel)
        {
            return contextViewModel.CommandContextElementId.HasListAccessKind();
        }

        private bool CanExecuteGenericConfigurableCommand(ViewGroupCommandItemViewModel contextViewModel)
        {
            if (!ViewGroupCommandItemHelper.TryGetConfigurableCommand(contextViewModel, out IGenericConfigurableCommand genericConfigurableCommand))
            {
                return false;
            }

            // The resolved command's own required-access attribute decides the check;
            // AccessKind.None skips it.
            AccessKind accessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(genericConfigurableCommand);
            if (accessKind != AccessKind.None &&
                !contextViewModel.CommandContextElementId.HasAccessKind(accessKind, true))
            {
                return false;
            }
            
            // A separate context is built here, so CanExecute does not share state with the
            // context that Execute creates.
            var elementContextViewModel = new EntityContextViewModel();
            elementContextViewModel.Init(contextViewModel.CommandContextElementId, null);
            return genericConfigurableCommand.CanExecute(elementContextViewModel);
        }
        
        private bool TryGetDynamicCommandExtension<TExtensionType>(ViewGroupCommandItemViewModel contextViewModel, out TExtensionType extension)
            where TExtensionType : IGenericDynamicViewModelCommandExtension
        {
            // The extension is resolved by CommandTypeFullName and the requested interface type. A
            // null result records a "not found" error and yields false, which every Execute branch
            // treats as a silent stop.
            extension = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtension<TExtensionType>(contextViewModel.CommandTypeFullName);
            if (extension != null)
            {
                return true;
            }
            
            ErrorProvider.Instance.AddError(new System.Exception($"Command {contextViewModel.CommandTypeFullName} not found."));
            return false;
        }
    }
}
