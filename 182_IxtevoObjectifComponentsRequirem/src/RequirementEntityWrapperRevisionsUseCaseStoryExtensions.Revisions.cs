/*
 * Adds a revision-side extension to UseCaseStoryRevision that lists the use case slice story
 * relationships attached to a story in that revision. It walks the story's Clients, keeps the
 * dependency revisions whose subtype name is UseCaseSliceStoryRshp, and wraps each one in a
 * UseCaseSliceStoryRshpRevision bound to the given session.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>This uses case story extension can be used for revision access.
    /// It provides read only access to a use case story. Changes to the instance will not be persisted.</summary>
    [EntityWrapperExtension(typeof(UseCaseStoryRevision))]
    public static class RequirementEntityWrapperRevisionsUseCaseStoryExt
    {
        [SubsetsAttribute(typeof(IElementRevision), "Clients")]
        [ExtensionMethodWrapperType(typeof(UseCaseSliceStoryRshpRevision))]
        public static IList<UseCaseSliceStoryRshpRevision> GetUseCaseSliceStoryRshps(this UseCaseStoryRevision useCaseStoryRevision, RiaSession session)
        {
            // A fresh list is returned on each call, and it is empty when no client matches.
            IList<UseCaseSliceStoryRshpRevision> useCaseSliceStoryRshpRevisions = new List<UseCaseSliceStoryRshpRevision>();
            // OfType skips clients that are not dependency revisions, and the exact subtype-name
            // match keeps only slice story relationships.
            foreach (IDomainDependencyRevision useCaseSliceStoryRshpRevision in useCaseStoryRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp"))
            {
                useCaseSliceStoryRshpRevisions.Add(new UseCaseSliceStoryRshpRevision(session, useCaseSliceStoryRshpRevision));
            }
            return useCaseSliceStoryRshpRevisions;
        }
    }
}
