/*
 * Fills the merge-from-template dialog from a project and writes edits back to it. Reading first
 * tries the template the project was created from, preferring the name of the template revision
 * and its revision point's description and time. If that template can't be loaded, the project
 * itself stands in and its own name is shown. It then copies names, sets the owner id from the
 * project's owner or the parent, and nests template view data one level shallower. Writing copies
 * back only the two names; creation attaches a new project to an organization or owning element,
 * unwrapping wrappers first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class MergeFromTemplateDialogDataService : EntityViewDataServiceBase<MergeFromTemplateDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, MergeFromTemplateDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            Project templateProject = null;
            // Starts true so that every path that fails to load the template falls through to the
            // fallback below.
            bool isDeleted = true;
            if (sourceEntity != null && sourceEntity.SourceTemplateUuid.HasValue)
            {
                // Looks the template up by the uuid stored on the project; a null result means the
                // template is gone.
                templateProject = session.QueryElement<Project>(sourceEntity.SourceTemplateUuid.Value);
                if (templateProject != null)
                {
                    isDeleted = false;
                    resultViewData.SourceTemplateName = templateProject.Name;
                    if (sourceEntity.SourceTemplateRevisionPointId.HasValue)
                    {
                        ProjectRevision projectRevision = templateProject.GetRevisionByRevisionPointId(session, sourceEntity.SourceTemplateRevisionPointId.Value);
                        if (projectRevision != null)
                        {
                            // A matching revision overrides the template name just set, so the
                            // dialog shows the revision's name.
                            resultViewData.SourceTemplateName = projectRevision.Name;
                            // The revision point is addressed by an entity id built from the
                            // revision's point id as a string, with 0 as the last argument.
                            RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), projectRevision.IElementRevisionPointId.ToString(), 0));
                            if (revisionPoint != null)
                            {
                                resultViewData.SourceTemplateRevisionDescription = revisionPoint.Description;
                                resultViewData.SourceTemplateRevisionDateTime = revisionPoint.Time;
                            }
                        }
                    }
                }
            }

            // Reached when there is no template uuid or the template query returned null; the
            // project reloaded by its own Ouid then also becomes templateProject, so the nested
            // template data below describes this project.
            if (isDeleted && sourceEntity != null)
            {
                // Only an existing project can be loaded here.
                templateProject = session.QueryElement<Project>(sourceEntity.Ouid);
                resultViewData.SourceTemplateName = templateProject?.Name ?? string.Empty;
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are gathered only for the top level of a query, not for nested
                // loads.
                if (depth == 1)
                {
                    EntityId vdOuid = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, vdOuid);
                }

                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (templateProject != null)
            {
                // childDepth is depth minus one floored at zero, e.g. depth 2 gives 1 and depth 0
                // stays 0.
                resultViewData.ProjectTemplate = ViewDataServiceFactory.QueryViewData<ProjectTemplateViewData>(session, templateProject, childDepth, filter);
            }
        }

        /// <summary>
        /// Only ShortName and Name are written back; the template fields shown in the dialog are
        /// read-only here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, MergeFromTemplateDialogData sourceViewData)
        {
            targetEntity.ShortName = sourceViewData.ShortName;
            targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An organization parent becomes ParentOrganization, an element parent takes the project
        /// into its owned elements, and a wrapper is unwrapped and tried again; any other parent
        /// gives null.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

            if (parentEntity is Organization organization)
            {
                result = new Project
                {
                    ParentOrganization = organization
                };
            }
            else if (parentEntity is IElement element)
            {
                result = new Project();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
