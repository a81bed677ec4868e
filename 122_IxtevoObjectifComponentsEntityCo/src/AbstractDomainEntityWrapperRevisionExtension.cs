/*
 * Extension methods that navigate the element graph behind a revision wrapper. They unwrap the
 * parent's `IElementRevision` via `GetInstance()`, select related elements whose `SubtypeName`
 * matches the wrapper type named by the generic argument's attributes, and turn each match back
 * into a wrapper through `EntityService.GetWrapperInstance` on the given session. Every list
 * method follows the same order: validate arguments, unwrap, read the attribute types, filter,
 * wrap. `TryGetOwnerWrapper` walks upward to the single owner instead of downward to children.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

public static class AbstractDomainEntityWrapperRevisionExtension
{
	/// <summary>
	/// Returns one wrapper per child diagram element of the parent, in the order
	/// `ChildDiagramElements` yields them. It returns an empty list when nothing matches.
	/// </summary>
	public static IList<TChildDiagramElementWrapper> GetDiagramChildWrappers<TChildDiagramElementWrapper>(this AbstractDomainEntityWrapperRevision parent, RiaSession session) where TChildDiagramElementWrapper : AbstractDomainEntityWrapperRevision
	{
		if (parent is null) 
		{ 
			throw new ArgumentNullException(nameof(parent)); 
		}
		if (session is null) 
		{ 
			throw new ArgumentNullException(nameof(session)); 
		}

		IList<TChildDiagramElementWrapper> results = new List<TChildDiagramElementWrapper>();
		// `GetInstance()` must return an `IElementRevision`; any other object makes this cast
		// throw `InvalidCastException`.
		IElementRevision wrappedInstance = (IElementRevision)parent.GetInstance();
		// Two attributes on the generic wrapper type drive the filter.
		// `DomainEntityWrapperRevisionAttribute` gives the persistent entity type a child must be
		// assignable to, and `RevisionOfDomainEntityWrapper` gives the type whose full name a
		// child's `SubtypeName` must equal.
		Type entityType = DomainEntityWrapperRevisionAttribute.GetFromType(typeof(TChildDiagramElementWrapper)).EntityType;
		Type domainWrapperType = RevisionOfDomainEntityWrapper.GetFromType(typeof(TChildDiagramElementWrapper)).EntityType;
		// Both conditions must hold, so a child of the right CLR type but another subtype is
		// skipped. The foreach cast means a matching element that is not an
		// `IDiagramElementRevision` throws.
		foreach (IDiagramElementRevision childElement in wrappedInstance.ChildDiagramElements.Where(p => entityType.IsAssignableFrom(p.GetType()) && p.SubtypeName == domainWrapperType.FullName))
		{
			// The wrapper is resolved by the wrapper type's full name and then cast back, so the
			// service must return an instance of exactly that generic type.
			TChildDiagramElementWrapper wrapper = (TChildDiagramElementWrapper)EntityService.GetWrapperInstance(session, typeof(TChildDiagramElementWrapper).FullName, childElement);
			results.Add(wrapper);
		}

		return results;
	}

	/// <summary>
	/// Same pipeline as `GetDiagramChildWrappers`, but it reads the parent's `DomainElements` and
	/// casts matches to `IDomainElementRevision`.
	/// </summary>
	public static IList<TChildDomainElementWrapper> GetDomainElementChildWrappers<TChildDomainElementWrapper>(this AbstractDomainEntityWrapperRevision parent, RiaSession session) where TChildDomainElementWrapper : AbstractDomainEntityWrapperRevision
	{
		if (parent is null) 
		{ 
			throw new ArgumentNullException(nameof(parent)); 
		}
		if (session is null) 
		{ 
			throw new ArgumentNullException(nameof(session)); 
		}

		IList<TChildDomainElementWrapper> results = new List<TChildDomainElementWrapper>();
		IElementRevision wrappedInstance = (IElementRevision)parent.GetInstance();
		Type entityType = DomainEntityWrapperRevisionAttribute.GetFromType(typeof(TChildDomainElementWrapper)).EntityType;
		Type domainWrapperType = RevisionOfDomainEntityWrapper.GetFromType(typeof(TChildDomainElementWrapper)).EntityType;
		foreach (IDomainElementRevision childElement in wrappedInstance.DomainElements.Where(p => entityType.IsAssignableFrom(p.GetType()) && p.SubtypeName == domainWrapperType.FullName))
		{
			TChildDomainElementWrapper wrapper = (TChildDomainElementWrapper)EntityService.GetWrapperInstance(session, typeof(TChildDomainElementWrapper).FullName, childElement);
			results.Add(wrapper);
		}

		return results;
	}

	/// <summary>
	/// Unlike the element variants, this reads only the `RevisionOfDomainEntityWrapper` attribute.
	/// Dependencies are therefore filtered by `SubtypeName` alone, with no entity-type check.
	/// </summary>
	public static IList<TChildDomainElementWrapper> GetDomainDependencyChildWrappers<TChildDomainElementWrapper>(this AbstractDomainEntityWrapperRevision parent, RiaSession session) where TChildDomainElementWrapper : AbstractDomainEntityWrapperRevision
	{
		if (parent is null) 
		{ 
			throw new ArgumentNullException(nameof(parent)); 
		}
		if (session is null) 
		{ 
			throw new ArgumentNullException(nameof(session)); 
		}

		IList<TChildDomainElementWrapper> results = new List<TChildDomainElementWrapper>();
		IElementRevision wrappedInstance = (IElementRevision)parent.GetInstance();
		Type domainWrapperType = RevisionOfDomainEntityWrapper.GetFromType(typeof(TChildDomainElementWrapper)).EntityType;
		// `OfType` silently drops dependencies that are not `IDomainDependencyRevision`, so mixed
		// collections do not cause cast failures here.
		foreach (IDomainDependencyRevision childElement in wrappedInstance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == domainWrapperType.FullName))
		{
			TChildDomainElementWrapper wrapper = (TChildDomainElementWrapper)EntityService.GetWrapperInstance(session, typeof(TChildDomainElementWrapper).FullName, childElement);
			results.Add(wrapper);
		}

		return results;
	}


	public static void SetOwnerWrapper(this AbstractDomainEntityWrapperRevision child, AbstractDomainEntityWrapperRevision owner)
	{
		throw new InvalidOperationException("Operation is not allowed.");
	}

	/// <summary>
	/// Resolves the child's owner as a wrapper of the requested type name. It returns false, with a
	/// null out value, when there is no owner, the owner is of an unhandled kind, the name does not
	/// match, or the service yields no wrapper.
	/// </summary>
	public static bool TryGetOwnerWrapper(this AbstractDomainEntityWrapperRevision child, RiaSession session, string expectedOwnerWrapperTypeFullName, out AbstractDomainEntityWrapperRevision parentEntityWrapper)
	{
		if (child is null) 
		{ 
			throw new ArgumentNullException(nameof(child)); 
		}
		if (session is null) 
		{ 
			throw new ArgumentNullException(nameof(session)); 
		}
		// An empty name is rejected just like null, both via `ArgumentNullException`.
		if (string.IsNullOrEmpty(expectedOwnerWrapperTypeFullName)) 
		{ 
			throw new ArgumentNullException(nameof(expectedOwnerWrapperTypeFullName)); 
		}

		IElementRevision wrappedInstance = (IElementRevision)child.GetInstance();
		if (wrappedInstance.Owner is null)
		{
			parentEntityWrapper = null;
			return false;
		}

		object ownerElement = null;
		string typeName = "";
		// The checks run in order: domain element, then domain dependency, then diagram element.
		// An owner implementing several of these interfaces is treated as the first one that
		// matches.
		if (wrappedInstance.Owner is IDomainElementRevision) 
		{ 
			ownerElement = wrappedInstance.Owner as IDomainElementRevision; 
			typeName = (wrappedInstance.Owner as IDomainElementRevision).SubtypeName; 
		}
		else if (wrappedInstance.Owner is IDomainDependencyRevision) 
		{ 
			ownerElement = wrappedInstance.Owner as IDomainDependencyRevision; 
			typeName = (wrappedInstance.Owner as IDomainDependencyRevision).SubtypeName; 
		}
		else if (wrappedInstance.Owner is IDiagramElementRevision) 
		{ 
			ownerElement = wrappedInstance.Owner as IDiagramElementRevision; 
			typeName = (wrappedInstance.Owner as IDiagramElementRevision).SubtypeName; 
		}
		// The expected name must be the owner's `SubtypeName` with "Revision" appended. For
		// example, `SubtypeName` "A.Actor" matches only "A.ActorRevision"; "A.Actor" alone fails
		// and returns false.
		if (ownerElement != null && expectedOwnerWrapperTypeFullName == $"{typeName}Revision")
		{
			parentEntityWrapper = EntityService.GetWrapperInstance(session, expectedOwnerWrapperTypeFullName, ownerElement) as AbstractDomainEntityWrapperRevision;
			// The `as` cast yields null when the service returns some other type, which turns into
			// a false result rather than an exception.
			return !(parentEntityWrapper is null);
		}

		parentEntityWrapper = null;
		return false;
	}


	/// <summary>
	/// Reads the client's `Servers` collection and wraps each `IDomainDependencyRevision` whose
	/// `SubtypeName` equals the attribute-named type. The result is an empty list when none match.
	/// </summary>
	public static IList<TDomainDependencyEntityWrapper> GetDomainDependencySources<TDomainDependencyEntityWrapper>(this AbstractDomainEntityWrapperRevision client, RiaSession session) where TDomainDependencyEntityWrapper : AbstractDomainEntityWrapperRevision
	{
		if (client is null) 
		{ 
			throw new ArgumentNullException(nameof(client)); 
		}
		if (session is null) 
		{ 
			throw new ArgumentNullException(nameof(session)); 
		}

		IList<TDomainDependencyEntityWrapper> results = new List<TDomainDependencyEntityWrapper>();
		IElementRevision wrappedInstance = (IElementRevision)client.GetInstance();
		Type domainWrapperType = RevisionOfDomainEntityWrapper.GetFromType(typeof(TDomainDependencyEntityWrapper)).EntityType;
		foreach (IDomainDependencyRevision domainDependency in wrappedInstance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == domainWrapperType.FullName))
		{
			TDomainDependencyEntityWrapper wrapper = (TDomainDependencyEntityWrapper)EntityService.GetWrapperInstance(session, typeof(TDomainDependencyEntityWrapper).FullName, domainDependency);
			results.Add(wrapper);
		}

		return results;
	}

	/// <summary>
	/// Mirror of `GetDomainDependencySources` for the other direction: it reads the server's
	/// `Clients` collection, with the same `SubtypeName` filter and wrapping.
	/// </summary>
	public static IList<TDomainDependencyEntityWrapper> GetDomainDependencyTargets<TDomainDependencyEntityWrapper>(this AbstractDomainEntityWrapperRevision server, RiaSession session) where TDomainDependencyEntityWrapper : AbstractDomainEntityWrapperRevision
	{
		if (server is null) 
		{ 
			throw new ArgumentNullException(nameof(server)); 
		}
		if (session is null) 
		{ 
			throw new ArgumentNullException(nameof(session)); 
		}

		IList<TDomainDependencyEntityWrapper> results = new List<TDomainDependencyEntityWrapper>();
		IElementRevision wrappedInstance = (IElementRevision)server.GetInstance();
		Type domainWrapperType = RevisionOfDomainEntityWrapper.GetFromType(typeof(TDomainDependencyEntityWrapper)).EntityType;
		foreach (IDomainDependencyRevision domainDependency in wrappedInstance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == domainWrapperType.FullName))
		{
			TDomainDependencyEntityWrapper wrapper = (TDomainDependencyEntityWrapper)EntityService.GetWrapperInstance(session, typeof(TDomainDependencyEntityWrapper).FullName, domainDependency);
			results.Add(wrapper);
		}

		return results;
	}
}
}
