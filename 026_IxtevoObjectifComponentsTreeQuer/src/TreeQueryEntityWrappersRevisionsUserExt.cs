/*
 * Adds to UserRevision an extension that takes the user's domain element revisions of the
 * CustomizedViewTypeSettings subtype and wraps each in a CustomizedViewTypeSettingsRevision bound
 * to the given session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappersRevisions
{
	/// <summary>
	/// Extensions for user revision.
	/// </summary>
	[EntityWrapperExtension(typeof(UserRevision))]
	public static class TreeQueryEntityWrappersRevisionsUserExt
	{
		/// <summary>
		/// Gets the customized view type settings owned by this user.
		/// </summary>
		/// <returns>The list of customized view type settings</returns>
		[Subsets(typeof(IElementRevision), "DomainElements")]
		[ExtensionMethodWrapperType(typeof(CustomizedViewTypeSettingsRevision))]
		public static IList<CustomizedViewTypeSettingsRevision> GetCustomizedViewTypeSettings(this UserRevision userRevision, RiaSession session)
		{
			IList<CustomizedViewTypeSettingsRevision> result = new List<CustomizedViewTypeSettingsRevision>();

			// Matching is an exact, case-sensitive comparison with the full subtype name, so other
			// subtypes are skipped; the order of DomainElements is kept.
			foreach (IDomainElementRevision draft in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers.CustomizedViewTypeSettings"))
			{
				// The constructor throws on a null session, so a null session fails only when at
				// least one element matches.
				result.Add(new CustomizedViewTypeSettingsRevision(session, draft));
			}
			// With no matching elements, the result is an empty list, never null.
			return result;
		}
	}
}
