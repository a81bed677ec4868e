/*
 * String values for the expand option when reading a work item type: behaviors, layout, none or
 * states.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants
{
  public static class GetWorkItemTypeExpand
  {
    public static string Behaviors = "behaviors";
    public static string Layout = "layout";
    public static string None = "none";
    public static string States = "states";
  }
}
