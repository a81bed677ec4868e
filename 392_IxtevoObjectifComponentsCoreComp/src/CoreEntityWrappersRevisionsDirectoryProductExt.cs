/*
 * Adds to DirectoryProductRevision an inverse lookup: it finds the ProjectIcsFileSettings
 * revisions whose IcsDirectoryProduct property refers to this product, which is the reverse of
 * ProjectIcsFileSettingsRevision.IcsDirectoryProduct.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
	/// <summary>
	/// Wrapper extension methods for <see cref="DirectoryProductRevision"/>.
	/// </summary>
	[EntityWrapperExtension(typeof (DirectoryProductRevision))]
	public static class CoreEntityWrappersRevisionsDirectoryProductExt
	{
		/// <summary>
		/// Gets ProjectIcsFileSettings.
		/// </summary>
		/// <param name="directoryProductRevision">DirectoryProductRevision to be used.</param>
		/// <param name="session">Ria session to be used.</param>
		/// <returns>ProjectIcsFileSettings list.</returns>
		[ExtensionMethodWrapperType(typeof (ProjectIcsFileSettingsRevision))]
		[InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings", "IcsDirectoryProduct")]
		public static IList<ProjectIcsFileSettingsRevision> GetProjectIcsFileSettings(this DirectoryProductRevision directoryProductRevision, RiaSession session)
		{
			var list = new List<ProjectIcsFileSettingsRevision>();

			// Referencing elements are found through the IcsDirectoryProduct property name, and
			// only those whose SubtypeName is the full ProjectIcsFileSettings type name are kept;
			// the Where is lazy and is evaluated during the loop below.
			var icsFileSettingsRevisions = directoryProductRevision.GetReferencingDomainElementsForInverseReverence("IcsDirectoryProduct", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings");

			foreach (var icsFileSettingsRevision in icsFileSettingsRevisions)
			{
				// Each match is wrapped with the caller's session, so the wrappers can run their
				// own owner queries through it.
				list.Add(new ProjectIcsFileSettingsRevision(session, icsFileSettingsRevision));
			}

			// Each call builds fresh wrappers, and the list is empty, not null, when nothing
			// refers to this product.
			return list;
		}
	}
}
