/*
 * Maps property values between UserPropertyViewData and property entities in both directions, and
 * creates new properties under an element or a property type. Reading copies every value slot,
 * turns referenced entities into ids, and copies descriptive fields of the property's type,
 * including its accepted stereotype and hierarchy. References to project users are shown by the
 * user's full name. Writing first checks that the entity version matches the version held by the
 * view, then resolves ids back to entities, overwrites every value and saves through the session.
 * CreateEntity picks where the new property is attached from the parent's runtime type, unwrapping
 * wrapper objects recursively.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class UserPropertyViewDataService : EntityAndRevisionViewDataServiceBase<UserPropertyViewData, IProperty, IPropertyRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UserPropertyViewData resultViewData, object parentEntity, IProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The reference name comes from GetElementReferenceName, so a project user shows a
                // full name rather than the element name.
                if (sourceEntity.ValueAsReference != null)
                {
                    resultViewData.ValueAsReferenceId = EntityService.GetEntityId(session, sourceEntity.ValueAsReference);
                    resultViewData.ValueAsReferenceName = GetElementReferenceName(sourceEntity);
                }

                // Both levels are checked because a property may have no type and a type may have
                // no accepted stereotype. Either gap leaves the hierarchy fields unset.
                if (sourceEntity.PropertyType != null
                    && sourceEntity.PropertyType.AcceptedStereoType != null)
                {
                    resultViewData.AcceptedStereoTypeHierarchicalId = sourceEntity.PropertyType.AcceptedStereoType.HierarchicalSuperStereotypeId;
                    resultViewData.AcceptedStereoTypeHierarchy = sourceEntity.PropertyType.AcceptedStereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsLong = sourceEntity.ValueAsLong;
                resultViewData.ValueAsByteArray = sourceEntity.ValueAsByteArray;
                resultViewData.ValueAsByteArrayName = sourceEntity.ValueAsByteArrayName;
                resultViewData.ValueAsDateTime = sourceEntity.ValueAsDateTime;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;

                if (sourceEntity.ValueAsEnumValue != null)
                {
                    resultViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, sourceEntity.ValueAsEnumValue);
                }

                // Format, visibility, name and kind come from the property's type, not from the
                // property. With no type, these fields and PropertyTypeId stay unset.
                if (sourceEntity.PropertyType != null)
                {
                    resultViewData.ByteArrayFormat = sourceEntity.PropertyType.ByteArrayFormat;
                    resultViewData.LargeTextFormat = sourceEntity.PropertyType.LargeTextFormat;
                    resultViewData.PropertyTypeId = EntityService.GetEntityId(session, sourceEntity.PropertyType);
                    resultViewData.PropertyTypeIsHidden = sourceEntity.PropertyType.IsHidden;
                    resultViewData.PropertyTypeName = sourceEntity.PropertyType.Name;
                    resultViewData.PropertyTypetype = sourceEntity.PropertyType.Type;

                    if (sourceEntity.PropertyType.AcceptedStereoType != null)
                    {
                        resultViewData.AcceptedStereoTypeId = EntityService.GetEntityId(session, sourceEntity.PropertyType.AcceptedStereoType);
                        resultViewData.AcceptedStereoTypeName = sourceEntity.PropertyType.AcceptedStereoType.Name;
                    }
                }

                // Same owner precedence as DefaultPropertyViewDataService: the parent element
                // first, then the property type that holds this property as default, then the
                // caller's parent when there is no source.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
                else if (sourceEntity.PropertyTypeWhereIAmDefault != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PropertyTypeWhereIAmDefault);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// All values are overwritten, including those empty in the view, so the view must carry
        /// the property's full state before it is written back.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IProperty targetEntity, UserPropertyViewData sourceViewData)
        {
            // Concurrency guard: if the entity's current version differs from
            // sourceViewData.Version, a MultiUserException of kind EntityVersionConflict is thrown
            // before any field is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The reference, property type and enum value are looked up by the ids the view holds,
            // in the same session as the save.
            targetEntity.ValueAsReference = EntityService.QueryEntity<IElement>(session, sourceViewData.ValueAsReferenceId);
            targetEntity.PropertyType = EntityService.QueryEntity<IPropertyType>(session, sourceViewData.PropertyTypeId);
            targetEntity.ValueAsEnumValue = EntityService.QueryEntity<IEnumPropertyTypeValue>(session, sourceViewData.ValueAsEnumValueId);
            targetEntity.ValueAsString = sourceViewData.ValueAsString;
            targetEntity.ValueAsBool = sourceViewData.ValueAsBool;
            targetEntity.ValueAsLong = sourceViewData.ValueAsLong;
            targetEntity.ValueAsByteArray = sourceViewData.ValueAsByteArray;
            targetEntity.ValueAsByteArrayName = sourceViewData.ValueAsByteArrayName;
            targetEntity.ValueAsDateTime = sourceViewData.ValueAsDateTime;
            targetEntity.ValueAsDouble = sourceViewData.ValueAsDouble;

            // Saved only after every field is assigned, so the persisted entity never holds a mix
            // of old and new values from this call.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Dispatch by parent type. An element parent gets a new property added to its properties.
        /// A property type parent gets a new property marked as its default value, attached to no
        /// element. A wrapper is unwrapped and dispatched again. Any other parent yields null.
        /// </summary>
        protected override IProperty CreateEntity(RiaSession session, object parentEntity)
        {
            IProperty createdEntity = null;

            if (parentEntity is IElement parentElement)
            {
                createdEntity = new IProperty();
                parentElement.AddItemToAllProperties(createdEntity);
            }
            else if (parentEntity is IPropertyType parentPropertyType)
            {
                createdEntity = new IProperty
                {
                    PropertyTypeWhereIAmDefault = parentPropertyType
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The recursion repeats through nested wrappers until it reaches an element, a
                // property type, or some other object, which yields null.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It reads the same fields and uses the revision
        /// overload for the reference name, but sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UserPropertyViewData resultViewData, object parentEntity, IPropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                IElementRevision valueAsReference = sourceEntity.ValueAsReference;
                if (valueAsReference != null)
                {
                    resultViewData.ValueAsReferenceId = EntityService.GetEntityId(session, valueAsReference);
                    resultViewData.ValueAsReferenceName = GetElementReferenceName(valueAsReference);
                }

                if (sourceEntity.PropertyType != null
                    && sourceEntity.PropertyType.AcceptedStereoType != null)
                {
                    resultViewData.AcceptedStereoTypeHierarchicalId = sourceEntity.PropertyType.AcceptedStereoType.HierarchicalSuperStereotypeId;
                    resultViewData.AcceptedStereoTypeHierarchy = sourceEntity.PropertyType.AcceptedStereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsLong = sourceEntity.ValueAsLong;
                resultViewData.ValueAsByteArray = sourceEntity.ValueAsByteArray;
                resultViewData.ValueAsByteArrayName = sourceEntity.ValueAsByteArrayName;
                resultViewData.ValueAsDateTime = sourceEntity.ValueAsDateTime;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;

                if (sourceEntity.ValueAsEnumValue != null)
                {
                    resultViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, sourceEntity.ValueAsEnumValue);
                }

                if (sourceEntity.PropertyType != null)
                {
                    resultViewData.ByteArrayFormat = sourceEntity.PropertyType.ByteArrayFormat;
                    resultViewData.LargeTextFormat = sourceEntity.PropertyType.LargeTextFormat;
                    resultViewData.PropertyTypeId = EntityService.GetEntityId(session, sourceEntity.PropertyType);
                    resultViewData.PropertyTypeIsHidden = sourceEntity.PropertyType.IsHidden;
                    resultViewData.PropertyTypeName = sourceEntity.PropertyType.Name;
                    resultViewData.PropertyTypetype = sourceEntity.PropertyType.Type;

                    if (sourceEntity.PropertyType.AcceptedStereoType != null)
                    {
                        resultViewData.AcceptedStereoTypeId = EntityService.GetEntityId(session, sourceEntity.PropertyType.AcceptedStereoType);
                        resultViewData.AcceptedStereoTypeName = sourceEntity.PropertyType.AcceptedStereoType.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Project-user references show the user's full name; any other element shows its Name. The
        /// caller has already checked that ValueAsReference is not null.
        /// </summary>
        private static string GetElementReferenceName(IProperty sourceEntity)
        {
            if (sourceEntity.ValueAsReference is ProjectUser projectUser)
            {
                return projectUser.User.DatabaseUser.FullName;
            }
            else
            {
                return sourceEntity.ValueAsReference.Name;
            }
        }

        /// <summary>
        /// The revision overload returns an empty string for a null reference. A project user with
        /// no User or DatabaseUser falls back to the element Name, because `?.` turns a missing
        /// User into null.
        /// </summary>
        private static string GetElementReferenceName(IElementRevision valueAsReference)
        {
            if (valueAsReference is null)
            {
                return string.Empty;
            }

            if (valueAsReference is ProjectUserRevision projectUser && projectUser.User?.DatabaseUser is not null)
            {
                return projectUser.User.DatabaseUser.FullName;
            }
            else
            {
                return valueAsReference.Name;
            }
        }
    }
}
