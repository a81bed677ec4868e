/*
 * Gathers the names of subset relation properties as string constants so that code can refer to
 * these properties without repeating literals. Each value equals its field name.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Constants
{
public static class SubsetsPropertyName {
    /// <summary>
    /// These are const, so their values are copied into calling assemblies at compile time. Any
    /// caller must be rebuilt before it sees a changed value.
    /// </summary>
    public const string ChildDiagramElements = "ChildDiagramElements";

    public const string ClientElement = "ClientElement";

    public const string Clients = "Clients";

    public const string Dependencies = "Dependencies";

    public const string DiagramElements = "DiagramElements";

    public const string DomainElements = "DomainElements";

    public const string FollowingSharedParts = "FollowingSharedParts";

    public const string MultiEdge = "MultiEdge";

    public const string OwnedElements = "OwnedElements";

    public const string Owner = "Owner";

    public const string PreviousSharedPart = "PreviousSharedPart";

    public const string ReferencedElement = "ReferencedElement";

    public const string SemanticElement = "SemanticElement";

    public const string ServerElement = "ServerElement";

    public const string Servers = "Servers";

    public const string TopmostSharedPart = "TopmostSharedPart";

    public const string UniqueParts = "UniqueParts";
}
}
