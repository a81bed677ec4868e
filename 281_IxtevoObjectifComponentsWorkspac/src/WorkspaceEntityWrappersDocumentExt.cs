/*
 * Collects the Document's Clients that are IDomainDependency entries of subtype
 * ViewGroupReferenceItem and wraps each one, with the given session, in a new
 * ViewGroupReferenceItem. The session is not used for the lookup; it is only passed to each
 * wrapper.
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
	/// Class WorkspaceEntityWrappersDocumentExt offers domain specific extension methods for wrapped domain entity <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Document"/>.
	/// </summary>
	[EntityWrapperExtension(typeof(Document))]
	public static class WorkspaceEntityWrappersDocumentExt
	{
		/// <summary>
		/// Gets the subtype Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem of wrapped entity Document.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ViewGroupReferenceItem))]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<ViewGroupReferenceItem> GetViewGroupReferenceItems(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Document document, RiaSession session)
		{
			// A new list is built on every call, so a document with no matching clients yields an
			// empty list, not null.
			IList<ViewGroupReferenceItem> returnValue = new List<ViewGroupReferenceItem>();
			// OfType drops clients that are not dependencies, and null entries, before the exact,
			// case-sensitive subtype check. A null document throws here when Clients is read.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency itemElement in document.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
			{
				// Every call makes new wrapper objects, in Clients order.
				returnValue.Add(new ViewGroupReferenceItem(session, itemElement));
			}
			return returnValue;
		}
	}
}
