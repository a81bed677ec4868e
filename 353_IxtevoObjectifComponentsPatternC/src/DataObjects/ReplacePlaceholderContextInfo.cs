using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

/// <summary>
/// Defines additional parameters for the replacement algorithm for placeholders.
/// </summary>
/// <remarks>
/// The replacement context might be initialized with all kind of constants like,
/// who is instantiating or what is executing. But also state while executing the replacement
/// algorithm might help (like collected <see cref="TextPlaceholderDeclarations"/>) and should be stored here.
///
/// It might even be subject to replacements if the replacements context is used within the iteration
/// algorithm.
/// </remarks>
internal class ReplacePlaceholderContextInfo
{
    /// <summary>
    /// All collections start empty; only the entity property flag is fixed at construction.
    /// </summary>
    public ReplacePlaceholderContextInfo(bool executeEntityPropertyLogic)
    {
        ExecuteEntityPropertyLogic = executeEntityPropertyLogic;
        // A fresh role-name context per replacement run, so collected relationships are not shared
        // between runs.
        BlockRelationshipContext = new ReplaceBlockRelationshipRoleNameContext();
        TextFieldInfos = new Dictionary<string, IList<TextPropertyInfo>>();
        IdentifierFieldInfos = new Dictionary<string, TextPropertyInfo>();
        // Keyed by a long value; entries are filled by callers during replacement.
        StereoTypeToAccessibleProperties =
            new Dictionary<long, EntityPropertyInfoCollector>();
        // Placeholder names are compared with default string equality, so names differing only in
        // case are stored separately.
        SpecialEditablePlaceholders = new HashSet<string>();
    }

    /// <summary>
    /// Defines fix whether to execute entity properties logic of entity information
    /// are not analyzable at this stage but might be in the future. Currently at the time of releasing
    /// SpecialEditablePlaceholders are analyzed to know whether there is information to be set.
    /// </summary>
    public bool ExecuteEntityPropertyLogic { get; }

    public ReplaceBlockRelationshipRoleNameContext BlockRelationshipContext { get; }

    public IDictionary<string, IList<TextPropertyInfo>> TextFieldInfos { get; }

    public IDictionary<string, TextPropertyInfo> IdentifierFieldInfos { get; }

    public IDictionary<long, EntityPropertyInfoCollector>
        StereoTypeToAccessibleProperties { get; }

    public HashSet<string> SpecialEditablePlaceholders { get; }
}
