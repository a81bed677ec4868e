/*
 * Builds context entries for an element's dependency relationships, server side first and then
 * client side, and appends them to a list the caller owns. Each direction method takes either a
 * wrapper or a raw element and unwraps it to an IElement. It then walks that element's
 * relationships and swaps each relationship and its far-end element for a session wrapper when it
 * is a domain or diagram type. An entry is created only when both resolved types are registered in
 * viewDataTypeInformation. The class keeps no state, so each call depends only on its arguments,
 * and existing list contents are never cleared.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    public class DomainEntityWrapperContextEntriesBuilder
    {
        /// <summary>
        /// Server entries are appended before client entries, so in the resulting list all
        /// "Servers" entries come first. The wrapper is passed on as the context entity, so
        /// ContextElementId is taken from the wrapper rather than the unwrapped element.
        /// </summary>
        public void BuildEntityWrapperEntries(RiaSession session, IDomainEntityWrapper entityWrapper, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            this.BuildServersEntries(entityWrapper, session, viewDataTypeInformation, entryViewDatas);
            this.BuildClientsEntries(entityWrapper, session, viewDataTypeInformation, entryViewDatas);
        }

        /// <summary>
        /// The entity must be non-null and must be either an IDomainEntityWrapper whose instance is
        /// an IElement, or an IElement itself. Otherwise one of the casts below throws
        /// InvalidCastException, or element.Clients throws NullReferenceException.
        /// </summary>
        public void BuildClientsEntries(Object entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            IElement element;
            IDomainEntityWrapper domainEntityWrapper = entity as IDomainEntityWrapper;
            if (domainEntityWrapper != null)
            {
                // Relationships are read from the underlying element, while the original entity
                // argument is kept for ContextElementId.
                element = (IElement)domainEntityWrapper.GetInstance();
            }
            else
            {
                element = (IElement)entity;
            }

            // Each client relationship yields at most one entry. An element with no clients adds
            // nothing.
            foreach (IDependsRelationship clientRelationship in element.Clients)
            {
                IDomainDependency domainDependency = clientRelationship as IDomainDependency;
                Object relationshipWrapper;

                if (domainDependency != null)
                {
                    // A domain dependency is replaced by its session wrapper for its SubtypeName.
                    // This makes the type check and the ID lookup below use the wrapper's runtime
                    // type. Any other relationship is used as it is.
                    relationshipWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency);
                }
                else
                {
                    relationshipWrapper = clientRelationship;
                }

                // The first filter: if the relationship's resolved type has no view data, the far
                // end is never resolved and no entry is made.
                if (viewDataTypeInformation.ContainsEntityType(relationshipWrapper.GetType()))
                {
                    IElement clientElement = clientRelationship.ClientElement;
                    Object clientElementWrapper;
                    // The far end is tried in a fixed order: domain element, then diagram element,
                    // then domain dependency. The first match decides which SubtypeName is used
                    // for wrapping, and an element matching none is used raw.
                    IDomainElement domainElement = clientElement as IDomainElement;

                    if (domainElement != null)
                    {
                        clientElementWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
                    }
                    else
                    {
                        IDiagramElement diagramElement = clientElement as IDiagramElement;

                        if (diagramElement != null)
                        {
                            clientElementWrapper = EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, diagramElement);
                        }
                        else
                        {
                            IDomainDependency modelDependency = clientElement as IDomainDependency;

                            if (modelDependency != null)
                            {
                                clientElementWrapper = EntityService.GetWrapperInstance(session, modelDependency.SubtypeName, modelDependency);
                            }
                            else
                            {
                                clientElementWrapper = clientElement;
                            }
                        }
                    }

                    // The second filter needs the far end's resolved type to be registered too.
                    // For example, a registered relationship wrapper pointing at an element whose
                    // wrapper type is unregistered produces no entry.
                    if (viewDataTypeInformation.ContainsEntityType(clientElementWrapper.GetType()))
                    {
                        // Names and stereotypes come from the raw relationship and element, while
                        // IDs and view-data full names come from the resolved (possibly wrapped)
                        // objects. StereoType must be non-null on both, or the initializer throws.
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = clientRelationship.StereoType.Name,
                            RelationshipName = clientRelationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationshipWrapper),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationshipWrapper.GetType()],
                            OtherElementStereotypeName = clientElement.StereoType.Name,
                            OtherElementName = clientElement.Name,
                            OtherElementId = EntityService.GetEntityId(session, clientElementWrapper),
                            OtherElementViewDataFullName = viewDataTypeInformation[clientElementWrapper.GetType()],
                            DirectionName = "Clients"
                        };
                        // The owner ID is filled only when an owner exists; otherwise the property
                        // keeps whatever default the view data type gives it.
                        if (clientElement.Owner != null)
                        {
                            entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, clientElement.Owner);
                        }
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors BuildClientsEntries, but walks Servers, takes ServerElement as the far end and
        /// tags entries "Servers". It has the same preconditions on entity.
        /// </summary>
        public void BuildServersEntries(Object entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            IElement element;
            IDomainEntityWrapper domainEntityWrapper = entity as IDomainEntityWrapper;
            if (domainEntityWrapper != null)
            {
                element = (IElement)domainEntityWrapper.GetInstance();
            }
            else
            {
                element = (IElement)entity;
            }

            // Each server relationship yields at most one entry, in the order the Servers
            // collection enumerates them.
            foreach (IDependsRelationship serverRelationship in element.Servers)
            {
                IDomainDependency domainDependency = serverRelationship as IDomainDependency;
                Object relationshipWrapper;

                if (domainDependency != null)
                {
                    relationshipWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency);
                }
                else
                {
                    relationshipWrapper = serverRelationship;
                }

                // An unregistered relationship type skips the whole iteration before the server
                // element is touched.
                if (viewDataTypeInformation.ContainsEntityType(relationshipWrapper.GetType()))
                {
                    IElement serverElement = serverRelationship.ServerElement;
                    Object serverElementWrapper;
                    IDomainElement domainElement = serverElement as IDomainElement;

                    if (domainElement != null)
                    {
                        serverElementWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
                    }
                    else
                    {
                        IDiagramElement diagramElement = serverElement as IDiagramElement;

                        if (diagramElement != null)
                        {
                            serverElementWrapper = EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, diagramElement);
                        }
                        else
                        {
                            IDomainDependency modelDependency = serverElement as IDomainDependency;

                            if (modelDependency != null)
                            {
                                serverElementWrapper = EntityService.GetWrapperInstance(session, modelDependency.SubtypeName, modelDependency);
                            }
                            else
                            {
                                serverElementWrapper = serverElement;
                            }
                        }
                    }

                    // Both the relationship and the server element must resolve to registered
                    // types before an entry is built.
                    if (viewDataTypeInformation.ContainsEntityType(serverElementWrapper.GetType()))
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = serverRelationship.StereoType.Name,
                            RelationshipName = serverRelationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationshipWrapper),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationshipWrapper.GetType()],
                            OtherElementStereotypeName = serverElement.StereoType.Name,
                            OtherElementName = serverElement.Name,
                            OtherElementId = EntityService.GetEntityId(session, serverElementWrapper),
                            OtherElementViewDataFullName = viewDataTypeInformation[serverElementWrapper.GetType()],
                            DirectionName = "Servers"
                        };
                        // A server element without an owner leaves OtherElementOwnerId unset.
                        if (serverElement.Owner != null)
                        {
                            entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, serverElement.Owner);
                        }
                        entryViewDatas.Add(entryViewData);
                    }

                }

            }
        }
    }
}
