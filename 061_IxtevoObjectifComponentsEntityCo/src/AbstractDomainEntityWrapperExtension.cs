/*
 * Extension methods on AbstractDomainEntityWrapper that walk the object model behind a wrapper and
 * hand back wrappers for related objects. Each method unwraps its wrapper with GetInstance and
 * follows one relation of the underlying element: child diagram elements, domain elements,
 * dependencies, owner, servers, clients, or a dependency's server and client ends. The read
 * methods mostly keep only objects whose SubtypeName equals the full name of the requested wrapper
 * type, then ask EntityService.GetWrapperInstance for that wrapper within the given RiaSession. No
 * state is held between calls, and SetOwnerWrapper is the only method that writes, changing the
 * child element's Owner.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    public static class AbstractDomainEntityWrapperExtension
    {
        /// <summary>
        /// Returns the wrappers for the parent's child diagram elements that match the wrapper type
        /// TChildDiagramElementWrapper. The result is a new list, empty when nothing matches, and
        /// its order follows ChildDiagramElements.
        /// </summary>
        public static IList<TChildDiagramElementWrapper> GetDiagramChildWrappers<TChildDiagramElementWrapper>(this AbstractDomainEntityWrapper parent, RiaSession session)
            where TChildDiagramElementWrapper : AbstractDomainEntityWrapper
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TChildDiagramElementWrapper> childWrappers = new List<TChildDiagramElementWrapper>();
            // The direct cast throws InvalidCastException if the wrapped instance is not an
            // IElement, so the parent must wrap an element.
            IElement parentElement = (IElement)parent.GetInstance();
            // Looks up the entity type tied to the wrapper type, so children can be filtered by
            // their runtime class as well as by subtype name.
            Type childType = DomainEntityWrapperAttribute.GetFromType(typeof(TChildDiagramElementWrapper)).EntityType;
            // A child is kept only if both tests pass. For example, with a wrapper type whose full
            // name is "A.B.NoteWrapper", a child must be an instance of the looked-up entity type
            // and carry exactly "A.B.NoteWrapper" as its SubtypeName. A matching class with a
            // different subtype name is skipped.
            foreach (IDiagramElement childDiagramElement in parentElement.ChildDiagramElements.Where(p => childType.IsAssignableFrom(p.GetType()) && p.SubtypeName == typeof(TChildDiagramElementWrapper).FullName))
            {
                // The direct cast throws if the service returns a wrapper of another type. A null
                // result passes the cast and is added to the list as null.
                TChildDiagramElementWrapper elementEntityWrapper = (TChildDiagramElementWrapper)EntityService.GetWrapperInstance(session, typeof(TChildDiagramElementWrapper).FullName, childDiagramElement);
                childWrappers.Add(elementEntityWrapper);
            }
            return childWrappers;
        }

        /// <summary>
        /// Get all child wrappers from given parent wrapper.
        /// </summary>
        public static IList<TChildDomainElementWrapper> GetDomainElementChildWrappers<TChildDomainElementWrapper>(this AbstractDomainEntityWrapper parent, RiaSession session)
            where TChildDomainElementWrapper : AbstractDomainEntityWrapper
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TChildDomainElementWrapper> childWrappers = new List<TChildDomainElementWrapper>();
            IElement parentElement = (IElement)parent.GetInstance();
            Type childType = DomainEntityWrapperAttribute.GetFromType(typeof(TChildDomainElementWrapper)).EntityType;
            // Same two-part filter as the diagram variant, but it runs over the parent's
            // DomainElements collection.
            foreach (IDomainElement childDiagramElement in parentElement.DomainElements.Where(p => childType.IsAssignableFrom(p.GetType()) && p.SubtypeName == typeof(TChildDomainElementWrapper).FullName))
            {
                TChildDomainElementWrapper elementEntityWrapper = (TChildDomainElementWrapper)EntityService.GetWrapperInstance(session, typeof(TChildDomainElementWrapper).FullName, childDiagramElement);
                childWrappers.Add(elementEntityWrapper);
            }

            return childWrappers;
        }
        
        /// <summary>
        /// Get all child wrappers that are from dependencies from given parent wrapper.
        /// </summary>
        public static IList<TChildDomainElementWrapper> GetDomainDependencyChildWrappers<TChildDomainElementWrapper>(this AbstractDomainEntityWrapper parent, RiaSession session)
            where TChildDomainElementWrapper : AbstractDomainEntityWrapper
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TChildDomainElementWrapper> childWrappers = new List<TChildDomainElementWrapper>();
            IElement parentElement = (IElement)parent.GetInstance();
            // Keeps only entries of Dependencies that are IDomainDependency. Unlike the two
            // methods above, there is no entity-type test here; the match rests on SubtypeName
            // alone.
            foreach (IDomainDependency childDomainDependency in parentElement.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == typeof(TChildDomainElementWrapper).FullName))
            {
                TChildDomainElementWrapper childDependencyWrapper = (TChildDomainElementWrapper)EntityService.GetWrapperInstance(session, typeof(TChildDomainElementWrapper).FullName, childDomainDependency);
                childWrappers.Add(childDependencyWrapper);
            }

            return childWrappers;
        }

        /// <summary>
        /// Set the child wrapper's new owner.
        /// </summary>
        public static void SetOwnerWrapper(this AbstractDomainEntityWrapper child, AbstractDomainEntityWrapper owner)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            // The child must wrap an IElement, otherwise the cast throws before any change is
            // made.
            IElement childElement = (IElement)child.GetInstance();
            // This early branch is needed because a null owner cannot be unwrapped with
            // GetInstance. Passing null therefore detaches the child by clearing its Owner.
            if (owner == null)
            {
                childElement.Owner = null;
                return;
            }

            childElement.Owner = (IElement)owner.GetInstance();
        }

        /// <summary>
        /// Get the child wrapper's parent wrapper.
        /// </summary>
        public static bool TryGetOwnerWrapper(this AbstractDomainEntityWrapper child, RiaSession session, string expectedOwnerWrapperTypeFullName, out AbstractDomainEntityWrapper parentEntityWrapper)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // A blank name is rejected together with null, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(expectedOwnerWrapperTypeFullName))
            {
                throw new ArgumentNullException("expectedOwnerWrapperTypeFullName");
            }

            IElement childElement = (IElement)child.GetInstance();
            // An element with no owner yields false, and the out value is set to null.
            if (childElement.Owner == null)
            {
                parentEntityWrapper = null;
                return false;
            }

            object owner = null;
            string ownerSubtypeName = "";
            // The owner kinds are tested in this order: IDomainElement, then IDomainDependency,
            // then IDiagramElement. The first one that matches supplies the SubtypeName. An owner
            // of any other kind leaves owner null, which makes the method return false below.
            if (childElement.Owner is IDomainElement)
            {
                owner = childElement.Owner as IDomainElement;
                ownerSubtypeName = (childElement.Owner as IDomainElement).SubtypeName;
            }
            else if (childElement.Owner is IDomainDependency)
            {
                owner = childElement.Owner as IDomainDependency;
                ownerSubtypeName = (childElement.Owner as IDomainDependency).SubtypeName;
            }
            else if (childElement.Owner is IDiagramElement)
            {
                owner = childElement.Owner as IDiagramElement;
                ownerSubtypeName = (childElement.Owner as IDiagramElement).SubtypeName;
            }

            // The owner's subtype must equal the expected wrapper type name exactly. A different
            // subtype yields false rather than a wrapper of another type.
            if (owner != null && expectedOwnerWrapperTypeFullName == ownerSubtypeName)
            {
                // The 'as' cast turns a non-AbstractDomainEntityWrapper result into null, so the
                // method returns false with a null out value instead of throwing.
                parentEntityWrapper = EntityService.GetWrapperInstance(session, expectedOwnerWrapperTypeFullName, owner) as AbstractDomainEntityWrapper;
                return parentEntityWrapper != null;
            }

            parentEntityWrapper = null;
            return false;
        }

        /// <summary>
        /// Get all dependency's source wrappers. If no source is found, empty list if returned
        /// </summary>
        public static IList<TDomainDependencyEntityWrapper> GetDomainDependencySources<TDomainDependencyEntityWrapper>(this AbstractDomainEntityWrapper client, RiaSession session)
            where TDomainDependencyEntityWrapper : AbstractDomainEntityWrapper
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TDomainDependencyEntityWrapper> sources = new List<TDomainDependencyEntityWrapper>();
            IElement element = (IElement)client.GetInstance();
            // Walks the element's Servers collection and wraps each IDomainDependency whose
            // SubtypeName names the requested wrapper type. Entries of any other kind are skipped.
            foreach (IDomainDependency dependency in element.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == typeof(TDomainDependencyEntityWrapper).FullName))
            {
                // used cast to ensure that wrapper must be a TDomainDependencyWrapper, otherwise control will fail
                TDomainDependencyEntityWrapper source = (TDomainDependencyEntityWrapper)EntityService.GetWrapperInstance(session, typeof(TDomainDependencyEntityWrapper).FullName, dependency);
                sources.Add(source);
            }

            return sources;
        }

        /// <summary>
        /// Get all dependency's target wrappers. If no target is found, empty list if returned.
        /// </summary>
        public static IList<TDomainDependencyEntityWrapper> GetDomainDependencyTargets<TDomainDependencyEntityWrapper>(this AbstractDomainEntityWrapper server, RiaSession session)
            where TDomainDependencyEntityWrapper : AbstractDomainEntityWrapper
        {
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TDomainDependencyEntityWrapper> targets = new List<TDomainDependencyEntityWrapper>();
            IElement element = (IElement)server.GetInstance();
            // Mirror of the source lookup, except that it walks the element's Clients collection
            // instead of Servers.
            foreach (IDomainDependency dependency in element.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == typeof(TDomainDependencyEntityWrapper).FullName))
            {
                // used cast to ensure that wrapper must be a TDomainDependencyWrapper, otherwise control will fail
                TDomainDependencyEntityWrapper target = (TDomainDependencyEntityWrapper)EntityService.GetWrapperInstance(session, typeof(TDomainDependencyEntityWrapper).FullName, dependency);
                targets.Add(target);
            }

            return targets;
        }

        /// <summary>
        /// Get all wrappers that are from dependency's source. If no source is found, empty list if returned.
        /// </summary>
        public static IList<TDomainElementEntityWrapper> GetDomainDependencyServer<TDomainElementEntityWrapper>(this AbstractDomainEntityWrapper dependency, RiaSession session)
            where TDomainElementEntityWrapper : class
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TDomainElementEntityWrapper> serverWrappers = new List<TDomainElementEntityWrapper>();
            // If the wrapped instance is not an IDomainDependency, nothing is added and an empty
            // list comes back.
            IDomainDependency dependencyElement = dependency.GetInstance() as IDomainDependency;
            if (dependencyElement != null)
            {
                // The server end is tested in this order: domain element, then abstract diagram,
                // then an object that is already a TDomainElementEntityWrapper. Only the first
                // branch that matches runs, so the list holds at most one wrapper.
                if (dependencyElement.ServerElement is IDomainElement)
                {
                    IDomainElement dependencyServer = dependencyElement.ServerElement as IDomainElement;
                    if (dependencyServer.SubtypeName == typeof(TDomainElementEntityWrapper).FullName)
                    {
                        // Casting through object lets this compile for any reference type T, since
                        // T is constrained only to class. The cast still throws at run time if the
                        // returned wrapper is not a T.
                        TDomainElementEntityWrapper serverElementEntityWrapper = (TDomainElementEntityWrapper)(object)EntityService.GetWrapperInstance(session, typeof(TDomainElementEntityWrapper).FullName, dependencyServer);
                        serverWrappers.Add(serverElementEntityWrapper);
                    }
                }
                else if (dependencyElement.ServerElement is IAbstractDiagram)
                {
                    IAbstractDiagram dependencyServer = dependencyElement.ServerElement as IAbstractDiagram;
                    if (dependencyServer.SubtypeName == typeof(TDomainElementEntityWrapper).FullName)
                    {
                        TDomainElementEntityWrapper serverElementEntityWrapper = (TDomainElementEntityWrapper)(object)EntityService.GetWrapperInstance(session, typeof(TDomainElementEntityWrapper).FullName, dependencyServer);
                        serverWrappers.Add(serverElementEntityWrapper);
                    }
                }
                else if (dependencyElement.ServerElement is TDomainElementEntityWrapper)
                {
                    // This branch skips both the subtype-name check and the session lookup. The
                    // server element itself is added, and 'as' cannot yield null here because the
                    // 'is' test has already passed.
                    serverWrappers.Add(dependencyElement.ServerElement as TDomainElementEntityWrapper);
                }
            }

            return serverWrappers;
        }

        /// <summary>
        /// Get all wrappers that are from dependency's client. If no client is found, empty list if returned.
        /// </summary>
        public static IList<TDomainElementEntityWrapper> GetDomainDependencyClient<TDomainElementEntityWrapper>(this AbstractDomainEntityWrapper dependency, RiaSession session)
            where TDomainElementEntityWrapper : class
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IList<TDomainElementEntityWrapper> clientWrappers = new List<TDomainElementEntityWrapper>();
            object instance = dependency.GetInstance();
            // Uses the same three-branch order and at-most-one result as
            // GetDomainDependencyServer, but applied to the dependency's ClientElement.
            if (instance is IDomainDependency)
            {
                IDomainDependency dependencyElement = instance as IDomainDependency;
                if (dependencyElement.ClientElement is IDomainElement)
                {
                    IDomainElement dependencyClient = dependencyElement.ClientElement as IDomainElement;
                    if (dependencyClient.SubtypeName == typeof(TDomainElementEntityWrapper).FullName)
                    {
                        TDomainElementEntityWrapper clientElementEntityWrapper = (TDomainElementEntityWrapper)(object)EntityService.GetWrapperInstance(session, typeof(TDomainElementEntityWrapper).FullName, dependencyClient);
                        clientWrappers.Add(clientElementEntityWrapper);
                    }
                }
                else if (dependencyElement.ClientElement is IAbstractDiagram)
                {
                    IAbstractDiagram dependencyClient = dependencyElement.ClientElement as IAbstractDiagram;
                    if (dependencyClient.SubtypeName == typeof(TDomainElementEntityWrapper).FullName)
                    {
                        TDomainElementEntityWrapper clientElementEntityWrapper = (TDomainElementEntityWrapper)(object)EntityService.GetWrapperInstance(session, typeof(TDomainElementEntityWrapper).FullName, dependencyClient);
                        clientWrappers.Add(clientElementEntityWrapper);
                    }
                }
                else if (dependencyElement.ClientElement is TDomainElementEntityWrapper)
                {
                    // The client object is added as it is, with no call to EntityService, because
                    // it is already of the requested type.
                    clientWrappers.Add(dependencyElement.ClientElement as TDomainElementEntityWrapper);
                }
            }

            return clientWrappers;
        }
    }
}
