/*
 * Names of project properties, each a string beginning with "System."; they cover the process
 * template, the team count and default team, and source control and Git settings. Callers must
 * match the names by their exact text.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants
{
  public static class ProjectPropertyConstants
  {
    public static string CurrentProcessTemplateId = "System.CurrentProcessTemplateId";
    public static string OriginalProcessTemplateId = "System.OriginalProcessTemplateId";
    public static string ProcessTemplateType = "System.ProcessTemplateType";
    public static string MSPROJ = "System.MSPROJ";
    /// <summary>
    /// This name has a space before Template, so it must be matched exactly as written.
    /// </summary>
    public static string ProcessTemplate = "System.Process Template";
    public static string TFS_TeamCount = "System.Microsoft.TeamFoundation.Team.Count";
    public static string TFS_TeamDefault = "System.Microsoft.TeamFoundation.Team.Default";
    public static string SourceControlCapabilityFlags = "System.SourceControlCapabilityFlags";
    public static string SourceControlGitEnabled = "System.SourceControlGitEnabled";
    public static string SourceControlGitPermissionsInitialized = "System.SourceControlGitPermissionsInitialized";

  }
}
