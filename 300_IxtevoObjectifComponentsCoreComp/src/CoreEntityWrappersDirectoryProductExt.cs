using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
	/// <summary>
	/// Class <c>CoreEntityWrappersDirectoryProductExt</c> contains the DirectoryProduct extension methods.
	/// </summary>
	[EntityWrapperExtension(typeof(DirectoryProduct))]
	public static class CoreEntityWrappersDirectoryProductExt
	{
		/// <summary>
		/// Gets the project ICS file settings from the given directory product.
		/// </summary>
		/// <param name="directoryProduct">The directory product.</param>
		/// <param name="session">The session.</param>
		/// <returns>Collection of project ICS file settings.</returns>
		[ExtensionMethodWrapperType(typeof(ProjectIcsFileSettings))]
		[InverseDomainElementProperty(typeof(IDomainElementProperty), "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings", "IcsDirectoryProduct")]
		public static IList<ProjectIcsFileSettings> GetProjectIcsFileSettings(this DirectoryProduct directoryProduct, RiaSession session)
		{
			// A new list is returned on every call, so changing it does not affect the stored
			// associations. It is empty when nothing refers to the product.
			var projectOptionIcsRuleWrappers = new List<ProjectIcsFileSettings>();

			// Any kind of element can refer to the product through "IcsDirectoryProduct", so only
			// those whose SubtypeName matches this wrapper's type string are wrapped. That string
			// must match the one given to new ProjectIcsFileSettings instances.
			foreach (var r in directoryProduct.GetReferencingDomainElementsForInverseReverence("IcsDirectoryProduct", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings"))
			{
				projectOptionIcsRuleWrappers.Add(new ProjectIcsFileSettings(session, r));
			}
			return projectOptionIcsRuleWrappers;
		}

	}
}
