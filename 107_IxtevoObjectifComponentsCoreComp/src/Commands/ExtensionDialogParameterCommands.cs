/*
 * Provides three commands of the extension dialog that edit its parameter list, each requiring
 * write access. One adds a custom parameter with its name cleared and type String. One adds a
 * built-in parameter copied from the first definition not yet in use. One removes the selected
 * parameter. The last two also check CanExecute inside Execute, so calling them directly does
 * nothing when their condition fails.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ExtensionDialogAddCustomParameterCommand : ViewModelCommand<ExtensionDialogModel>
    {
        public override void Execute(ExtensionDialogModel contextViewModel, object contextView)
        {
            var newParameter = contextViewModel.CreateItemInExtensionParameters(localInitialization: true);

            // reset to giving a custom name
            newParameter.Name = null;
            // A new custom parameter always starts as a String.
            newParameter.Type = ExtensionParameterType.String;
        }
    }

    [CommandPosition(2500)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ExtensionDialogAddBuiltInParameterCommand : ViewModelCommand<ExtensionDialogModel>
    {
        public override void Execute(ExtensionDialogModel contextViewModel, object contextView)
        {
            // Without this guard, First() below would throw on an empty definition list.
            if (!CanExecute(contextViewModel)) return;

            // These are the names of built-in parameters already in the list; the query is lazy
            // and is re-read by each Contains call.
            var currentlyUsedBuiltInParameterNames = contextViewModel.ExtensionParameters.Where(p => p.IsBuiltIn).Select(p => p.Name);
            // Sorting by name makes the choice alphabetical. With definitions A, B, C and A and C
            // in use, B is chosen. When all are in use, the fallback picks A again, so a duplicate
            // is added.
            var availableParams = contextViewModel.AvailableBuiltInExtensionParameters.OrderBy(p => p.Name).ToList();
            
            // select first available one
            var def = availableParams.FirstOrDefault(p => !currentlyUsedBuiltInParameterNames.Contains(p.Name)) ?? availableParams.First();

            var newParameter = contextViewModel.CreateItemInExtensionParameters(localInitialization: true);
            
            // Every value field is copied, whatever the definition's Type.
            newParameter.IsBuiltIn = true;
            newParameter.Name = def.Name;
            newParameter.SemanticName = def.SemanticName;
            newParameter.Type = def.Type;
            newParameter.ValueAsString = def.ValueAsString;
            newParameter.ValueAsBool = def.ValueAsBool;
            newParameter.ValueAsDouble = def.ValueAsDouble;
        }

        public override bool CanExecute(ExtensionDialogModel contextViewModel)
        {
            // Stays enabled whenever any definition exists, even if all are already used.
            return contextViewModel.AvailableBuiltInExtensionParameters.Any();
        }
    }

    [CommandPosition(2600)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ExtensionDialogRemoveParameterCommand : ViewModelCommand<ExtensionDialogModel>
    {
        public override void Execute(ExtensionDialogModel contextViewModel, object contextView)
        {
            if (!CanExecute(contextViewModel)) return;

            // Removes the currently selected parameter; the guard above ensures one is selected.
            contextViewModel.RemoveItemFromExtensionParameters(contextViewModel.SelectedExtensionParameter);
        }

        public override bool CanExecute(ExtensionDialogModel contextViewModel)
        {
            return contextViewModel.SelectedExtensionParameter != null;
        }
    }
}
