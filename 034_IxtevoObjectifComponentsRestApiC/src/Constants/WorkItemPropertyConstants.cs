using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants
{
  /// <summary>
  /// Reference names of fields that the mapping relies on.
  /// </summary>
  public static class WorkItemPropertyConstants
  {
    public const string WorkItem_Name = "System.Title";
    public const string WorkItem_Description = "System.Description";
    public const string WorkItem_State = "System.State";
    public const string WorkItem_WorkItemType = "System.WorkItemType";
    public const string WorkItem_Effort = "Microsoft.VSTS.Scheduling.Effort";

    /// <summary>
    /// Custom fields are never hidden. Among the rest, any "System." field is hidden except title,
    /// description and state. A fixed list of Microsoft.VSTS.Common date and by fields is hidden
    /// too. Example: "System.Tags" is hidden, "System.Title" is not. A null referenceName throws
    /// unless the type is Custom. The name comparisons are ordinal and case sensitive.
    /// </summary>
    public static bool IsHiddenPropertyForMapping(string referenceName, CustomizationType customizationType)
    {
      if (customizationType == CustomizationType.Custom)
      {
        return false;
      }

      if (referenceName.StartsWith("System."))
      {
        if (referenceName == WorkItem_Name ||
            referenceName == WorkItem_Description ||
            referenceName == WorkItem_State)
        {
          // These properties cannot be hidden for mapping
          // ... hiding these cause data integrity issues
          return false;
        }

        // This is one of the base "system" properties, so
        // they should really not be exposed in the mappings as
        // The hidden flag is not being returned correctly from Azure
        // when it is a system property
        return true;
      }

      switch (referenceName)
      {
        // fields are hidden, most of them readonly, but some not
        // hiding these not allowed as they are non calculated data fields
        // just no need to sync the between the two as these are
        // readonly
        case ("Microsoft.VSTS.Common.StateChangeDate"):
        case ("Microsoft.VSTS.Common.ActivatedDate"):
        case ("Microsoft.VSTS.Common.ActivatedBy"):
        case ("Microsoft.VSTS.Common.ResolvedDate"):
        case ("Microsoft.VSTS.Common.ResolvedBy"):
        case ("Microsoft.VSTS.Common.ClosedDate"):
        case ("Microsoft.VSTS.Common.ClosedBy"):
          return true;
        default:
          return false;
      }
    }
  }
}
