/*
 * Maps query properties that belong to a query instance between QueryProperty entities and
 * QueryInstancePropertyViewData. Reading copies the plain fields and stores the related join,
 * type, element position and owner as entity ids. It also builds a navigation path and a list of
 * localization keys by walking the property's join chain up through each join's Parent. Writing
 * resolves those ids back to entities and keeps the element position as its own saved object,
 * raising a multi-user conflict when its version differs. New entities are attached to a query
 * instance, to an element's owned elements, or to the instance behind a domain entity wrapper.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using IEntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

    /// <summary>
    ///  * Ansvarig av tjänster för datapaketet DataPackages.QueryElements.CommonTypes.QueryInstanceProperty
    /// </summary>
    public class QueryInstancePropertyViewDataService :
        EntityViewDataServiceBase<QueryInstancePropertyViewData, QueryProperty>
    {
        /// <summary>
        /// Fills the view data from an entity. When the entity is null, only the owner id is taken
        /// from the parent, if there is one, so blank view data for a new item still points at its
        /// owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryInstancePropertyViewData resultViewData,
            object parentEntity, QueryProperty sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // Runs before the null check because it always resets NavigationLocalizationKeys to a
            // new list; for a null entity that list stays empty.
            InitInstancePropertyMetaData(resultViewData, sourceEntity);

            if (sourceEntity != null)
            {
                resultViewData.DisplayName = sourceEntity.DisplayName;
                resultViewData.PropertyKind = sourceEntity.PropertyKind;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.SortIndex = sourceEntity.SortIndex;
                resultViewData.SortOrder = sourceEntity.SortOrder;
                resultViewData.DateTimeFormat = sourceEntity.DateTimeFormat;
                if (sourceEntity.QueryType != null)
                {
                    // Related entities reach the view data as ids, not objects, and each id is set
                    // only when its reference exists, so a missing join or type leaves that id
                    // unassigned here.
                    resultViewData.QueryTypeId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.QueryType);
                }

                if (sourceEntity.QueryJoin != null)
                {
                    resultViewData.QueryJoinId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.QueryJoin);
                }

                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    // Position is read from the element position object, because the property
                    // itself carries only the reference.
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Order matters here. A missing element position is created and saved first so it has an
        /// id. The plain fields and the join and type references are set next. The element position
        /// is reconciled last, and only then is the entity itself saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, QueryProperty targetEntity,
            QueryInstancePropertyViewData sourceViewData)
        {
            // View data without an element position id gets a new ElementPosition owned by this
            // property; it is saved at once and its id is written back into the view data, so the
            // reconciliation below sees a non-null id.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = new ElementPosition
                {
                    Element = targetEntity,
                    Position = sourceViewData.Position
                };
                session.SaveOrUpdate(targetEntity.ElementPosition);
                sourceViewData.ElementPositionId = RiaFramework.RiaServices.EntityService.GetEntityId(session, targetEntity.ElementPosition);
            }

            targetEntity.DisplayName = sourceViewData.DisplayName;
            targetEntity.PropertyKind = sourceViewData.PropertyKind;
            targetEntity.Name = sourceViewData.Name;
            // Join and type are looked up again from their ids in the session, replacing whatever
            // the entity referenced before.
            targetEntity.QueryJoin = RiaFramework.RiaServices.EntityService.QueryEntity<QueryJoin>(session, sourceViewData.QueryJoinId);
            targetEntity.QueryType = RiaFramework.RiaServices.EntityService.QueryEntity<QueryType>(session, sourceViewData.QueryTypeId);
            targetEntity.SortIndex = sourceViewData.SortIndex;
            targetEntity.SortOrder = sourceViewData.SortOrder;
            targetEntity.DateTimeFormat = sourceViewData.DateTimeFormat;
            // Element position är ett underobjekt men ska sparas som potentiell konflikt
            IEntityId currentElementPositionId = targetEntity.ElementPosition == null ? null : RiaFramework.RiaServices.EntityService.GetEntityId(session, targetEntity.ElementPosition);
            // The view data's id is compared with the entity's current one. A different entity,
            // with the version ignored, is loaded and attached. An id equal under == updates the
            // position on the current object and saves it. What remains is the same entity under a
            // different version.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentElementPositionId))
            {
                targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (currentElementPositionId == sourceViewData.ElementPositionId)
            {
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                // Reached when both ids name the same element position but differ in version, so
                // the change is refused instead of overwriting the stored position.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the property under the parent, copies only name, display name and kind, tags it
        /// with the "QueryProperty" stereotype and saves it; no other fields are set here.
        /// </summary>
        protected override QueryProperty CreateEntity(RiaSession session, object parentEntity, 
            QueryInstancePropertyViewData sourceViewData)
        {
            var entity = CreateEntity(session, parentEntity);

            entity.Name = sourceViewData.Name;
            entity.DisplayName = sourceViewData.DisplayName;
            entity.PropertyKind = sourceViewData.PropertyKind;

            entity.SetTargetStereoType(session, "QueryProperty");
            session.SaveOrUpdate(entity);

            return entity;
        }

        /// <summary>
        /// The parent's runtime type decides how the property is attached. A query instance becomes
        /// its QueryInstance, an IElement receives it among its owned elements, and a domain entity
        /// wrapper is unwrapped. The checks run in this order, so a parent matching more than one
        /// takes the first, and any other parent leaves the result null.
        /// </summary>
        protected override QueryProperty CreateEntity(RiaSession session, object parentEntity)
        {
            QueryProperty entity = null;
            if (parentEntity is QueryInstance)
            {
                var queryInstance = (QueryInstance)parentEntity;
                entity = new QueryProperty { QueryInstance = queryInstance };
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                entity = new QueryProperty();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper)
                    .IsAssignableFrom(parentEntity.GetType()))
            {
                // Calling this method again with GetInstance() lets a wrapped query instance or
                // element take the paths above.
                entity = CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Sets the metadata for the instance property.
        /// </summary>
        /// <param name="resultViewData">Instance to the viewdata.</param>
        /// <param name="sourceEntity">Instance to the entity.</param>
        [SuppressMessage("Style", "IDE0019:Använd mönstermatchning för att undvika is-check följt av cast", Justification = "<Pending>")]
        private static void InitInstancePropertyMetaData(QueryInstancePropertyViewData resultViewData,
            QueryProperty sourceEntity)
        {
            // Builds the keys with the root context type first and then one key per join in
            // root-to-property order, and sets NavigationPath and DeclaringTypeFullName to match.
            resultViewData.NavigationLocalizationKeys = new List<LocalizationKeyInfo>();
            if (sourceEntity == null)
            {
                return;
            }

            // Requires the property's query instance and its query type to be set. The short name
            // is the text after the last dot: "A.B.Customer" gives "Customer", and a name without
            // a dot stays whole because LastIndexOf returns -1 and the substring starts at 0.
            string original = sourceEntity.QueryInstance.QueryType.ContextElementFullName;
            string name = original.Substring(original.LastIndexOf('.') + 1);
            string stereoTypeName;
            string declaringType = null;
            // The root label is chosen in this order: the query type's context stereotype name,
            // then the resolved type's SemanticEntityName, then the short name. Only the
            // stereotype case and the unresolved case leave the key's type name null.
            if (RiaFramework.RiaServices.EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                    sourceEntity.QueryInstance.QueryType.ContextElementFullName,
                    out var targetEntityType))
            {
                declaringType = targetEntityType.FullName;
                var entitySemanticName = RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute.GetFromType(targetEntityType);
                if (sourceEntity.QueryInstance.QueryType.ContextStereoType != null)
                {
                    stereoTypeName = sourceEntity.QueryInstance.QueryType.ContextStereoType.Name;
                    resultViewData.NavigationLocalizationKeys.Add(new LocalizationKeyInfo(null, stereoTypeName, null));
                }
                else if (entitySemanticName != null)
                {
                    stereoTypeName = entitySemanticName.SemanticEntityName;
                    resultViewData.NavigationLocalizationKeys.Add(new LocalizationKeyInfo(targetEntityType.FullName, stereoTypeName, null));
                }
                else
                {
                    stereoTypeName = name;
                    resultViewData.NavigationLocalizationKeys.Add(new LocalizationKeyInfo(targetEntityType.FullName, stereoTypeName, null));
                }
            }
            else
            {
                stereoTypeName = name;
                resultViewData.NavigationLocalizationKeys.Add(new LocalizationKeyInfo(null, name, null));
            }

            // Walks from the property's own join up through each Parent to the root join,
            // prepending each navigation name: with an own join "Orders" whose parent is
            // "Customer", the path becomes "Orders" and then "Customer.Orders".
            var queryJoin = sourceEntity.QueryJoin;
            string instancePath = string.Empty;

            while (queryJoin != null)
            {
                // After the loop this holds the target of the property's own join; with no joins it
                // stays the context type's full name, or null if that type is unknown.
                if (queryJoin == sourceEntity.QueryJoin)
                {
                    declaringType = queryJoin.TargetElementFullName;
                }
                string navigationName = queryJoin.NavigationProperty;
                string joinStereoTypeName = null;
                if (queryJoin.ContextStereoType != null)
                {
                    joinStereoTypeName = queryJoin.ContextStereoType.Name;
                    // For a stereotype named Buyer on navigation Customer, the segment reads
                    // "Buyer (Customer)", keeping both names in the path.
                    navigationName = string.Format("{0} ({1})", queryJoin.ContextStereoType.Name, queryJoin.NavigationProperty);
                }

                instancePath = string.Format("{0}{1}{2}",
                    navigationName,
                    string.IsNullOrEmpty(instancePath) ? "" : ".",
                    instancePath);
                LocalizationKeyInfo localizationKey = null;
                // The key name is "declaringType|NavigationProperty" when the join's declaring
                // type is found, and null otherwise; the stereotype name is passed in both cases.
                if (QueryPropertyViewDataService.TryGetJoinDeclaringType(queryJoin, out string joinDeclaringType))
                {
                    localizationKey = new LocalizationKeyInfo($"{joinDeclaringType}|{queryJoin.NavigationProperty}", queryJoin.NavigationProperty, joinStereoTypeName);
                }
                else
                {
                    localizationKey = new LocalizationKeyInfo(null, queryJoin.NavigationProperty, joinStereoTypeName);
                }

                // Inserting at index 1 keeps the root key first. Joins are visited from the
                // property back to the root, so each insert pushes the earlier ones down, and the
                // list ends in root-to-property order to match the path.
                resultViewData.NavigationLocalizationKeys.Insert(1, localizationKey);

                queryJoin = queryJoin.Parent;
            }

            resultViewData.DeclaringTypeFullName = declaringType;
            // With root label "Order" and path "Customer.Orders", this gives
            // "Order.Customer.Orders"; with no joins it is just the root label.
            resultViewData.NavigationPath = string.Format("{0}{1}{2}",
                    stereoTypeName,
                    string.IsNullOrEmpty(instancePath) ? "" : ".",
                    instancePath);
        }
    }
}
