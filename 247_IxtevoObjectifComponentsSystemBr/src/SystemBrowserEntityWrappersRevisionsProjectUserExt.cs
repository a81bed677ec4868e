/*
 * Adds to ProjectUserRevision an extension that collects the user's domain element revisions whose
 * subtype name matches the SystemBrowserSettings type. It wraps each of them in a
 * SystemBrowserSettingsRevision bound to the given session.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappersRevisions
{
    [EntityWrapperExtensionAttribute(typeof(ProjectUserRevision))]
    public static class SystemBrowserEntityWrappersRevisionsProjectUserExt
	{
        [Subsets(typeof(IElementRevision), "DomainElements")]
		[ExtensionMethodWrapperType(typeof(SystemBrowserSettingsRevision))]
		public static IList<SystemBrowserSettingsRevision> GetSystemBrowserSettings(
			this ProjectUserRevision projectUserRevision, RiaSession session)
		{
			IList<SystemBrowserSettingsRevision> projectUserRevisions = new List<SystemBrowserSettingsRevision>();
			 
			// Matching is an exact string comparison on the full type name, and elements with any
			// other subtype are skipped. A user with no matching elements gets an empty list
			// rather than null.
			foreach (var el in projectUserRevision.DomainElements
				.Where(p =>
					p.SubtypeName == "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.SystemBrowserSettings"))
			{
				projectUserRevisions.Add(new SystemBrowserSettingsRevision(session, el));
			}
			return projectUserRevisions;
		}
	}
}
