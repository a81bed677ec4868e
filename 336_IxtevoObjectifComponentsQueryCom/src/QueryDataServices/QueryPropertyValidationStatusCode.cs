/*
 * Results of validating query properties: Ok is 0, and codes 1 to 6 report a missing instance,
 * empty property lists, duplicates or a reserved name.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryDataServices
{
    public enum QueryPropertyValidationStatusCode
    {
        Ok = 0,
        QueryInstanceNotFound = 1,
        QueryInstanceHasNoProperties = 2,
        QueryInstancePropertyDuplicated = 3,
        QueryInstancePropertyUsesReservedName = 4,
        DetailInstanceHasNoProperties = 5,
        DetailInstancePropertyDuplicated = 6
    }
}
