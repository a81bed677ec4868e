using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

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
public class PatternEntityPlaceholderDefinitionInfo
{
    /// <summary>
    /// Keyed by string, and duplicate keys follow normal Dictionary rules: Add throws, the indexer
    /// replaces.
    /// </summary>
    private readonly IDictionary<string, PlaceholderConfigurationEntityWithPlaceholders>
        entitiesWithPlaceholders = new Dictionary<string, PlaceholderConfigurationEntityWithPlaceholders>();

    /// <summary>
    /// Keyed by IStereoType instances, so lookups use that type's equality; if it is not
    /// overridden, two objects for the same stereotype form separate keys.
    /// </summary>
    private readonly IDictionary<IStereoType, List<PlaceholderConfigurationEntityPropertyPlaceholder>>
        stereoTypeToPlaceholderProperties = new Dictionary<IStereoType,
            List<PlaceholderConfigurationEntityPropertyPlaceholder>>();

    /// <summary>
    /// We store a dictionary of the entities with placeholders
    /// to be able to look up their placeholder configuration for efficiency reasons prior
    /// to assigning the placeholder instance.
    /// </summary>
    public IDictionary<string, PlaceholderConfigurationEntityWithPlaceholders>
        AvailableEntityPlaceholders => entitiesWithPlaceholders;

    /// <summary>
    /// Exposes the live dictionary rather than a copy.
    /// </summary>
    public IDictionary<IStereoType, List<PlaceholderConfigurationEntityPropertyPlaceholder>>
        StereoTypeToPlaceholderProperties => stereoTypeToPlaceholderProperties;
}
