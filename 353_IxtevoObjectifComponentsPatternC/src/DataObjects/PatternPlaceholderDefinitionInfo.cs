using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

/// <summary>
/// Stores information about the pattern-placeholder definition and helps
/// to process the assignment of into-model-instance-to-replace placeholders.
/// It also helps to find declarations which are no longer referenced and therefore can not be reused
/// by another pattern which needs to declare the same placeholder name to create a placeholder instance of its own.
/// Note that the construction of all available TextPlaceholderDeclarations should happen as lazy
/// as possible. It gets collected only if the application of patterns
/// is to be executed or if at least process of element using a text property
/// </summary>
public class PatternPlaceholderDefinitionInfo
{
    /// <summary>
    /// Keyed by placeholder name; adding a duplicate name through Add throws, while the indexer
    /// overwrites the earlier entry.
    /// </summary>
    private readonly IDictionary<string, TextPlaceholderInfo> placeholdersDictionary =
        new Dictionary<string, TextPlaceholderInfo>();

    /// <summary>
    /// Groups text property infos under a string key; each value list is created by the caller, not
    /// here.
    /// </summary>
    private readonly IDictionary<string, IList<TextPropertyInfo>> typeProperties =
        new Dictionary<string, IList<TextPropertyInfo>>();

    /// <summary>
    /// We store a dictionary mapping placeholder name to TextPlaceholderInfo
    /// to be able to look up the declaration for efficiency reasons prior
    /// to assigning the placeholder instance.
    /// </summary>
    public IDictionary<string, TextPlaceholderInfo> PlaceholdersDictionary => placeholdersDictionary;

    /// <summary>
    /// Exposes the live dictionary, so callers change this instance's state directly.
    /// </summary>
    public IDictionary<string, IList<TextPropertyInfo>> TypeProperties => typeProperties;
}
