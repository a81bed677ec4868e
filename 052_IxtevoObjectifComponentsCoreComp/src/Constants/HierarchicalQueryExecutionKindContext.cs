/*
 * Five string constants naming query contexts; each value equals its field name, and as const they
 * are copied into callers at compile time.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    /// <summary>
    /// Provides the possible contexts for hierarchical queries.
    /// </summary>
    public class HierarchicalQueryExecutionKindContext
    {
        public const string Artifact = "Artifact";

        public const string Activity = "Activity";

        public const string Organization = "Organization";

        public const string Package = "Package";

        public const string Project = "Project";
    }
}
