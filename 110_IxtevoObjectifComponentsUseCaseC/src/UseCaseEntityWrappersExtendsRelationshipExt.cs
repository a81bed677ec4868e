/*
 * Gives an extends relationship a typed view of its outgoing extension point relationships. Its
 * Servers are filtered to domain dependencies tagged with the UseCaseExtensionPointRelationship
 * subtype name, and each match is wrapped for the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>
	/// Extension method wrappers for the entity IExtendsRelationship.
	/// </summary>
	[EntityWrapperExtension(typeof(IExtendsRelationship))]
	public static class UseCaseEntityWrappersExtendsRelationshipExt
	{
		/// <summary>
		/// The extension point relationships among the relationship's Servers, each wrapped anew.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(UseCaseExtensionPointRelationship))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<UseCaseExtensionPointRelationship> GetOutgoingExtensionPointRelationships(this IExtendsRelationship iExtendsRelationship, RiaSession session)
		{
			var results = new List<UseCaseExtensionPointRelationship>();
			// The subtype match is an exact, case-sensitive string comparison, so a dependency
			// whose SubtypeName is null or names another wrapper is skipped; each call allocates
			// new wrappers, so two calls return distinct objects for the same dependency.
			foreach (var each in iExtendsRelationship.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship"))
			{
				results.Add(new UseCaseExtensionPointRelationship(session, each));
			}
			return results;
		}
	}
}
