/*
 * Fills stereotype view data for a project context with the super-stereotype id, full hierarchy,
 * name, icon and owner. The owner id comes from the stereotype's organization, else from its
 * project. With no stereotype at all, it comes from the parent entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
   #region Class: ProjectContextStereoTypeViewDataService

   /// <summary>
   /// Responsible for mapping instances between Entity and ViewData objects.
   /// </summary>
   public class ProjectContextStereoTypeViewDataService :
       EntityViewDataServiceBase<ProjectContextStereoTypeViewData, IStereoType>
   {
      protected override void CopyFromEntity(RiaSession session, ProjectContextStereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth,
                                                  IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            // SuperStereoTypeId is null when there is no super stereotype; the hierarchy comes
            // from the GetStereoTypeHierarchy extension using the session.
            resultViewData.SuperStereoTypeId = sourceEntity.SuperStereotype != null ? EntityService.GetEntityId(session, sourceEntity.SuperStereotype) : null;
            resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
         }

         if (sourceEntity != null)
         {
            resultViewData.Name = sourceEntity.Name;
            resultViewData.Icon = sourceEntity.Icon;


            // The organization wins when both parents are set; with neither, OwnerEntityId is left
            // untouched.
            if (sourceEntity.ParentAsOrganization != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
            }
            else if (sourceEntity.ParentAsProject != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
            }
         }
         else if (parentEntity != null)
         {
            // With no stereotype, the owner is taken from the parent entity.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }
   }
   #endregion
}
