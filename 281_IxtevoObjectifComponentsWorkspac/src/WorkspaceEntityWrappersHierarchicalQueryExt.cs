/*
 * Two lookups for a HierarchicalQuery, each returning newly created wrappers. The first filters
 * the query's own Clients by the ViewGroupReferenceItem subtype. The second asks IElementExtension
 * for dependencies tied to the query through the inverse role name "DynamicHierarchicalQuery",
 * then keeps only those of the ViewGroupCommandItem subtype. The session is passed on to each
 * wrapper, and the second lookup also uses it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
	/// <summary>
	/// Class WorkspaceEntityWrappersHierarchicalQueryExt offers domain specific extension methods for wrapped domain entity <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery"/>.
	/// </summary>
	[EntityWrapperExtension(typeof(HierarchicalQuery))]
	public static class WorkspaceEntityWrappersHierarchicalQueryExt
	{
		/// <summary>
		/// Gets the subtype Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem of wrapped entity HierarchicalQuery.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery hierarchicalQuery, RiaSession session)
		{
			// A fresh list per call; an empty list, never null, when no client matches.
			IList<ViewGroupReferenceItem> returnValue = new List<ViewGroupReferenceItem>();
			// OfType skips clients that are not IDomainDependency, and nulls, before the exact
			// subtype string match. For clients [reference item dependency, command item
			// dependency] only the first is kept.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency itemElement in hierarchicalQuery.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
			{
				// Each call wraps the same entities in new objects, so results from two calls are
				// distinct instances.
				returnValue.Add(new ViewGroupReferenceItem(session, itemElement));
			}
			return returnValue;
		}

		/// <summary>
		/// Gets the subtype Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem of referencing domain entities of wrapped entity HierarchicalQuery with reversed link using inverse role name DynamicHierarchicalQuery.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ViewGroupCommandItem))]
		[InverseDomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem", "DynamicHierarchicalQuery")]
		public static IList<ViewGroupCommandItem> GetReferencingViewGroupCommandItems(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery hierarchicalQuery, RiaSession session)
		{
			// Empty when no referencing dependency has the command item subtype.
			IList<ViewGroupCommandItem> returnValue = new List<ViewGroupCommandItem>();
			// Unlike the method above, this lookup does not read Clients. It passes the query, the
			// role name and the session to GetReferencingDomainDependenciesForInverseReference,
			// and the subtype filter is applied to its result. Renaming the role string or the
			// subtype string silently yields an empty list.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency itemElement in IElementExtension.GetReferencingDomainDependenciesForInverseReference(hierarchicalQuery, "DynamicHierarchicalQuery", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
			{
				// Wrappers are created in the order the lookup returns them.
				returnValue.Add(new ViewGroupCommandItem(session, itemElement));
			}
			return returnValue;
		}
	}
}
