/*
 * Resets a user property to the value the core service returns from GetDefaultValueForProperty.
 * The operation runs through the base command, and its typed values are copied onto the context
 * view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UserPropertyViewResetCommand : ExecuteCmd<UserPropertyViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CoreService";

        protected override string OperationId => "GetDefaultValueForProperty";

        public override ViewModel Execute(UserPropertyViewModel contextViewModel, bool executeAsync)
        {
            // Always runs synchronously, whatever executeAsync says, because the result is read
            // straight away. A result that is not a UserPropertyViewModel becomes null.
            UserPropertyViewModel updatedViewModel = base.Execute(contextViewModel, false) as UserPropertyViewModel;
            if (updatedViewModel is not null)
            {
                // All ten ValueAs properties are copied from the result, so no value from before
                // the reset remains.
                contextViewModel.ValueAsBool = updatedViewModel.ValueAsBool;
                contextViewModel.ValueAsByteArray = updatedViewModel.ValueAsByteArray;
                contextViewModel.ValueAsByteArrayName = updatedViewModel.ValueAsByteArrayName;
                contextViewModel.ValueAsDateTime = updatedViewModel.ValueAsDateTime;
                contextViewModel.ValueAsEnumValueId = updatedViewModel.ValueAsEnumValueId;
                contextViewModel.ValueAsLong = updatedViewModel.ValueAsLong;
                contextViewModel.ValueAsReferenceId = updatedViewModel.ValueAsReferenceId;
                contextViewModel.ValueAsReferenceName = updatedViewModel.ValueAsReferenceName;
                contextViewModel.ValueAsString = updatedViewModel.ValueAsString;
                contextViewModel.ValueAsDouble = updatedViewModel.ValueAsDouble;
            }
            else //Reset to default value
            {
                // Without a usable result, every ValueAs property is cleared to its type's
                // default, for example false, 0 or null.
                contextViewModel.ValueAsBool = default;
                contextViewModel.ValueAsByteArray = default;
                contextViewModel.ValueAsByteArrayName = default;
                contextViewModel.ValueAsDateTime = default;
                contextViewModel.ValueAsEnumValueId = default;
                contextViewModel.ValueAsLong = default;
                contextViewModel.ValueAsReferenceId = default;
                contextViewModel.ValueAsReferenceName = default;
                contextViewModel.ValueAsString = default;
                contextViewModel.ValueAsDouble = default;
            }
            // Returns the service result, which is null in the cleared case.
            return updatedViewModel;
        }
    }
}
