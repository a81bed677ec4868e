/*
 * Describes one property placeholder, with its display name, property kind and date flag, and the
 * entities that request it, keyed by string.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

public class EntityPropertyPlaceholderDataObject
{
    public EntityPropertyPlaceholderDataObject()
    {
        // Created up front and exposed read-only, so callers add entries to this one dictionary
        // instead of replacing it.
        RequestingEntities = new Dictionary<string, EntityPropertyPlaceholderRequestingEntityDataObject>();
    }

    public string PlaceholderDisplayName { get; set; }
    public PropertyTypeKind PropertyTypeKind { get; set; }
    public bool IsDateTime { get; set; }

    /// <summary>
    /// The dictionary does not check that a key matches the value's UniqueIdentifier; Add with an
    /// existing key throws.
    /// </summary>
    public IDictionary<string, EntityPropertyPlaceholderRequestingEntityDataObject> RequestingEntities { get; }

    public bool IsRequestedByActivity { get; set; }
}
