/*
 * Fills project entries of the template update view with the name, the template flag, the
 * stereotype hierarchy, the template revision point id, the owner's id, and a creation time taken
 * from revision points. The time is first read from the project's first revision. The project may
 * record a source template and a revision point, and that template revision and its revision point
 * may be found. In that case their time replaces the first one. Each lookup in the chain is
 * null-checked, so a failing step keeps the earlier value.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class UpdateTemplateProjectViewDataService : EntityViewDataServiceBase<UpdateTemplateProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, UpdateTemplateProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.IsTemplate = sourceEntity.ProjectKind == ProjectKind.TemplateProject;
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                // GetFirstRevision works on the underlying NHibernate session, which is obtained
                // from the RiaSession.
                ProjectRevision firstRevision = MergeProjectService.GetFirstRevision(session.GetNHibernateSession(), sourceEntity);

                if (firstRevision != null)
                {
                    // The RevisionPoint is looked up by an EntityId built from the revision's
                    // IElementRevisionPointId converted to a string.
                    RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), firstRevision.IElementRevisionPointId.ToString(), 0L));
                    if (revisionPoint != null)
                    {
                        resultViewData.CreateRevisionDateTime = revisionPoint.Time;
                    }
                }

                // This block runs after the first-revision lookup, so a successful template lookup
                // overwrites the time set above. For example, if both chains find a revision
                // point, CreateRevisionDateTime ends up with the template revision's time.
                if (sourceEntity.SourceTemplateUuid != null)
                {
                    Project sourceTemplate = IElementExtension.QueryElement<Project>(session, sourceEntity.SourceTemplateUuid.Value);
                    if (sourceTemplate != null)
                    {
                        // Without a recorded revision point id, no template time is read, even
                        // when the template itself is found.
                        if (sourceEntity.SourceTemplateRevisionPointId != null)
                        {
                            ProjectRevision revision = sourceTemplate.GetRevisionByRevisionPointId(session, sourceEntity.SourceTemplateRevisionPointId.Value);
                            if (revision != null)
                            {
                                RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), revision.IElementRevisionPointId.ToString(), 0L));
                                if (revisionPoint != null)
                                {
                                    resultViewData.CreateRevisionDateTime = revisionPoint.Time;
                                }
                            }
                        }
                    }
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // The nullable revision point id is copied as it is, so a null stays null.
                resultViewData.SourceTemplateRevisionPointId = sourceEntity.SourceTemplateRevisionPointId;

                // set parent id
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
