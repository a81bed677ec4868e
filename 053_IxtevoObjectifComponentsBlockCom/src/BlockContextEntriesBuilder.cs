/*
 * Builds context entries for one element by walking its dependency relationships in both
 * directions. Each relationship, together with the element at its far end, becomes a
 * ShowNodeContextEntryViewData that is appended to a list the caller supplies. BuildEntries runs
 * the servers pass first and the clients pass second, so all server entries come before the client
 * entries. Each pass unwraps the context entity to an IElement. It then wraps domain relationships
 * and elements through EntityService.GetWrapperInstance using their SubtypeName, and keeps only
 * those whose runtime type the ViewDataTypeInformation map contains. The same map then supplies
 * the view-data full names.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Has no state of its own; each call only appends to the list passed in.
    /// </summary>
    public class BlockContextEntriesBuilder
    {
        /// <summary>
        /// The wrapper goes to both passes as the context entity, so every entry's ContextElementId
        /// is computed from the wrapper.
        /// </summary>
        public void BuildEntries(RiaSession session, IDomainEntityWrapper entityWrapper, List<ShowNodeContextEntryViewData> entryViewDatas,
                                 ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildServersEntries(entityWrapper, session, viewDataTypeInformation, entryViewDatas);
            BuildClientsEntries(entityWrapper, session, viewDataTypeInformation, entryViewDatas);
        }

        /// <summary>
        /// Accepts either an IDomainEntityWrapper or an object that is itself an IElement; anything
        /// else fails at the cast. The original argument, not the unwrapped element, is what gets
        /// turned into ContextElementId.
        /// </summary>
        public void BuildClientsEntries(object entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            IElement contextElement;
            if (entity is IDomainEntityWrapper)
            {
                // The wrapped instance must implement IElement, or the cast throws.
                contextElement = (IElement)((IDomainEntityWrapper)entity).GetInstance();
            }
            else
            {
                contextElement = (IElement)entity;
            }

            // The foreach casts each item in Clients to IDependsRelationship, so an item of
            // another type throws instead of being skipped.
            foreach (IDependsRelationship clientsRelationship in contextElement.Clients)
            {
                object relationship;
                if (clientsRelationship is IDomainDependency)
                {
                    IDomainDependency relationshipAsDomainDependency = (IDomainDependency)clientsRelationship;

                    // A domain dependency is replaced by its wrapper. The type filter and the
                    // view-data name lookup then see the wrapper's type, not the raw dependency's
                    // type.
                    relationship = EntityService.GetWrapperInstance(session, relationshipAsDomainDependency.SubtypeName, relationshipAsDomainDependency);
                }
                else
                {
                    relationship = clientsRelationship;
                }

                // If the relationship's type is not in the map, the whole relationship is skipped
                // before its far end is even looked at.
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    // In this direction the far end is the relationship's ClientElement. The
                    // interface checks below run in order, and the first one that matches picks
                    // which wrapper call is made.
                    var otherElement = clientsRelationship.ClientElement;
                    object otherEntity;
                    if (otherElement is IDomainElement)
                    {
                        var otherElementAsDomain = (IDomainElement)otherElement;
                        otherEntity = EntityService.GetWrapperInstance(session, otherElementAsDomain.SubtypeName,
                                                                       otherElementAsDomain);
                    }
                    else if (otherElement is IDiagramElement)
                    {
                        var otherElementAsDiagram = (IDiagramElement)otherElement;
                        otherEntity = EntityService.GetWrapperInstance(session, otherElementAsDiagram.SubtypeName,
                                                                       otherElementAsDiagram);
                    }
                    else if (otherElement is IDomainDependency)
                    {
                        var otherElementAsDependency = (IDomainDependency)otherElement;
                        otherEntity = EntityService.GetWrapperInstance(session, otherElementAsDependency.SubtypeName,
                                                                       otherElementAsDependency);
                    }
                    else
                    {
                        // An element that matches none of the three interfaces is used as it is,
                        // so the type filter below checks its own runtime type.
                        otherEntity = otherElement;
                    }
                    // Second filter: the relationship passed, but the entry is still dropped
                    // unless the far end's type is in the map as well.
                    if (viewDataTypeInformation.ContainsEntityType(otherEntity.GetType()))
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, entity);
                        entryViewData.RelationshipStereotypeName = clientsRelationship.StereoType.Name;
                        entryViewData.RelationshipName = clientsRelationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                        // Both indexer lookups use types that have just passed ContainsEntityType,
                        // so the keys are known to be present.
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                        // Name and stereotype are read from the unwrapped far element, while its
                        // id comes from the wrapped entity.
                        entryViewData.OtherElementName = otherElement.Name;
                        entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, otherEntity);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherEntity.GetType()];
                        entryViewData.DirectionName = "Clients";
                        // If the far element has no owner, OtherElementOwnerId is left unset.
                        if (otherElement.Owner != null)
                        {
                            entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, otherElement.Owner);
                        }
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Same algorithm as BuildClientsEntries but over Servers: it takes the far end from
        /// ServerElement, tags entries "Servers", and can also set an owner name.
        /// </summary>
        public void BuildServersEntries(object entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            IElement contextElement;

            if (entity is IDomainEntityWrapper)
            {
                contextElement = (IElement)((IDomainEntityWrapper)entity).GetInstance();
            }
            else
            {
                contextElement = (IElement)entity;
            }

            // Each item is cast to IDependsRelationship by the foreach, exactly as in the clients
            // pass.
            foreach (IDependsRelationship serversRelationship in contextElement.Servers)
            {
                object relationship;
                if (serversRelationship is IDomainDependency)
                {
                    IDomainDependency relationshipAsDomainDependency = (IDomainDependency)serversRelationship;

                    relationship = EntityService.GetWrapperInstance(session, relationshipAsDomainDependency.SubtypeName, relationshipAsDomainDependency);
                }
                else
                {
                    relationship = serversRelationship;
                }

                // Relationship-type filter; as in the clients pass, a dependency is checked by its
                // wrapper type.
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    var otherElement = serversRelationship.ServerElement;
                    object otherEntity;
                    if (otherElement is IDomainElement)
                    {
                        var otherElementAsDomain = (IDomainElement)otherElement;
                        otherEntity = EntityService.GetWrapperInstance(session, otherElementAsDomain.SubtypeName, otherElementAsDomain);
                    }
                    else if (otherElement is IDiagramElement)
                    {
                        var otherElementAsDiagram = (IDiagramElement)otherElement;
                        otherEntity = EntityService.GetWrapperInstance(session, otherElementAsDiagram.SubtypeName, otherElementAsDiagram);
                    }
                    else if (otherElement is IDomainDependency)
                    {
                        var otherElementAsDependency = (IDomainDependency)otherElement;
                        otherEntity = EntityService.GetWrapperInstance(session, otherElementAsDependency.SubtypeName, otherElementAsDependency);
                    }
                    else
                    {
                        otherEntity = otherElement;
                    }
                    // Far-end type filter; only relationships where both ends are mapped produce
                    // an entry.
                    if (viewDataTypeInformation.ContainsEntityType(otherEntity.GetType()))
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, entity);
                        entryViewData.RelationshipStereotypeName = serversRelationship.StereoType.Name;
                        entryViewData.RelationshipName = serversRelationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                        entryViewData.OtherElementName = otherElement.Name;
                        entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, otherEntity);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherEntity.GetType()];
                        entryViewData.DirectionName = "Servers";
                        if (otherElement.Owner != null)
                        {
                            entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, otherElement.Owner);
                        }
                        // Only when the wrapped far end is a GeneralisationSet does the entry also
                        // carry the owner's name, which is read from the unwrapped element's
                        // Owner.
                        if (otherEntity is GeneralisationSet)
                        {
                            entryViewData.OtherElementOwnerName = otherElement.Owner.Name;
                        }
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }
    }
}
