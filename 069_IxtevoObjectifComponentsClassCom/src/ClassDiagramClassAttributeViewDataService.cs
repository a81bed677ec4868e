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
   public class ClassDiagramClassAttributeViewDataService : EntityViewDataServiceBase<ClassDiagramClassAttributeViewData, IAttribute>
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
      protected override void CopyFromEntity(RiaSession session, ClassDiagramClassAttributeViewData resultViewData, object parentEntity, IAttribute sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // Only an attribute without a type entity takes its type name from the "Type" named code;
         // when a type entity exists, the name is set from it further down.
         if (sourceEntity != null && sourceEntity.Type == null)
         {
            // GetTypeName throws when the attribute has neither a type entity nor a "Type" named
            // code, so an untyped attribute without that code cannot be copied to view data.
            resultViewData.TypeName = GetTypeName(sourceEntity);
         }

         if (sourceEntity != null)
         {
            //Name
            resultViewData.Name = sourceEntity.Name;
            //Technical type
            resultViewData.TechnicalName = sourceEntity.TechnicalName;

            //Implemented First Association
            if (sourceEntity.ImplementedFirstAssociation != null)
            {
               resultViewData.ImplementedFirstAssociationId = EntityService.GetEntityId(session, sourceEntity.ImplementedFirstAssociation);
            }
            //Implemented Second Association
            if (sourceEntity.ImplementedSecondAssociation != null)
            {
               resultViewData.ImplementedSecondAssociationId = EntityService.GetEntityId(session, sourceEntity.ImplementedSecondAssociation);
            }

            //Type
            if (sourceEntity.Type != null)
            {
               // When both a type entity and a named code exist, the display name here is the
               // type's Name, not its TechnicalName.
               resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
               resultViewData.TypeName = sourceEntity.Type.Name;
            }

            //ImplementedPartAggregation
            if (sourceEntity.ImplementedPartAggregation != null)
            {
               resultViewData.ImplementedPartAggregationId = EntityService.GetEntityId(session, sourceEntity.ImplementedPartAggregation);
            }
            if (sourceEntity.ImplementedContainerAggregation != null)
            {
               resultViewData.ImplementedContainerAggregationId = EntityService.GetEntityId(session, sourceEntity.ImplementedContainerAggregation);
            }
            //Owner Entity (class)
            if (sourceEntity.Owner != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
         }
         else if (parentEntity != null)
         {  //New attribute within class (possible also attribute of aggregation)
            // With no source entity the view data describes an attribute still to be created, so
            // only the owner id is filled, taken from the parent passed in.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      private string GetTypeName(IAttribute sourceEntity)
      {
         if (sourceEntity.Type != null)
         {
            return sourceEntity.Type.TechnicalName;
         }
         // Falls back to the raw code text stored under "Type", for types that exist only as
         // written code and not as model entities.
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
      protected override void CopyToEntity(RiaSession session, IAttribute targetEntity, ClassDiagramClassAttributeViewData sourceViewData)
      {
         // This must run before Type is overwritten below, because it compares the stored type
         // with the requested one to decide whether the code declaration needs rewriting.
         UpdateTechnicalPart(targetEntity, sourceViewData, session);

         targetEntity.Name = sourceViewData.Name;
         // A null or unknown TypeId clears the type; each reference below is replaced by whatever
         // the view data holds, including null.
         targetEntity.Type = EntityService.QueryEntity<IType>(session, sourceViewData.TypeId);
         targetEntity.TechnicalName = sourceViewData.TechnicalName;
         targetEntity.ImplementedPartAggregation = EntityService.QueryEntity<IAggregation>(session, sourceViewData.ImplementedPartAggregationId);
         targetEntity.ImplementedContainerAggregation = EntityService.QueryEntity<IAggregation>(session, sourceViewData.ImplementedContainerAggregationId);
         targetEntity.ImplementedSecondAssociation = EntityService.QueryEntity<IAssociation>(session, sourceViewData.ImplementedSecondAssociationId);
         targetEntity.ImplementedFirstAssociation = EntityService.QueryEntity<IAssociation>(session, sourceViewData.ImplementedFirstAssociationId);
         session.SaveOrUpdate(targetEntity);
      }

      private void UpdateTechnicalPart(IAttribute targetEntity, ClassDiagramClassAttributeViewData sourceViewData, RiaSession session)
      {
         string technicalNamePart;
         // A TypeId means the type is a model entity; without one, the free-text TypeName from the
         // view data is used instead.
         if (sourceViewData.TypeId != null)
         {
            IType typeEntity = EntityService.QueryEntity<IType>(session, sourceViewData.TypeId);
            // If the type is unchanged the declaration is left as it is, even when Name or
            // TechnicalName changed in the same edit.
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
            // Builds a field declaration, e.g. "private string customerName" for type technical
            // name "string" and technical name "customerName".
            string description = String.Format("{0} {1} {2}", "private", technicalNamePart, sourceViewData.TechnicalName);

            string languageElementBelongsTo = targetEntity.GetAssignedLanguage();
            // An element with no assigned language gets its code written in the modeling language.
            if (languageElementBelongsTo == LANGUAGE.UNDEFINED)
            {
               languageElementBelongsTo = LANGUAGE.MODELING;
            }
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
      protected override IAttribute CreateEntity(RiaSession session, object parentEntity, ClassDiagramClassAttributeViewData sourceViewData)
      {
         // The owner is attached first, then the "Attribute" stereotype is looked up in the
         // session's project.
         IAttribute entity = CreateEntity(session, parentEntity);
         // use "Attribute" StereoType
         entity.StereoType = session.GetProject().GetStereoTypeByName(session, "Attribute");
         return entity;
      }

      /// <summary>
      /// The following entity factory methods will be filled fully or partially in by the
      /// minigenerator.
      /// The purpose of this method is to move the instance to the correct session for the
      /// method.
      /// </summary>
      protected override IAttribute CreateEntity(RiaSession session, object parentEntity)
      {
         IAttribute entity = null;
         // IClass is tested before IElement, so a class parent sets Parent rather than adding to
         // owned elements.
         if (parentEntity is IClass)
         {
            IClass classEntity = (IClass)parentEntity;
            entity = new IAttribute();
            entity.Parent = classEntity;
         }
         else if (parentEntity is IElement)
         {
            IElement element = (IElement)parentEntity;
            entity = new IAttribute();
            element.AddItemToOwnedElements(entity);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapper is unwrapped and the call repeats on the wrapped instance; any other
            // parent leaves the result null.
            entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return entity;
      }
   }
}
