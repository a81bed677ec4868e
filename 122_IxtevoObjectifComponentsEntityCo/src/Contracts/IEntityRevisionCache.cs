using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts
{
	/// <summary>
	/// Cache of revision instances, looked up by entity type name, owner key name and value, and
	/// revision point id; entries may be cleared while the application runs, so a miss must be
	/// handled by loading from the backend.
	/// </summary>
	public interface IEntityRevisionCache
	{
		/// <summary>
		/// Retrieves the specific revision of an entity's owner.
		/// </summary>
		/// <remarks>This method is used to retrieve a specific revision associated to some action within revision cascaded-traversal logics.</remarks>
		/// <typeparam name="TRevisionType">Data-Type of the revison instance that is returned as "out revisionReference" parameter.</typeparam>
		/// <param name="baseEntityType">Fully qualified type name of the entity being the owner in the revision being retrieved.</param>
		/// <param name="ownerKeyName">The name of id field/property that corresponds to the owner.</param>
		/// <param name="ownerKey">The id value that corresponds to the owner (<paramref name="ownerKeyName"/>).</param>
		/// <param name="revisionPointId">Id if the owner's entity revision - the revision at which the owner was cached.</param>
		/// <param name="ownerReference">Revision instance retrieved from the cache.</param>
		bool TryGetOwnerRevisionReferenceFromCache<TRevisionType>(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, out TRevisionType ownerReference)
			where TRevisionType : class, IRevision;

		/// <summary>
		/// Adds information to the internal set which entity instances, referenced by the given data arguments, were removed.
		/// </summary>
		/// <param name="baseEntityType">The type of the entity which is later on in the cache used to request the to be removed instance</param>
		/// <param name="ownerKeyName">The keyname or property/field-name which later on is used to matched a compatible revision.</param>
		/// <param name="ownerKey">The ownerKey (value for the property/field <paramref name="ownerKeyName"/>) that will later on be used to matched a compatible revision</param>
		/// <param name="revisionPointId">The id of the owner's revision point</param>
		/// <param name="ownerReference">Revision instance retrieved from backend and to be put into the cache.</param>
		/// <remarks>The cache internally gets cleared periodically in the application lifetime, hence the mechanism does only work until a mandatory clearance occurs.</remarks>
		void AddOwnerRevisionReferenceToCache(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, object ownerReference);

		/// <summary>
		/// Like <see cref="AddOwnerRevisionReferenceToCache"/> but for collections as owner in relations (instead of instances).
		/// </summary>
		void AddRevisionCollectionToCache(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, IList<object> revisionInstance);

		/// <summary>
		/// Like <see cref="AddOwnerRevisionReferenceToCache"/> with owner keyName and key matched using an entity's id.
		/// </summary>
		void AddRevisionToCache(string baseEntityType, long key, long revisionPointId, object revisionInstance);

		/// <summary>
		/// Like <see cref="TryGetOwnerRevisionReferenceFromCache{TRevisionType}"/> with owner keyName and key matched using an entity's id.
		/// </summary>
		bool TryGetRevisionFromCache<TRevisionType>(string baseEntityType, long key, long revisionPointId, out TRevisionType revisionInstance)
			where TRevisionType : class, IRevision;

		/// <summary>
		/// Like <see cref="TryGetOwnerRevisionReferenceFromCache{TRevisionType}"/> but for collections as relations.
		/// </summary>
		bool TryGetRevisionCollectionFromCache<TRevisionType>(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, out IList<TRevisionType> revisionCollection)
			where TRevisionType : class, IRevision;
	}
}
