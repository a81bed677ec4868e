/*
 * Adds a lookup to FileProductRevision for the requirement attachments that point at it. The
 * method reads the file product's Clients, keeps dependency revisions of the
 * RequirementAttachRship subtype and wraps each with the caller's session. From the other side,
 * RequirementAttachRshipRevision.FileProduct resolves the server end of these same dependencies.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>
    /// Registers this class as a wrapper extension for FileProductRevision.
    /// </summary>
    [EntityWrapperExtension(typeof(FileProductRevision))]
    public static class RequirementEntityWrapperRevisionsFileProductExt
    {

        #region   child: RequirementAttachRship


        [ExtensionMethodWrapperType(typeof(RequirementAttachRshipRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (IElementRevision), "Clients")]
        public static IList<RequirementAttachRshipRevision> GetRequirementAttachRships(this FileProductRevision fileProductRevision, RiaSession session)
        {
            IList<RequirementAttachRshipRevision> requirementAttachRshipRevisions = new List<RequirementAttachRshipRevision>();

                // Non-dependency clients are skipped by OfType, and other dependency subtypes are
                // skipped by the string comparison.
                foreach (var requirementAttachRshipRevision in fileProductRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship"))
                {
                    requirementAttachRshipRevisions.Add(new RequirementAttachRshipRevision(session, requirementAttachRshipRevision));
                }
            return requirementAttachRshipRevisions;
        }
        #endregion
    }
}
