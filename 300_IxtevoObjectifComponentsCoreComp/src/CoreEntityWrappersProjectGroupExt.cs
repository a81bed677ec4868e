using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
	/// <summary>
	/// Class <c>CoreEntityWrappersProjectGroupExt</c> contains the ProjectGroup extension methods.
	/// </summary>
	[EntityWrapperExtension(typeof(ProjectGroup))]
	public static class CoreEntityWrappersProjectGroupExt
	{
		/// <summary>
		/// Gets the SystemNotificationSettings from the given ProjectGroup.
		/// </summary>
		/// <param name="projectGroup">The project group.</param>
		/// <param name="session">The session.</param>
		/// <returns>Collection of system notification settings.</returns>
		[ExtensionMethodWrapperType(typeof(SystemNotificationSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SystemNotificationSettings> GetSystemNotificationSettings(this ProjectGroup projectGroup, RiaSession session)
		{
			// The result is a fresh list of new wrappers each time, and it is empty if the group
			// holds no matching elements.
			var systemNotificationSettingsWrappers = new List<SystemNotificationSettings>();

			// The group's DomainElements collection holds elements of many kinds, and only those
			// whose SubtypeName is exactly this type string are wrapped. A renamed wrapper type
			// would silently find nothing.
			foreach (var domainElement in projectGroup.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings"))
			{
				systemNotificationSettingsWrappers.Add(new SystemNotificationSettings(session, domainElement));
			}
			return systemNotificationSettingsWrappers;
		}

	}
}
