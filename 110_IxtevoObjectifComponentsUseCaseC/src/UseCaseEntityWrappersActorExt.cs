/*
 * Collects the context-actor relationships of an actor by walking its Servers, keeping only domain
 * dependencies whose SubtypeName names the ContextActorRelationship wrapper, and wrapping each
 * match in a new ContextActorRelationship bound to the caller's session.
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
	/// Extension method wrappers for interface IActor (the live counterpart of UseCaseEntityWrappersRevisionsActorExt).
	/// </summary>
	[EntityWrapperExtension(typeof(IActor))]
	public static class UseCaseEntityWrappersActorExt
	{
		[ExtensionMethodWrapperType(typeof(ContextActorRelationship))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<ContextActorRelationship> GetContextActorRelationships(this IActor iActor, RiaSession session)
		{
			IList<ContextActorRelationship> containedElements = new List<ContextActorRelationship>();
			// OfType drops servers that are not domain dependencies before the exact string match
			// on SubtypeName; an actor with no matches returns an empty list, never null.
			foreach (var element in iActor.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship"))
			{
				containedElements.Add(new ContextActorRelationship(session, element));
			}
			return containedElements;
		}
	}
}
