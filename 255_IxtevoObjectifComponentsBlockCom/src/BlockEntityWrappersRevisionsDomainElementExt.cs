/*
 * Adds extension methods on IDomainElementRevision that find the elements referencing a revision,
 * using the given session, and wrap them in revision classes. Each method asks
 * GetReferencingElements for those elements, keeps the ones whose SubtypeName names one wrapper
 * type, and wraps each in that type. Every call builds a new list, which is empty when nothing
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	[EntityWrapperExtension(typeof(IDomainElementRevision))]
	public static class BlockEntityWrappersRevisionsDomainElementExt 
	{
		[ExtensionMethodWrapperType(typeof(SignalPropertyRevision))]
		public static IList<SignalPropertyRevision> GetSignalProperties(this IDomainElementRevision iDomainElementRevision, RiaSession session)
		{
			IList<SignalPropertyRevision> signalPropertys = new List<SignalPropertyRevision>();
			// OfType drops referencing elements that are not IDomainElementRevision before the
			// SubtypeName filter. The filter is an exact, case-sensitive string comparison.
			foreach (IDomainElementRevision iDomainElement in iDomainElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty"))
			{
				signalPropertys.Add(new SignalPropertyRevision(session, iDomainElement));
			}
			return signalPropertys;
		}

		[ExtensionMethodWrapperType(typeof(PortRevision))]
		public static IList<PortRevision> GetPorts(this IDomainElementRevision iDomainElementRevision, RiaSession session)
		{
			IList<PortRevision> ports = new List<PortRevision>();
			// Same steps as GetSignalProperties, but keeps only Port subtypes. The list keeps the
			// order in which GetReferencingElements returns them.
			foreach (IDomainElementRevision iDomainElement in iDomainElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port"))
			{
				ports.Add(new PortRevision(session, iDomainElement));
			}
			return ports;
		}
	}
}
