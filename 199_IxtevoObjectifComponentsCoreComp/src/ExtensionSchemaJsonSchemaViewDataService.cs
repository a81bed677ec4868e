/*
 * Three services convert the ExtensionSchema entity to and from three view-data shapes: a
 * name-and-schema view, a view with stereotype data, and a dialog form with description, context
 * stereotype and nested element state. Each follows the same base-class contract. CreateEntity
 * builds a new entity and attaches it under a parent. CopyToEntity writes edited view data into an
 * entity and saves it through the session. CopyFromEntity fills view data from a stored entity or,
 * when there is none yet, records only the parent's id as owner. ExtensionSchemaViewDataService
 * also lists a package's extension schemas as extra children of the system package view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Carries only the Schema text, the Name and the owner id, with no stereotype data.
    /// </summary>
    public class ExtensionSchemaJsonSchemaViewDataService : EntityViewDataServiceBase<ExtensionSchemaJsonSchemaViewData, ExtensionSchema>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaJsonSchemaViewData resultViewData, object parentEntity, ExtensionSchema sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source means the view is being prepared for an entity not yet created, so the
            // owner link, taken from the parent, is the only thing that can be filled.
            if (sourceEntity != null)
            {
                resultViewData.Schema = sourceEntity.Schema;
                resultViewData.Name = sourceEntity.Name;
                // Owner is optional, so the owner id keeps its default value when it is null.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        protected override void CopyToEntity(RiaSession session, ExtensionSchema targetEntity, ExtensionSchemaJsonSchemaViewData sourceViewData)
        {
            targetEntity.Schema = sourceViewData.Schema;
            targetEntity.Name = sourceViewData.Name;
            // The save comes after both fields are written, so the session persists the entity
            // with the new values.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Chooses how to attach the new entity by the parent's kind. A package is set on the
        /// Package property, an element takes the entity into its owned elements, and a domain
        /// wrapper is unwrapped and the same checks are repeated on the wrapped instance. A
        /// non-null parent of any other kind yields null.
        /// </summary>
        protected override ExtensionSchema CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionSchema entity = null;
            // The package check comes first, so a parent that is both a package and an element is
            // attached as a package.
            if (parentEntity as IPackage != null)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new ExtensionSchema();
                entity.Package = package;
            }
            else if (parentEntity as IElement != null)
            {
                IElement owner = (IElement)parentEntity;
                entity = new ExtensionSchema();
                owner.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }
    }

    /// <summary>
    /// Does the same mapping as the service above, but carries the stereotype instead of the Schema
    /// text: its id, its name and its hierarchy.
    /// </summary>
    public class ExtensionSchemaViewDataService : EntityViewDataServiceBase<ExtensionSchemaViewData, ExtensionSchema>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaViewData resultViewData, object parentEntity, ExtensionSchema sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy is resolved through the session from the entity's stereotype before
            // the plain fields are copied.
            if (sourceEntity != null && resultViewData != null)
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // The id and name are copied only when a stereotype is set, so a schema without
                // one leaves both at their defaults.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        protected override void CopyToEntity(RiaSession session, ExtensionSchema targetEntity, ExtensionSchemaViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is read again from the session by the id the client sent, so the
            // entity stores the persisted stereotype object.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Uses the same attachment rules as the CreateEntity of the JSON schema service.
        /// </summary>
        protected override ExtensionSchema CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionSchema entity = null;
            if (parentEntity as IPackage != null)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new ExtensionSchema();
                entity.Package = package;
            }
            else if (parentEntity as IElement != null)
            {
                IElement owner = (IElement)parentEntity;
                entity = new ExtensionSchema();
                owner.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }

        /// <summary>
        /// Yields the package's extension schemas, filtered through GetItems, and pairs each one
        /// with ExtensionSchemaViewData as the view type to build for it. It does so only when the
        /// parent view type's full name is the system package view, the extension point is
        /// AdditionalChildren and the parent is a package; otherwise the sequence is empty. As an
        /// iterator, it reads nothing until it is enumerated.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity as IPackage != null)
            {
                foreach (ExtensionSchema entity in GetItems<ExtensionSchema>(session, ((IPackage)parentEntity).ExtensionSchemas, "ExtensionSchemas", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(ExtensionSchemaViewData));
            }
        }
    }

    /// <summary>
    /// This is the full editing form: it adds EntityOrWrapperType, Description, the context
    /// stereotype and a nested element-state view.
    /// </summary>
    public class ExtensionSchemaDialogDataService : EntityViewDataServiceBase<ExtensionSchemaDialogData, ExtensionSchema>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaDialogData resultViewData, object parentEntity, ExtensionSchema sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This is one level shallower than this view, floored at zero: depth 3 gives 2, and
            // depth 0 gives 0.
            int elementViewsGrandChildrenDepth = Math.Max(0, depth - 1);
            object targetEntityView = null;
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }
                resultViewData.EntityOrWrapperType = sourceEntity.EntityOrWrapperType;
                resultViewData.Schema = sourceEntity.Schema;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Description = sourceEntity.Description;
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                // The factory builds the element-state part from the same entity, depth and
                // filter, so the element fields come from the service registered for that view
                // type.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                // For an entity not yet created, the element part is initialised from the parent
                // instead of being queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (targetEntityView != null)
                resultViewData.EntityView = ViewDataServiceFactory.QueryViewData<ExtensionSchemaEntityViewData>(session, targetEntityView, elementViewsGrandChildrenDepth, filter);
        }

        protected override void CopyToEntity(RiaSession session, ExtensionSchema targetEntity, ExtensionSchemaDialogData sourceViewData)
        {
            // An empty type from the client is derived from the context stereotype. If that id
            // resolves to nothing, the entity keeps the type it already had.
            if (string.IsNullOrEmpty(sourceViewData.EntityOrWrapperType))
            {
                IStereoType contextStereotype = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
                if (contextStereotype != null)
                    targetEntity.EntityOrWrapperType = IStereoTypeExtension.GetObjectifType(contextStereotype);
            }
            else
                targetEntity.EntityOrWrapperType = sourceViewData.EntityOrWrapperType;
            targetEntity.Schema = sourceViewData.Schema;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            // The context stereotype is looked up again by id and stored whichever branch above
            // ran.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            // The element part is written back only when the client sent it, and before the save
            // call.
            if (sourceViewData.Element != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Uses the same attachment rules as the other CreateEntity methods in this file.
        /// </summary>
        protected override ExtensionSchema CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionSchema entity = null;
            if (parentEntity as IPackage != null)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new ExtensionSchema();
                entity.Package = package;
            }
            else if (parentEntity as IElement != null)
            {
                IElement owner = (IElement)parentEntity;
                entity = new ExtensionSchema();
                owner.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }
    }
}
