/*
 * Recognizes an application string as one of two constant names.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants
{
    public static class RestApiApplicationConstants
    {
        public const string Application_Jira = "Jira";
        public const string Application_AzureDevOps = "Azure DevOps";

        /// <summary>
        /// Null, empty or whitespace counts as Jira, as does an exact, case-sensitive
        /// Application_Jira match.
        /// </summary>
        public static bool IsJiraConfiguration( string application ) => string.IsNullOrWhiteSpace( application ) || application == Application_Jira;

        /// <summary>
        /// Matches exactly only, so "azure devops" returns false.
        /// </summary>
        public static bool IsAzureDevOpsConfiguration( string application ) => application == Application_AzureDevOps;
    }
}
