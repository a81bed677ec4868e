/*
 * Represents one recorded state of a use case story and gathers the flow relationships tied to it
 * at a chosen revision point. Two queries are used: one matches relationship rows whose Owner
 * column holds this story's id, and the other matches rows whose ClientElement column does. Each
 * query is offered as a property that reads ContextRevisionPointId and as a Get method that takes
 * the point. Every one drops Delete revisions, stamps the survivors with the point used, and
 * returns them read-only. The owning use case is resolved in the same on-demand way.
 */
using NHibernate;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(UseCaseStory))]
    public class UseCaseStoryRevision : IElementRevision
    {
        #region Fields

        private long _useCaseStoryRevisionPointId;
        /// <summary>
        /// Id of the story entity, which the relationship queries below match against the Owner or
        /// ClientElement column.
        /// </summary>
        private long _useCaseStoryId;
        private string _note;

        #endregion

        #region Public Properties

        public virtual long UseCaseStoryRevisionPointId => _useCaseStoryRevisionPointId;

        public virtual long UseCaseStoryId => _useCaseStoryId;

        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<UseCaseFlowRshpRevision> ChildUseCaseFlowRshps
        {
            get
            {
                // Matches UseCaseFlowRshpRevision rows whose Owner is this story, as they stand at
                // ContextRevisionPointId.
                IList<UseCaseFlowRshpRevision> childUseCaseFlowRshps = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseFlowRshpRevision>(_session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpId", "UseCaseFlowRshpRevisionPointId", "Owner", _useCaseStoryId, ContextRevisionPointId);

                IList<UseCaseFlowRshpRevision> useCaseFlowRshps = new List<UseCaseFlowRshpRevision>();

                // Revisions whose kind is Delete are skipped, so a relationship removed by that
                // point does not appear. For example, three rows with one Delete give two items,
                // and no rows give an empty collection.
                foreach (UseCaseFlowRshpRevision ucfr in childUseCaseFlowRshps.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    // Stamping the point lets each returned relationship resolve its own story and
                    // flow at the same revision point as this story.
                    ucfr.ContextRevisionPointId = ContextRevisionPointId;
                    useCaseFlowRshps.Add(ucfr);
                }
                return new ReadOnlyCollection<UseCaseFlowRshpRevision>(useCaseFlowRshps);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IUseCaseRevision UseCase => RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", _owner, ContextRevisionPointId);
        public virtual IUseCaseRevision GetUseCase(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", _owner, contextRevisionPointId);

        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<UseCaseFlowRshpRevision> UseCaseFlowRshps
        {
            get
            {
                // Same as the children query but matches the ClientElement column, so it finds
                // relationships in which this story is the client rather than the owner.
                IList<UseCaseFlowRshpRevision> dependants = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseFlowRshpRevision>(_session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpId", "UseCaseFlowRshpRevisionPointId", "ClientElement", _useCaseStoryId, ContextRevisionPointId);

                IList<UseCaseFlowRshpRevision> useCaseFlowRshps = new List<UseCaseFlowRshpRevision>();

                foreach (UseCaseFlowRshpRevision dr in dependants.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    dr.ContextRevisionPointId = ContextRevisionPointId;
                    useCaseFlowRshps.Add(dr);
                }
                return new ReadOnlyCollection<UseCaseFlowRshpRevision>(useCaseFlowRshps);
            }
        }

        /// <summary>
        /// Explicit-point form of ChildUseCaseFlowRshps: the given point is used both for the query
        /// and for stamping the results, and ContextRevisionPointId is neither read nor changed.
        /// </summary>
        public virtual ReadOnlyCollection<UseCaseFlowRshpRevision> GetChildUseCaseFlowRshps(long contextRevisionPointId)
        {
            IList<UseCaseFlowRshpRevision> childUseCaseFlowRshps = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseFlowRshpRevision>(_session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpId", "UseCaseFlowRshpRevisionPointId", "Owner", _useCaseStoryId, contextRevisionPointId);

            IList<UseCaseFlowRshpRevision> useCaseFlowRshps = new List<UseCaseFlowRshpRevision>();

            foreach (UseCaseFlowRshpRevision ucfr in childUseCaseFlowRshps.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                ucfr.ContextRevisionPointId = contextRevisionPointId;
                useCaseFlowRshps.Add(ucfr);
            }
            return new ReadOnlyCollection<UseCaseFlowRshpRevision>(useCaseFlowRshps);
        }

        /// <summary>
        /// Explicit-point form of UseCaseFlowRshps, with the same filtering and stamping, keyed on
        /// ClientElement.
        /// </summary>
        public virtual ReadOnlyCollection<UseCaseFlowRshpRevision> GetUseCaseFlowRshps(long contextRevisionPointId)
        {
            IList<UseCaseFlowRshpRevision> dependants = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseFlowRshpRevision>(_session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpId", "UseCaseFlowRshpRevisionPointId", "ClientElement", _useCaseStoryId, contextRevisionPointId);

            IList<UseCaseFlowRshpRevision> useCaseFlowRshps = new List<UseCaseFlowRshpRevision>();

            foreach (UseCaseFlowRshpRevision dr in dependants.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                dr.ContextRevisionPointId = contextRevisionPointId;
                useCaseFlowRshps.Add(dr);
            }
            return new ReadOnlyCollection<UseCaseFlowRshpRevision>(useCaseFlowRshps);
        }

        /// <summary>
        /// Rich text held as a string, and the attribute marks its format as RTF.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note => _note;
        #endregion
    }
}
