/*
 * Pairs an entity's identifying string with the list of property names it requests.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

public class EntityPropertyPlaceholderRequestingEntityDataObject
{
    public EntityPropertyPlaceholderRequestingEntityDataObject(string uniqueIdentifier)
    {
        UniqueIdentifier = uniqueIdentifier;
        // The list is created here and exposed read-only, so callers append to it; it does not
        // prevent duplicate names.
        Properties = new List<string>();
    }

    public string UniqueIdentifier { get; }
    public IList<string> Properties { get; }
}
