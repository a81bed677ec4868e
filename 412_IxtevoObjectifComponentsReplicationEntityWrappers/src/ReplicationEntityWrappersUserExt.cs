using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers
{
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.User))]
	public static class ReplicationEntityWrappersUserExt
	{
		/// <summary>
		/// The user's recently imported XMI file settings, told apart from the user's other domain
		/// elements by their SubtypeName; empty when there is none.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RecentlyImportedXmiFileSetting))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<RecentlyImportedXmiFileSetting> GetRecentlyImportedXmiFileSetting(this User user, RiaSession session)
		{
			return user.DomainElements
				.Where(p => p.SubtypeName == typeof(RecentlyImportedXmiFileSetting).FullName)
				.Select(instance => new RecentlyImportedXmiFileSetting(session, instance))
				.ToList();
		}
	}
}
