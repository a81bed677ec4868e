/*
 * Builds PropertyTypeViewData from a property type entity or revision, including nested view data
 * for its default value and, for enum types, its enum definition. Nested views are requested
 * through ViewDataServiceFactory with the depth lowered by one and never below zero, which bounds
 * the recursion. At depth 1, grandchild counts are fetched once and handed to the default-value
 * query. Enum data needs the object to implement the enum interface, so an instance that does not
 * is reloaded by id through EntityService first. When no entity is given, a blank default-value
 * view is initialised against the parent instead.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class PropertyTypeViewDataService : EntityAndRevisionViewDataServiceBase<PropertyTypeViewData, IPropertyType, IPropertyTypeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PropertyTypeViewData resultViewData, object parentEntity, IPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Example: depth 2 gives children depth 1, depth 1 gives 0, and depth 0 stays 0 rather
            // than going to -1.
            var nextDepth = Math.Max(0, depth - 1);
            IEnumPropertyType enumSourceEntity = null;
            // Used only in the branch with no source entity, as the owner of the blank
            // default-value view.
            object defaultValueOwner = parentEntity;

            if (sourceEntity != null)
            {
                // A property type without a parent leaves ParentStereoTypeHierarchicalId null.
                resultViewData.ParentStereoTypeHierarchicalId = sourceEntity.Parent?.HierarchicalSuperStereotypeId;

                switch (sourceEntity.Type)
                {
                    // Only element-reference types get the accepted stereotype's hierarchical id
                    // and hierarchy. The plain accepted stereotype id and name are copied further
                    // down for every type.
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                        if (sourceEntity.AcceptedStereoType != null)
                        {
                            resultViewData.AcceptedStereoTypeHierarchicalId = sourceEntity.AcceptedStereoType.HierarchicalSuperStereotypeId;
                            resultViewData.AcceptedStereoTypeHierarchy = sourceEntity.AcceptedStereoType.GetStereoTypeHierarchy(session);
                        }
                        break;
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        // The passed instance may not implement IEnumPropertyType, so it is
                        // queried again by its own id. sourceEntity is replaced, and all later
                        // fields are read from the reloaded object. If that object is still not an
                        // enum type, `as` yields null and no enum view is built. If the query
                        // returns null, the method goes on as in the no-entity case.
                        if (sourceEntity is not IEnumPropertyType enumPropertyType)
                        {
                            sourceEntity = (IPropertyType)EntityService.QueryEntity(session, EntityService.GetEntityId(session, sourceEntity));
                            enumPropertyType = sourceEntity as IEnumPropertyType;
                        }

                        enumSourceEntity = enumPropertyType;
                        break;
                }
            }

            // Checked again rather than merged with the block above, because the enum reload may
            // have replaced sourceEntity.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Counts are fetched only when depth is exactly 1 and are passed to the
                // default-value query. At every other depth, null is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.Cardinality = sourceEntity.Cardinality;
                resultViewData.IsHidden = sourceEntity.IsHidden;
                resultViewData.ByteArrayFormat = sourceEntity.ByteArrayFormat;
                resultViewData.LargeTextFormat = sourceEntity.LargeTextFormat;

                if (sourceEntity.AcceptedStereoType != null)
                {
                    resultViewData.AcceptedStereoTypeId = EntityService.GetEntityId(session, sourceEntity.AcceptedStereoType);
                    resultViewData.AcceptedStereoTypeName = sourceEntity.AcceptedStereoType.Name;
                }

                if (sourceEntity.DefaultValue != null)
                {
                    // The default value is queried at nextDepth, so a type read at depth 1 gets
                    // its default value at depth 0.
                    resultViewData.DefaultValue = ViewDataServiceFactory.QueryViewData<DefaultPropertyViewData>(session, sourceEntity.DefaultValue, nextDepth, filter, grandChildCounts);
                }

                // Only the live-entity path sets OwnerEntityId from the parent; the revision path
                // never does.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else 
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Even with no property type, the result carries a fresh DefaultPropertyViewData
                // owned by parentEntity. As traced in DefaultPropertyViewDataService, that view
                // gets the parent's id as its owner.
                resultViewData.DefaultValue = ViewDataServiceFactory.InitViewData<DefaultPropertyViewData>(session, defaultValueOwner, nextDepth, filter);
            }

            // Runs after the main copy and uses the enum instance found or reloaded in the switch.
            if (enumSourceEntity != null)
            {
                resultViewData.EnumPropertyType = ViewDataServiceFactory.QueryViewData<EnumPropertyTypeViewData>(session, enumSourceEntity, nextDepth, filter);
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity for revisions, with the same depth, stereotype, enum-reload and
        /// default-value handling. It sets no owner id and creates no blank default value when the
        /// revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PropertyTypeViewData resultViewData, object parentEntity, IPropertyTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);
            IEnumPropertyTypeRevision enumSourceEntity = null;

            if (sourceEntity != null)
            {
                resultViewData.ParentStereoTypeHierarchicalId = sourceEntity.Parent?.HierarchicalSuperStereotypeId;

                switch (sourceEntity.Type)
                {
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                        if (sourceEntity.AcceptedStereoType != null)
                        {
                            resultViewData.AcceptedStereoTypeHierarchicalId = sourceEntity.AcceptedStereoType.HierarchicalSuperStereotypeId;
                            resultViewData.AcceptedStereoTypeHierarchy = sourceEntity.AcceptedStereoType.GetStereoTypeHierarchy(session);
                        }
                        break;
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        // Same reload as the entity path, with the query result cast to the
                        // revision interface.
                        if (sourceEntity is not IEnumPropertyTypeRevision revisionPt)
                        {
                            sourceEntity = (IPropertyTypeRevision)EntityService.QueryEntity(session, EntityService.GetEntityId(session, sourceEntity));
                            revisionPt = sourceEntity as IEnumPropertyTypeRevision;
                        }

                        enumSourceEntity = revisionPt;
                        break;
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.Cardinality = sourceEntity.Cardinality;
                resultViewData.IsHidden = sourceEntity.IsHidden;
                resultViewData.ByteArrayFormat = sourceEntity.ByteArrayFormat;
                resultViewData.LargeTextFormat = sourceEntity.LargeTextFormat;

                if (sourceEntity.AcceptedStereoType != null)
                {
                    resultViewData.AcceptedStereoTypeId = EntityService.GetEntityId(session, sourceEntity.AcceptedStereoType);
                    resultViewData.AcceptedStereoTypeName = sourceEntity.AcceptedStereoType.Name;
                }

                if (sourceEntity.DefaultValue != null)
                {
                    resultViewData.DefaultValue = ViewDataServiceFactory.QueryViewData<DefaultPropertyViewData>(session, sourceEntity.DefaultValue, nextDepth, filter, grandChildCounts);
                }
            }

            if (enumSourceEntity != null)
            {
                resultViewData.EnumPropertyType = ViewDataServiceFactory.QueryViewData<EnumPropertyTypeViewData>(session, enumSourceEntity, nextDepth, filter);
            }
        }
    }
}
