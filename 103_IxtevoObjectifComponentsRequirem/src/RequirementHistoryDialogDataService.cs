/*
 * Turns requirement and requirements-diagram entities, and their stored revisions, into view data
 * for history dialogs and for a requirement dependency link. Each dialog service gathers a
 * revision list for its source within a wide fixed time window. It then passes that list to
 * ViewDataServiceFactory, which builds one entry per revision through the entry services further
 * down. Each entry service fills an identifier, where it has one, and nested element history data
 * from the revision's Instance. The dependency-link service works in both directions: it reads
 * link ends and stereotype into view data, writes them back to a DependsReqRship, and creates new
 * links under a Requirement, an element or a wrapped domain object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Builds the requirement history dialog either from a live Requirement or from one of its
    /// RequirementRevision snapshots, filling the name, the owner and the list of history entries.
    /// </summary>
    public class RequirementHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<RequirementHistoryDialogData, Requirement, RequirementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementHistoryDialogData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // Starts as an empty list so that, when sourceEntity is null, the factory call at the
            // end receives an empty collection instead of null.
            IEnumerable<RequirementRevision> revisions = new List<RequirementRevision>();

            if (sourceEntity != null)
            {
                // The lower and upper bounds form a wide fixed window, so any revision whose time
                // falls between them is returned for the requirement.
                revisions = RequirementRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only for a top-level query at depth 1; deeper
                // nested calls skip this lookup.
                if (depth == 1)
                {
                    EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // Owner precedence: Package wins over ParentAsPattern; when both are null,
                // OwnerEntityId is left as it was.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Package);

                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }

            // The same depth and filter are handed down, so each revision is converted by
            // RequirementHistoryEntryViewDataService with identical limits.
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<RequirementHistoryEntryViewData>(session, revisions, depth, filter);

        }
        /// <summary>
        /// Revision variant: it collects history starting from a revision snapshot through the
        /// history extension and sets only the name, never the owner.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementHistoryDialogData resultViewData, object parentEntity, RequirementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<RequirementRevision> revisions = new List<RequirementRevision>();

            if (sourceEntity != null)
            {
                revisions = RequirementRevisionHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;

            }

            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<RequirementHistoryEntryViewData>(session, revisions, depth, filter);

        }
    }

    /// <summary>
    /// Converts one RequirementRevision into a history row: its Identifier plus the element-level
    /// history data built from the revision's Instance.
    /// </summary>
    public class RequirementHistoryEntryViewDataService : RevisionViewDataServiceBase<RequirementHistoryEntryViewData, RequirementRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, RequirementHistoryEntryViewData resultViewData, object parentEntity, RequirementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // A null revision leaves the row untouched, with Identifier and
            // ElementHistoryEntryView at their defaults.
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }

        }
    }

    /// <summary>
    /// Same as the requirement entry service, but for diagram revisions, which supply no
    /// Identifier; only the element history part is filled.
    /// </summary>
    public class RequirementsDiagramHistoryEntryViewDataService : RevisionViewDataServiceBase<RequirementsDiagramHistoryEntryViewData, RequirementsDiagramRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, RequirementsDiagramHistoryEntryViewData resultViewData, object parentEntity, RequirementsDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }

        }
    }

    /// <summary>
    /// Diagram counterpart of RequirementHistoryDialogDataService, with the same owner precedence
    /// and revision window; the entries go to HistoryEntries and are built by
    /// RequirementsDiagramHistoryEntryViewDataService.
    /// </summary>
    public class RequirementsDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<RequirementsDiagramHistoryDialogData, RequirementsDiagram, RequirementsDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramHistoryDialogData resultViewData, object parentEntity, RequirementsDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<RequirementsDiagramRevision> revisions = new List<RequirementsDiagramRevision>();

            if (sourceEntity != null)
            {
                revisions = RequirementsDiagramRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // Package is checked before ParentAsPattern, so a diagram that has both reports
                // the package as its owner.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Package);

                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramHistoryEntryViewData>(session, revisions, depth, filter);

        }
        /// <summary>
        /// Starting from a diagram revision, only the name and the history list are filled;
        /// OwnerEntityId is not touched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementsDiagramHistoryDialogData resultViewData, object parentEntity, RequirementsDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<RequirementsDiagramRevision> revisions = new List<RequirementsDiagramRevision>();

            if (sourceEntity != null)
            {
                revisions = RequirementsDiagramRevisionHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;

            }

            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramHistoryEntryViewData>(session, revisions, depth, filter);

        }
    }

    /// <summary>
    /// Maps a dependency relationship between two requirements, a server end and a client end, to
    /// and from its semantic view data, and creates new relationships under a parent.
    /// </summary>
    public class RequirementDependsLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDependsLinkSemanticViewData, DependsReqRship, DependsReqRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementDependsLinkSemanticViewData resultViewData, object parentEntity, DependsReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // For a new link the stereotype id defaults to the global stereotype looked up by the
            // name "DependsReqRship", so a fresh dialog already has one selected.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("DependsReqRship"));
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // Each end is copied only when present, so a half-connected link yields view data
                // with just one id and name pair.
                if (sourceEntity.ServerRequirement != null)
                {
                    resultViewData.ServerId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ServerRequirement);
                    resultViewData.ServerRequirementName = sourceEntity.ServerRequirement.Instance.Name;
                }
                if (sourceEntity.ClientRequirement != null)
                {
                    resultViewData.ClientId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ClientRequirement);
                    resultViewData.ClientRequirementName = sourceEntity.ClientRequirement.Instance.Name;
                }
                // An existing entity's own stereotype replaces any default; when it has none,
                // StereoTypeId keeps its prior value.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Owner comes from ParentRequirement only; links parented through Instance.Parent,
                // as CreateEntity can make, leave OwnerEntityId unset here.
                if (sourceEntity.ParentRequirement != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }
        /// <summary>
        /// Revision variant mirrors the entity mapping for the ends and stereotype, but sets no
        /// owner and applies no default stereotype.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDependsLinkSemanticViewData resultViewData, object parentEntity, DependsReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.ServerRequirement != null)
                {
                    resultViewData.ServerId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ServerRequirement);
                    resultViewData.ServerRequirementName = sourceEntity.ServerRequirement.Instance.Name;
                }
                if (sourceEntity.ClientRequirement != null)
                {
                    resultViewData.ClientId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ClientRequirement);
                    resultViewData.ClientRequirementName = sourceEntity.ClientRequirement.Instance.Name;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }

        /// <summary>
        /// Writes the edited view data onto the entity and persists it with SaveOrUpdate.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DependsReqRship targetEntity, RequirementDependsLinkSemanticViewData sourceViewData)
        {
            // Query-only view data never modifies or saves the entity.
            if (sourceViewData.IsQueryOnly) return;
            // A null name becomes an empty string. This also changes the caller's view data
            // object, not just the entity.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }
            // Same default stereotype as in CopyFromEntity, so a link saved without a chosen
            // stereotype still gets the global one.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("DependsReqRship"));
            }
            targetEntity.Instance.Name = sourceViewData.Name;
            // Both ends are always reassigned from the ids in the view data, whatever QueryEntity
            // returns for them, so an id left unset by the client is written through as well.
            targetEntity.ClientRequirement = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Requirement>(session, sourceViewData.ClientId);
            targetEntity.ServerRequirement = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Requirement>(session, sourceViewData.ServerId);
            targetEntity.Instance.StereoType = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Persisting happens last, after name, ends and stereotype are all set, so the entity
            // is saved in a single consistent state.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new link attached to its parent; the type of the parent decides where the link
        /// hangs.
        /// </summary>
        protected override DependsReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            DependsReqRship result = null;
            // A Requirement parent is tested first and becomes ParentRequirement. That is the link
            // CopyFromEntity later reports as the owner.
            if (parentEntity is Requirement)
            {
                Requirement parent = (Requirement)parentEntity;
                result = new DependsReqRship(session);
                result.ParentRequirement = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new DependsReqRship(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returns null when the parent matches none of the three cases.
            return result;
        }
    }
}
