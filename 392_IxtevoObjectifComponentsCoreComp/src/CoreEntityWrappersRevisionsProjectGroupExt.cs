/*
 * Adds to ProjectGroupRevision a lookup of its SystemNotificationSettings revisions. They are
 * taken from the group's own DomainElements rather than found through a reference query, and each
 * one is wrapped with the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
	/// <summary>
	/// Wrapper extension methods for <see cref="ProjectGroupRevision"/>.
	/// </summary>
	[EntityWrapperExtension(typeof (ProjectGroupRevision))]
	public static class CoreEntityWrappersRevisionsProjectGroupExt
	{
		/// <summary>
		/// Gets SystemNotificationSettings.
		/// </summary>
		/// <param name="projectGroupRevision">ProjectGroupRevision to be used.</param>
		/// <param name="session">Ria session to be used.</param>
		/// <returns>SystemNotificationSettings list.</returns>
		[ExtensionMethodWrapperType(typeof (SystemNotificationSettingsRevision))]
		[Subsets(typeof (IElementRevision), "DomainElements")]
		public static IList<SystemNotificationSettingsRevision> GetSystemNotificationSettings(this ProjectGroupRevision projectGroupRevision, RiaSession session)
		{
			var list = new List<SystemNotificationSettingsRevision>();

			// Only elements whose SubtypeName equals the full SystemNotificationSettings type name
			// are kept; other kinds of element in DomainElements are skipped.
			var systemNotificationSettingsRevisions = projectGroupRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings");

			foreach (var systemNotificationSettingsRevision in systemNotificationSettingsRevisions)
			{
				list.Add(new SystemNotificationSettingsRevision(session, systemNotificationSettingsRevision));
			}

			// A new list of fresh wrappers is built on every call; it is empty, not null, when the
			// group holds no matching element.
			return list;
		}
	}
}
