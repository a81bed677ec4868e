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
   public class DelegateViewDataService : EntityViewDataServiceBase<DelegateViewData, IDelegate>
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
      protected override void CopyFromEntity(RiaSession session, DelegateViewData resultViewData, object parentEntity, IDelegate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // The stereotype hierarchy is loaded only when the delegate has a stereotype.
         if (sourceEntity != null && sourceEntity.StereoType != null)
         {
            resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
         }

         if (sourceEntity != null)
         {
            //Name
            resultViewData.Name = sourceEntity.Name;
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
            // With no source entity only the owner id is set, taken from the parent the new
            // delegate will belong to.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      /// <summary>
      /// Method called when the extending entities of a extension point should be loaded.
      /// </summary>
      /// <param name="session">the current session</param>
      /// <param name="parentViewDataType">the view data where the extension point is located</param>
      /// <param name="extensionPointName">the name of the extension point, same as the property attribute</param>
      /// <param name="parentEntity">the entity on the extension point</param>
      /// <param name="filter">the filter as defined on the entity property</param>
      /// <returns>the extending entities, with the type property filled with the actual entity type</returns>
      public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
      {
         // Only the "AdditionalChildren" extension point of the system package view data, with a
         // package as the parent, yields delegates; every other call yields nothing.
         if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" &&
            extensionPointName == "AdditionalChildren" &&
            parentEntity is IPackage)
         {
            // The package's delegates pass through the given filter, and each one is reported as
            // DelegateViewData so the caller serializes it with that view data type.
            foreach (IDelegate item in GetItems<IDelegate>(session, ((IPackage)parentEntity).Delegates, "Delegates", filter))
            {
               yield return new KeyValuePair<object, Type>(item, typeof(DelegateViewData));
            }
         }
      }
   }
}
