/*
 * Maps a portfolio project to and from the value stream dialog view data. Reading checks that the
 * project is a portfolio, loads its contained value streams through the filter, turns them into
 * value stream view data and records the owner id; for a new item with no project, the owner comes
 * from the parent instead. Writing first unlinks projects from value streams whose project is no
 * longer listed in the view data, then saves the project, then saves the owned value stream list.
 * Creation attaches a new project to an organization, an element or the entity behind a wrapper.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogPortfolioViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogPortfolioViewData, Project>
    {
        protected override bool IgnoreVersionConflicts => true;

        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogPortfolioViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            // Only projects whose stereotype is Portfolio or derives from it may hold value
            // streams. Any other project raises an exception carrying a message key before
            // anything is written to the view data.
            if(sourceEntity != null && !sourceEntity.StereoType.IsStereotypeOrSubStereotypeOf("Portfolio"))
            {
                throw new Exception("_MESSAGE_|Exception_ValueStreamsOnlyInPortfolio");
            }

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                IEnumerable<ValueStream> valueStreamCompositions = null;

                // Grand-child counts are fetched only at depth 1 and passed to the collection
                // query; at any other depth the query receives null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                valueStreamCompositions =
                    GetItems<ValueStream>(session,
                                        sourceEntity.ContainedValueStreams,
                                        "ContainedValueStreams",
                                        filter);

                resultViewData.ContainedValueStreams = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogValueStreamViewData>(session,
                                                valueStreamCompositions,
                                                depth,
                                                filter,
                                                childCounts);

                // The owner id comes from the project's own owner when it has one; otherwise it
                // stays unset.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, CreateValueStreamsDialogPortfolioViewData sourceViewData)
        {
            var removeValueStreamProjectService = new DeleteEntityService();
            // This query is deferred, so it runs again over the view data items for each value
            // stream checked below.
            var valueStreamProjectsOnValueStreamViewDataElements =
                sourceViewData.ContainedValueStreams.Items.Where(vs => vs.ValueStreamProject != null).Select(vs => vs.ValueStreamProject);

            // remove projects from valuestreams
            foreach (var valueStream in targetEntity.ContainedValueStreams)
            {
                // A value stream loses its project link only when it has one and no listed project
                // has an entity id string equal to that project's Id as text. Value streams
                // without a project are skipped.
                if (valueStream.ValueStreamProject != null
                    && !valueStreamProjectsOnValueStreamViewDataElements.Any(vsp => vsp.EntityId.Id == valueStream.ValueStreamProject.Id.ToString())) // remove project link
                    removeValueStreamProjectService.RemoveValueStreamProject(session, valueStream, new List<Ixtevo.RiaFramework.RiaViewData.ViewData>(), new List<Filter>());
            }

            session.SaveOrUpdate(targetEntity);

            // Save owned Value Streams
            ViewDataServiceFactory.SaveOwnedEntityList(session,
                            targetEntity,
                            targetEntity.ContainedValueStreams,
                            sourceViewData.ContainedValueStreams);
        }

        /// <summary>
        /// A null parent fails both type tests and reaches parentEntity.GetType(), so callers must
        /// pass a parent. A parent of any other type yields null.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project project = null;

            if (parentEntity is Organization valueStreamOrgOwner)
            {
                project = new Project();
                project.ParentOrganization = valueStreamOrgOwner;
            }
            else if (parentEntity is IElement elementOwner)
            {
                project = new Project();
                elementOwner.AddItemToOwnedElements(project);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                project = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return project;
        }
    }
}
