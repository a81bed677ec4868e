using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts
{
	/// <summary>
	/// A revision of an entity of any type, as the "IEntityRevision" mapping returns it (keyed by
	/// EntityId and EntityRevisionPointId).
	/// </summary>
	public interface IEntityRevision : IRevision
	{
	}
}
