using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
	/// <summary>
	/// Filters the view types a session may not offer, whatever the client asks for.
	/// </summary>
	internal static class ViewTypeStaticFilterExtension
	{
		/// <summary>
		/// The view types whose view data type no type filter (e.g. the user's profile) forbids to
		/// the session, in their order.
		/// </summary>
		public static IEnumerable<ViewType> ApplyStaticFilter(this IEnumerable<ViewType> viewTypes, RiaSession session)
		{
			return viewTypes.Where(vt => !FilterService.IsTypeForbidden(session, vt.FullyQualifiedName));
		}
	}
}
