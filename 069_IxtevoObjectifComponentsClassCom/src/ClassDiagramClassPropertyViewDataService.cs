using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
   /// <summary>
   /// This is the view data service used to transport attribute entities
   /// </summary>
   public class ClassDiagramClassPropertyViewDataService : EntityViewDataServiceBase<ClassDiagramClassPropertyViewData, IClassProperty>
   {
      /// <summary>
      /// Copies the information from the attribute entity to the attribute view data
      /// </summary>
      /// <param name="session">The current session</param>
      /// <param name="resultViewData">Resulting view data</param>
      /// <param name="sourceEntity">Source attribute entity</param>
      /// <param name="parentEntity">Entity owning the attribute, if applicable</param>
      /// <param name="entityType">The type being serialized</param>
      /// <param name="depth">The depth of the serialization</param>
      /// <param name="filter">A serverside filter for the serialization</param>
      protected override void CopyFromEntity(RiaSession session, ClassDiagramClassPropertyViewData resultViewData, object parentEntity, IClassProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // Only a property without a type entity takes its type name from the "Type" named code;
         // when a type entity exists, the name is set from it further down.
         if (sourceEntity != null && sourceEntity.Type == null)
         {
            // GetTypeName throws when the property has neither a type entity nor a "Type" named
            // code.
            resultViewData.TypeName = GetTypeName(sourceEntity);
         }

         if (sourceEntity != null)
         {
            //Name
            resultViewData.Name = sourceEntity.Name;
            //Technical type
            resultViewData.TechnicalName = sourceEntity.TechnicalName;

            //Implemented Second Association
            if (sourceEntity.ImplementedSecondAssociation != null)
            {
               resultViewData.ImplementedSecondAssociationId = EntityService.GetEntityId(session, sourceEntity.ImplementedSecondAssociation);
            }
            //ImplementedContainerAggregation
            if (sourceEntity.ImplementedContainerAggregation != null)
            {
               resultViewData.ImplementedContainerAggregationId = EntityService.GetEntityId(session, sourceEntity.ImplementedContainerAggregation);
            }
            //Implemented First Association
            if (sourceEntity.ImplementedFirstAssociation != null)
            {
               resultViewData.ImplementedFirstAssociationId = EntityService.GetEntityId(session, sourceEntity.ImplementedFirstAssociation);
            }

            //Type of attribute
            if (sourceEntity.Type != null)
            {
               resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
               resultViewData.TypeName = sourceEntity.Type.Name;
            }

            //ImplementedPartAggregation
            if (sourceEntity.ImplementedPartAggregation != null)
            {
               resultViewData.ImplementedPartAggregationId = EntityService.GetEntityId(session, sourceEntity.ImplementedPartAggregation);
            }

            //Owner Entity (class)
            if (sourceEntity.Owner != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
         }
         else if (parentEntity != null)
         {  //New attribute within class (possible also attribute of aggregation)
            // With no source entity only the owner id is filled, taken from the parent passed in,
            // for a property still to be created.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      private string GetTypeName(IClassProperty sourceEntity)
      {
         if (sourceEntity.Type != null)
         {
            return sourceEntity.Type.TechnicalName;
         }
         // Falls back to the raw code text stored under "Type" when no type entity is linked.
         INamedCode namedCode = sourceEntity.GetNamedCode("Type");
         if (namedCode != null)
         {
            return namedCode.String;
         }
         throw new Exception("_MESSAGE_|ClassComponent_Exceptions_NoTypeNameFound");
      }

      /// <summary>
      /// Copies the information of the attribute view data to the attribute entity
      /// </summary>
      /// <param name="session">the current session</param>
      /// <param name="targetEntity">Resulting attribute entity</param>
      /// <param name="sourceViewData">Original attribute view</param>
      protected override void CopyToEntity(RiaSession session, IClassProperty targetEntity, ClassDiagramClassPropertyViewData sourceViewData)
      {
         // This must run before Type is overwritten below, since it compares the stored type with
         // the requested one.
         UpdateTechnicalPart(targetEntity, sourceViewData, session);

         targetEntity.Name = sourceViewData.Name;
         targetEntity.Type = EntityService.QueryEntity<IType>(session, sourceViewData.TypeId);
         targetEntity.TechnicalName = sourceViewData.TechnicalName;
         targetEntity.ImplementedContainerAggregation = EntityService.QueryEntity<IAggregation>(session, sourceViewData.ImplementedContainerAggregationId);
         targetEntity.ImplementedPartAggregation = EntityService.QueryEntity<IAggregation>(session, sourceViewData.ImplementedPartAggregationId);
         targetEntity.ImplementedSecondAssociation = EntityService.QueryEntity<IAssociation>(session, sourceViewData.ImplementedSecondAssociationId);
         targetEntity.ImplementedFirstAssociation = EntityService.QueryEntity<IAssociation>(session, sourceViewData.ImplementedFirstAssociationId);
         session.SaveOrUpdate(targetEntity);
      }

      private void UpdateTechnicalPart(IClassProperty targetEntity, ClassDiagramClassPropertyViewData sourceViewData, RiaSession session)
      {
         string technicalNamePart;
         if (sourceViewData.TypeId != null)
         {
            IType typeEntity = EntityService.QueryEntity<IType>(session, sourceViewData.TypeId);
            // If the type is unchanged the declaration is left as it is, even when the names
            // changed.
            if (targetEntity.Type == typeEntity)
            {
               //Type unchanged, nothing to update
               return;
            }
            technicalNamePart = typeEntity?.TechnicalName;
         }
         else
         {
            technicalNamePart = sourceViewData.TypeName;
         }
         if (technicalNamePart != null)
         {
            // Builds a declaration, e.g. "private int Count" for type technical name "int" and
            // technical name "Count".
            string description = String.Format("{0} {1} {2}", "private", technicalNamePart, sourceViewData.TechnicalName);

            // Unlike the attribute service, an undefined language is passed on as it stands rather
            // than being replaced by the modeling language.
            string languageElementBelongsTo = targetEntity.GetAssignedLanguage();
            LCServer.UpdateTechnicalPart(targetEntity, session, sourceViewData.Name, description, languageElementBelongsTo, false);
         }
      }

      /// <summary>
      /// Creates a new attribute entity (without owner)
      /// </summary>
      /// <param name="session">The current session</param>
      /// <param name="parentEntity">The owner not set in this overload</param>
      /// <param name="sourceViewData">The attribute view data to create an entity</param>
      /// <returns>The new attribute instance</returns>
      protected override IClassProperty CreateEntity(RiaSession session, object parentEntity, ClassDiagramClassPropertyViewData sourceViewData)
      {
         IClassProperty entity = CreateEntity(session, parentEntity);
         // use "Property" StereoType
         entity.StereoType = session.GetProject().GetStereoTypeByName(session, "Property");
         return entity;
      }

      /// <summary>
      /// The following entity factory methods will be filled fully or partially in by the
      /// minigenerator.
      /// The purpose of this method is to move the instance to the correct session for the
      /// method.
      /// </summary>
      protected override IClassProperty CreateEntity(RiaSession session, object parentEntity)
      {
         IClassProperty entity = null;
         // IClass is tested before IElement, so a class parent sets Parent rather than adding to
         // owned elements.
         if (parentEntity is IClass)
         {
            IClass classEntity = (IClass)parentEntity;
            entity = new IClassProperty();
            entity.Parent = classEntity;
         }
         else if (parentEntity is IElement)
         {
            IElement element = (IElement)parentEntity;
            entity = new IClassProperty();
            element.AddItemToOwnedElements(entity);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapper is unwrapped and the call repeats; any other non-null parent leaves the
            // result null, and a null parent throws on GetType().
            entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return entity;
      }
   }
}
