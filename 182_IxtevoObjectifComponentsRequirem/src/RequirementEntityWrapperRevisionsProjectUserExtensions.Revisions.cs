/*
 * Adds a revision-side extension to ProjectUserRevision that lists the associated project user
 * dependencies attached to a project user in that revision. It walks the project user's Clients,
 * keeps the dependency revisions whose subtype name is AssociatedProjectUser, and wraps each one
 * in an AssociatedProjectUserRevision bound to the given session.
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
    /// <summary>This project user extension can be used for revision access.
    /// It provides read only access to a project user. Changes to the instance will not be persisted.</summary>
    [EntityWrapperExtension(typeof(ProjectUserRevision))]
    public static class RequirementEntityWrapperRevisionsProjectUserExt
    {
        [SubsetsAttribute(typeof(IElementRevision), "Clients")]
        [ExtensionMethodWrapperType(typeof(AssociatedProjectUserRevision))]
        public static IList<AssociatedProjectUserRevision> GetAssociatedToScheduledRequirements(this ProjectUserRevision projectUserRevision, RiaSession session)
        {
            // A new list is built on each call, and it is empty when Clients holds no matching
            // dependency.
            IList<AssociatedProjectUserRevision> associatedProjectUserRevisions = new List<AssociatedProjectUserRevision>();
            // OfType skips clients that are not dependency revisions, and the exact subtype-name
            // match drops other dependency kinds.
            foreach (IDomainDependencyRevision associatedProjectUserRevision in projectUserRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"))
            {
                associatedProjectUserRevisions.Add(new AssociatedProjectUserRevision(session, associatedProjectUserRevision));
            }
            return associatedProjectUserRevisions;
        }
    }
}
