/*
 * Carries the element used as the cache context and a flag. The element is null and the flag false
 * until they are set.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    public class HierarchyAccessCacheContext
    {
        public IElement CacheContext { get; set; }
        public bool CreateForContextAndHierarchy { get; set; }
    }
}
