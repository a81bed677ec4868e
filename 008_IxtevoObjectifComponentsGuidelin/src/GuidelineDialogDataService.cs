/*
 * Maps a Guideline entity to and from the dialog's view data. Reading copies the name, the
 * filtered chapters and an owner id. Writing stores the name, saves the guideline and then saves
 * its chapter list through the view data service factory. The two-argument CreateEntity builds a
 * new guideline under a project, organization or element parent, unwrapping an entity wrapper by
 * recursion. The three-argument overload then adds the global Guideline stereotype and an empty
 * name.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
    using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// The view data service for the Guideline entity in the dialog.
    /// </summary>
    public class GuidelineDialogDataService : EntityViewDataServiceBase<GuidelineDialogData, Guideline>
    {
        #region Overrides of EntityViewDataServiceBase<GuidelineDialogData,Guideline>

        protected override void CopyFromEntity(RiaSession session, GuidelineDialogData resultViewData, object parentEntity, Guideline sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildNumbers = null;
                // Grandchild counts are looked up only at the top level; at any other depth null
                // is passed on to the chapter query.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildNumbers = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                var chapters = GetItems(session, sourceEntity.Chapters, "Chapters", filter);
                resultViewData.Chapters = ViewDataServiceFactory.QueryViewDataCollection<GuidelineChapterViewData>(session, chapters, depth, filter, grandChildNumbers);

                // A project owner wins over an organization when both are set; with neither,
                // OwnerEntityId keeps whatever value it already had.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                else if (sourceEntity.Organization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Organization);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override Guideline CreateEntity(RiaSession session, object parentEntity, GuidelineDialogData sourceViewData)
        {
            // Delegates to the two-argument overload, so the owner link is chosen by the parent's
            // type before the stereotype and name are filled in.
            var entity = CreateEntity(session, parentEntity);
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(Guideline));
            entity.Name = string.Empty;
            return entity;
        }

        protected override void CopyToEntity(RiaSession session, Guideline targetEntity, GuidelineDialogData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The guideline goes to SaveOrUpdate before its chapter list is saved against it.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Chapters, sourceViewData.Chapters);
        }

        protected override Guideline CreateEntity(RiaSession session, object parentEntity)
        {
            Guideline entity = null;

            if (parentEntity is Project)
            {
                var guideline = (Project)parentEntity;
                entity = new Guideline(session) { Project = guideline };
            }
            else if (parentEntity is Organization)
            {
                var guideline = (Organization)parentEntity;
                entity = new Guideline(session) { Organization = guideline };
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                entity = new Guideline(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Stays null when the parent matches none of the branches.
            return entity;
        }

        #endregion
    }
}
