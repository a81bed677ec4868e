using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

// Minigenerator uses the namespace of this script (not the namespace of the interface)
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
   /// <summary>
   /// This is the viewdata service used to transport class entities
   /// </summary>
   public class ClassEventViewDataService : EntityViewDataServiceBase<ClassEventViewData, IClassEvent>
   {
      /// <summary>
      /// Copies the information from the class entity to the view data
      /// </summary>
      /// <param name="session">The current session</param>
      /// <param name="resultViewData">Resulting view data</param>
      /// <param name="sourceEntity">Source class entity</param>
      /// <param name="parentEntity">Entity owning the attribute, if applicable</param>
      /// <param name="entityType">The type being serialized</param>
      /// <param name="depth">The depth of the serialization</param>
      /// <param name="filter">A serverside filter for the serialization</param>
      protected override void CopyFromEntity(RiaSession session, ClassEventViewData resultViewData, object parentEntity, IClassEvent sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // The stereotype hierarchy is loaded only when the event has a stereotype; otherwise the
         // view data keeps its default.
         if (sourceEntity != null && sourceEntity.StereoType != null)
         {
            resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
         }

         if (sourceEntity != null)
         {
            //Name
            resultViewData.Name = sourceEntity.Name;
            //Technical name
            resultViewData.TechnicalName = sourceEntity.TechnicalName;
            //Position of element
            if (sourceEntity.ElementPosition != null)
            {
               resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
               // The position id and the position value are copied together, and only when an
               // element position exists.
               resultViewData.Position = sourceEntity.ElementPosition.Position;
            }
            //Stereo Type (IStereoType)
            if (sourceEntity.StereoType != null)
            {
               resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
               resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
            }
            //Owner Entity (package)
            if (sourceEntity.Owner != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
         }
         else if (parentEntity != null)
         {  //New attribute within class (possible also attribute of aggregation)
            // With no source entity only the owner id is set, taken from the parent the new event
            // will belong to.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }
   }
}
