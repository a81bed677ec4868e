/*
 * Maps a ModelActivityElement, or a stored revision of one, onto ActivityElementViewData. For a
 * live entity it fills the stereotype hierarchy, id and name, the first refining activity diagram,
 * the derived-blocks flag and the owner id. For a new element it sets only the owner id from the
 * parent, and a revision supplies just the stereotype data and the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityElementViewDataService : EntityAndRevisionViewDataServiceBase<ActivityElementViewData, ModelActivityElement,
        ModelActivityElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityElementViewData resultViewData,
            object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);

                // Only the first refining activity diagram is exposed; when there is none,
                // RefiningActivityDiagramId is left unset.
                if (sourceEntity.GetRefiningActivityDiagram(session).Any())
                    resultViewData.RefiningActivityDiagramId =
                        EntityService.GetEntityId(session, sourceEntity.GetRefiningActivityDiagram(session).First());

                resultViewData.HasDerivedBlocks = sourceEntity.HasDerivedBlocks(session);
            }
            
            // A missing stereotype leaves StereoTypeId, StereoTypeName and the hierarchy unset,
            // while the name and owner id are still copied.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Revisions yield a reduced view with no owner id, refining diagram or derived-blocks
        /// flag, and a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            ActivityElementViewData resultViewData,
            object parentEntity, ModelActivityElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {

            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {

                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }

    }
}
