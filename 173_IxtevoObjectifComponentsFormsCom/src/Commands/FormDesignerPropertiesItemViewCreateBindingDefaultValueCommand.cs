using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, creating a property item binding in the form designer properties item.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1300)]
    public class FormDesignerPropertiesItemViewCreateBindingDefaultValueCommand : ViewModelCommand<FormDesignerPropertiesItemViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="contextView">The view that the command is operating on.</param>
        public override void Execute(FormDesignerPropertiesItemViewModel contextViewModel, object contextView)
        {
            // Only defaultable bound properties with a known type name get a default.
            if (contextViewModel == null || !contextViewModel.IsDefaultableBoundProperty || string.IsNullOrEmpty(contextViewModel.TypeName))
            {
                return;
            }

            contextViewModel.IsBindingDefaultValueSet = true;
            contextViewModel.BindingDefaultValue = this.GetDefault(contextViewModel.TypeName);
        }

        private object GetDefault(string typeFullName)
        {
            // Type.GetType resolves only names it can find from here, so a type it cannot resolve
            // gives null and thus a null default.
            Type type = Type.GetType(typeFullName);
            if (type == typeof(string))
            {
                // Strings default to an empty string rather than null.
                return string.Empty;
            }

            // Non-nullable value types get their zero value, for example 0 for an int or false for
            // a bool; Nullable<T>, reference types and unresolved types get null.
            if (type != null && type.IsValueType && Nullable.GetUnderlyingType(type) == null)
            {
                return Activator.CreateInstance(type);
            }

            return null;
        }

        /// <summary>
        /// Determines whether the command can be executed in its current state and in the specified context.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            // Requires a property-sourced value in a designer that is not read-only.
            return contextViewModel != null 
                   && contextViewModel.ValueSource.HasFlag(ValueSourceKind.Property) 
                   && contextViewModel.IsDefaultableBoundProperty 
                   && !contextViewModel.IsDesignerReadOnly;
        }
    }
}
