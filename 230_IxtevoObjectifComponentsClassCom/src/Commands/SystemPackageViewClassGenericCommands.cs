/*
 * Adds two create commands to packages, one for enumerations and one for classes, both using the
 * generic create-with-dialog flow. They differ only in dialog model, position and the type names
 * they pass. Each resolves redirection from DevianceContextEntityId with a short type name and is
 * offered on the references control. Each can execute only when the base allows it, the context
 * entity has create access, and the workspace menu permits creating that type or a sub-stereotype
 * of it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Creates an model element of type Enumeration.
    /// </summary>
    [CommandPosition( 100 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration" )]
    public class SystemPackageViewClassGenericCommandsCreateEnumerationCommand : GenericCreateViewWithDialogCmd<EnumerationDialogModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is keyed by the name Enumeration and the modifier keys, using
            // DevianceContextEntityId.
            return contextViewModel.IsCreateViewModelCommandRedirected(this.DevianceContextEntityId, "Enumeration", areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Leaves the execution mode to the base class.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, EnumerationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Also offers the command on the references control.
        /// </summary>
        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The three checks short-circuit from left to right. A null contextViewModel makes the
            // middle test null == true, which is false, so the command is disabled. For example,
            // if the base allows it and the entity has create access but the workspace menu denies
            // IEnumeration, the result is false.
            return base.CanExecute(contextViewModel) && contextViewModel?.EntityId.HasCreateAccessKind() == true &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                       "Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration");
        }
    }

    /// <summary>
    /// Creates an model element of type Class.
    /// </summary>
    [CommandPosition( 200 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass" )]
    public class SystemPackageViewClassGenericCommandsCreateClassCommand : GenericCreateViewWithDialogCmd<ClassDialogModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Uses the same redirection rule as the enumeration command, keyed by Class.
            return contextViewModel.IsCreateViewModelCommandRedirected(this.DevianceContextEntityId, "Class", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, ClassDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Uses the same three conditions as the enumeration command, with the menu check made
            // for IClass.
            return base.CanExecute(contextViewModel) && contextViewModel?.EntityId.HasCreateAccessKind() == true &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                       "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass");
        }
    }
}
