/*
 * Maps a property entity to and from its dialog view data and creates new property entities.
 * Reading copies the string, bool and long values and the id and name of any referenced enum value
 * and element. The owner id comes from Parent, else from the property type this property is the
 * default of, else from parentEntity. Writing sets the scalar values, then settles the enum value
 * and then the element reference, and saves the property last. A new property is attached either
 * to an element's property list or to a property type as its default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
   [Export]
   public class DialogUserPropertyViewDataService : EntityViewDataServiceBase<DialogUserPropertyViewData, IProperty>
   {
      protected override void CopyFromEntity(RiaSession session, DialogUserPropertyViewData resultViewData, Object parentEntity, IProperty sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            resultViewData.ValueAsString = sourceEntity.ValueAsString;
            resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
            resultViewData.ValueAsLong = sourceEntity.ValueAsLong;
            if (sourceEntity.ValueAsEnumValue != null)
            {
               resultViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, sourceEntity.ValueAsEnumValue);
               resultViewData.ValueAsEnumValueName = sourceEntity.ValueAsEnumValue.Name;
            }
            if (sourceEntity.ValueAsReference != null)
            {
               resultViewData.ValueAsReferenceId = EntityService.GetEntityId(session, sourceEntity.ValueAsReference);
               resultViewData.ValueAsReferenceName = sourceEntity.ValueAsReference.Name;
            }
            // Owner precedence is Parent first, then PropertyTypeWhereIAmDefault; a property with
            // neither keeps OwnerEntityId unset.
            if (sourceEntity.Parent != null)
            {
               resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Parent);
            }
            else if (sourceEntity.PropertyTypeWhereIAmDefault != null)
            {
               resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.PropertyTypeWhereIAmDefault);
            }
         }
         else if (parentEntity != null)
         {
            resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
         }
      }

      protected override void CopyToEntity(RiaSession session, IProperty targetEntity, DialogUserPropertyViewData sourceViewData)
      {

         targetEntity.ValueAsString = sourceViewData.ValueAsString;
         targetEntity.ValueAsBool = sourceViewData.ValueAsBool;
         targetEntity.ValueAsLong = sourceViewData.ValueAsLong;

         // The current enum value's id, or null if there is none, is the baseline that the view
         // data's id is compared against.
         var oldValueAsEnumValueId = targetEntity.ValueAsEnumValue == null
                                        ? null : EntityService.GetEntityId(session, targetEntity.ValueAsEnumValue);

         if (sourceViewData.ValueAsEnumValueId == null) // removing reference
         {
            targetEntity.ValueAsEnumValue = null;
         }
         else if (!sourceViewData.ValueAsEnumValueId.EqualsIgnoreVersion(oldValueAsEnumValueId)) // new Reference
         {
            targetEntity.ValueAsEnumValue = EntityService.QueryEntity<IEnumPropertyTypeValue>(session, sourceViewData.ValueAsEnumValueId);
         }
         else if (oldValueAsEnumValueId == sourceViewData.ValueAsEnumValueId) // the same element is referenced
         {
            // Here the ids match ignoring version and also compare equal, so the dialog's name is
            // written onto the shared enum value entity itself, which is then saved separately.
            targetEntity.ValueAsEnumValue.Name = sourceViewData.ValueAsEnumValueName;
            session.SaveOrUpdate(targetEntity.ValueAsEnumValue);
         }
         else
         {
            // Reached when the ids matched only with version ignored; this is reported as a
            // MultiUserException of kind EntityDeleted, before the reference or the property
            // itself is saved.
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
         }

         // The same four-way decision as for the enum value, applied here to the referenced
         // element.
         var oldValueAsReferenceId = targetEntity.ValueAsReference == null
                                        ? null : EntityService.GetEntityId(session, targetEntity.ValueAsReference);

         if (sourceViewData.ValueAsReferenceId == null) // removing reference
         {
            targetEntity.ValueAsReference = null;
         }
         else if (!sourceViewData.ValueAsReferenceId.EqualsIgnoreVersion(oldValueAsReferenceId)) // new Reference
         {
            targetEntity.ValueAsReference = EntityService.QueryEntity<IElement>(session, sourceViewData.ValueAsReferenceId);
         }
         else if (oldValueAsReferenceId == sourceViewData.ValueAsReferenceId) // the same element is referenced
         {
            targetEntity.ValueAsReference.Name = sourceViewData.ValueAsReferenceName;
            session.SaveOrUpdate(targetEntity.ValueAsReference);
         }
         else
         {
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
         }

         // The property is saved only after both references were settled without an exception.
         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// IElement is tested before IPropertyType, so a parent of both kinds takes the element
      /// branch; a parent that matches no branch yields null.
      /// </summary>
      protected override IProperty CreateEntity(RiaSession session, Object parentEntity)
      {
         IProperty newEntity = null;

         if (parentEntity is IElement)
         {
            IElement owner = (IElement)parentEntity;
            newEntity = new IProperty();
            owner.AddItemToAllProperties(newEntity);
         }
         else if (parentEntity is IPropertyType)
         {
            IPropertyType owner = (IPropertyType)parentEntity;
            newEntity = new IProperty();
            // A default property is not added to any element's list; it is linked only through
            // PropertyTypeWhereIAmDefault, which CopyFromEntity later uses as the owner.
            newEntity.PropertyTypeWhereIAmDefault = owner;
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // Wrapped parents are unwrapped with GetInstance, and the call repeats on the inner
            // object.
            newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }

         return newEntity;
      }
   }
}
