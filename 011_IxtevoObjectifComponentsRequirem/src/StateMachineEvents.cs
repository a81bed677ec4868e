/*
 * Names the state machine events raised when requirements or their realize and contains
 * relationships are deleted, imported or change workload, when a source activity's scheduling kind
 * changes, when requirements are exchanged with external trackers, and when files are committed to
 * version control.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	/// <summary>
	/// The events are plain strings, so a sender and a receiver match only when they use identical
	/// text; referring to these constants keeps both sides in step.
	/// </summary>
	public class StateMachineEvents
	{
		/// <summary>
		/// C# copies const values into every assembly that uses them at compile time, so changing a
		/// string here means rebuilding those callers.
		/// </summary>
		public const string STATEMACHINE_EVENT_TARGETREQUIREMENTWORKLOADCHANGED = "TargetRequirementWorkloadChanged";
		public const string STATEMACHINE_EVENT_REALIZERELATIONSHIPDELETED = "RealizeRelationshipDeleted";
		public const string STATEMACHINE_EVENT_REQUIREMENTDELETED = "RequirementDeleted";
		public const string STATEMACHINE_EVENT_TARGETREQUIREMENTDELETED = "TargetRequirementDeleted";
		public const string STATEMACHINE_EVENT_REALIZERELATIONSHIPIMPORTED = "RealizeRelationshipImported";
		public const string STATEMACHINE_EVENT_REALIZERELATIONSHIPRELATIVEWORKLOADCHANGED = "RealizeRelationshipRelativeWorkloadChanged";
		public const string STATEMACHINE_EVENT_CONTAINSRELATIONSHIPDELETED = "ContainsRelationshipDeleted";
		public const string STATEMACHINE_EVENT_CONTAINSRELATIONSHIPIMPORTED = "ContainsRelationshipImported";
		public const string STATEMACHINE_EVENT_CONTAINSRELATIONSHIPREQUIREMENTDELETED = "ContainsRelationshipRequirementDeleted";
		public const string STATEMACHINE_EVENT_SOURCEACTIVITYSCHEDULINGKINDCHANGED = "SourceActivitySchedulingKindChanged";
		public const string STATEMACHINE_EVENT_CONTAINSRELATIONSHIPREQUIREMENTWORKLOADCHANGED = "ContainsRelationshipRequirementWorkloadChanged";
		public const string STATEMACHINE_EVENT_REQUIREMENTREFERENCESCHANGED = "RequirementReferencesChanged";
		public const string STATEMACHINE_EVENT_REQUIREMENTIMPORTEDFROMJIRA = "RequirementImportedFromJira";
		public const string STATEMACHINE_EVENT_REQUIREMENTEXPORTEDTOJIRA = "RequirementExportedToJira";
		public const string STATEMACHINE_EVENT_REQUIREMENTEXPORTEDTOAZUREDEVOPS = "RequirementExportedToAzureDevOps";
		public const string STATEMACHINE_EVENT_REQUIREMENTIMPORTEDFROMAZUREDEVOPS = "RequirementImportedFromAzureDevOps";
		public const string STATEMACHINE_EVENT_FILESCOMMITTEDTOVERSIONCONTROLSYSTEM = "FilesCommittedToVersionControlSystem";
	}
}
