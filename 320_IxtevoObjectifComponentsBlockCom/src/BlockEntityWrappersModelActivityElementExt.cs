/*
 * Extends ModelActivityElement with a lookup of the ActivityActionDerivedBlockRshp relationships
 * that point at it. The element's Clients are filtered by type and by subtype name, and each match
 * is wrapped in a new ActivityActionDerivedBlockRshp bound to the caller's session.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Extension class for ModelActivityElement.
    /// </summary>
    [EntityWrapperExtension(typeof(ModelActivityElement))]
    public static class BlockEntityWrappersModelActivityElementExt
    {
        /// <summary>
        /// Gets of collection of ActivityActionDerivedBlockRshp.
        /// </summary>
        /// <param name="modelActivityElement">The domain entity instance extended by this extension.</param>
        /// <param name="session">The RiaSession that owns this extension.</param>
        [ExtensionMethodWrapperType(typeof(ActivityActionDerivedBlockRshp))]
        [Subsets(typeof(IElement), "Clients")]
        public static IList<ActivityActionDerivedBlockRshp> GetActivityActionDerivedBlockRshps(this ModelActivityElement modelActivityElement, RiaSession session)
        {
            IList<ActivityActionDerivedBlockRshp> result = new List<ActivityActionDerivedBlockRshp>();
            // Clients that are not IDomainDependency, or whose SubtypeName differs, are skipped;
            // the matching name is the full type name that the wrapper's one-argument constructor
            // stamps on each new instance.
            foreach(IDomainDependency item in modelActivityElement.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
            {
                // The two-argument constructor throws ArgumentNullException when session is null.
                result.Add(new ActivityActionDerivedBlockRshp(session, item));
            }

            // An empty list, never null, when no client matches.
            return result;
        }
    }
}
