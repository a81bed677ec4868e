/*
 * String values for the expand level of work item type fields; GetProjectWorkItemTypeFieldsRequest
 * takes such a string and sends it as $expand.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants
{
  public static class GetWorkItemTypeFieldsExpandLevel
  {
    public static string All = "all";
    public static string AllowedValues = "allowedValues";
    public static string DependentFields = "dependentFields";
    public static string None = "none";
  }
}
