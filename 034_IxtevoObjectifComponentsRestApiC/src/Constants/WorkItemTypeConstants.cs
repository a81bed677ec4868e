using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants
{
  /// <summary>
  /// Decides which work item types are left out of mapping. The test types are always hidden unless
  /// the type is custom.
  /// </summary>
  public static class WorkItemTypeConstants
  {
    public static bool IsHiddenWorkItemTypeForMapping(string referenceName, CustomizationType customizationType)
    {
      if (customizationType == CustomizationType.Custom)
      {
        return false;
      }

      // Test stuff is not partially supported, assuming this is similar for all the
      // test related work items

      switch (referenceName)
      {
        case ("Microsoft.VSTS.WorkItemTypes.TestCase"):
        case ("Microsoft.VSTS.WorkItemTypes.TestPlan"):
        case ("Microsoft.VSTS.WorkItemTypes.TestSuite"):
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// This overload matches on display names and does not check the customization type, so a
    /// custom type named "Test Case" is still hidden.
    /// </summary>
    public static bool IsHiddenWorkItemTypeForMapping(string simpleName)
    {
      // Test stuff is not partially supported, assuming this is similar for all the
      // test related work items

      switch (simpleName)
      {
        case ("Test Case"):
        case ("Test Plan"):
        case ("Test Suite"):
          return true;
        default:
          return false;
      }
    }
  }

}
