/*
 * Adds to a file product a lookup of the requirement attachment relationships that reference it,
 * found among the file's clients and returned as wrappers.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [EntityWrapperExtension(typeof(FileProduct))]
    public static class RequirementEntityWrappersFileProductExt
    {
        /// <summary>
        /// Gets the requirement attachments that point at a file product (the file is the server
        /// end, the requirement the client).
        /// </summary>
        [ExtensionMethodWrapperType(typeof(RequirementAttachRship))]
        [Subsets(typeof(IElement), "Clients")]
        public static IList<RequirementAttachRship> GetRequirementAttachRships(this FileProduct fileProduct, RiaSession session)
        {
            // Builds a fresh list on every call; a file with no matching clients yields an empty
            // list, not null.
            IList<RequirementAttachRship> result = new List<RequirementAttachRship>();
            // Keeps only dependencies whose SubtypeName equals
            // RequirementAttachRship.MappedSubTypeName; other client kinds are skipped.
            foreach (var item in fileProduct.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == RequirementAttachRship.MappedSubTypeName))
            {
                // Each wrapper uses the caller's session.
                result.Add(new RequirementAttachRship(session, item));
            }
            return result;
        }
    }
}
