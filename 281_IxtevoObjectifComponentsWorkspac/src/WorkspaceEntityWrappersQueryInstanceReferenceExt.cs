/*
 * Wraps each Client of a QueryInstanceReference that is an IDomainDependency of subtype
 * ViewGroupReferenceItem in a new ViewGroupReferenceItem bound to the given session. The lookup
 * itself uses no session.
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

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
	/// <summary>
	/// Class WorkspaceEntityWrappersQueryInstanceReferenceExt offers domain specific extension methods for wrapped domain entity <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference"/>.
	/// </summary>
	[EntityWrapperExtension(typeof(QueryInstanceReference))]
	public static class WorkspaceEntityWrappersQueryInstanceReferenceExt
	{
		/// <summary>
		/// Gets the subtype Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem of wrapped entity QueryInstanceReference.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference queryInstanceReference, RiaSession session)
		{
			// A new list on each call; callers get an empty list, not null, when nothing matches.
			IList<ViewGroupReferenceItem> returnValue = new List<ViewGroupReferenceItem>();
			// Non-dependency and null clients are removed by OfType. The subtype test is an exact,
			// case-sensitive string comparison, so any other subtype name is skipped. A null
			// receiver throws when Clients is read.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency itemElement in queryInstanceReference.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
			{
				// Every call creates fresh wrappers, in Clients order.
				returnValue.Add(new ViewGroupReferenceItem(session, itemElement));
			}
			return returnValue;
		}
	}
}
