/*
 * Represents one stored revision of an extension. Plain fields hold the values captured at that
 * revision. Every relationship is fetched on demand through RevisionQueryService, using the
 * revision's session, the extension id or a stored foreign id, and a revision point. Most
 * relationships come in three forms: a property that reads at ContextRevisionPointId, a Get method
 * taking an explicit revision point, and a Get method taking an IEntityRevisionCache that still
 * reads at ContextRevisionPointId. Nothing is memoised on the object, so each read of a
 * relationship property runs a fresh query with the current ContextRevisionPointId.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Ties this revision type to the Extension entity whose revisions it records.
	/// </summary>
	[RevisionedEntityType(typeof(Extension))]
	public class ExtensionRevision : IElementRevision
	{
#region Persisted properties

		/// <summary>
		/// Key of this revision record, exposed as ExtensionRevisionPointId. It is distinct from
		/// the extension id below, which is what the relationship lookups use.
		/// </summary>
		private long _extensionRevisionPointId;

		/// <summary>
		/// Id of the revisioned extension. Every owner-side lookup below passes it as the owner key
		/// matched against the "Extension" column, and the deployment package lookup matches it
		/// against "Owner".
		/// </summary>
		private long _extensionId;

		private string _entityOrWrapperType;

		private string _contextFilter;

	
		/// <summary>
		/// Foreign ids stored with the revision, each possibly null. ResponseSchema, RequestSchema
		/// and ContextStereoType resolve them into revisions, while the GetXxxId methods return
		/// them unresolved.
		/// </summary>
		protected long? _responseSchema;

		protected long? _requestSchema;

		protected long? _contextStereoType;

		private string _description;

		private long? _executionTimeout;

		private AccessKind _requiredAccessRights;

		private long? _fileProductUploadTimeout;

		private long? _fileProductDownloadTimeout;


#endregion

#region Methods

		public virtual long ExtensionRevisionPointId
		{
			get { return _extensionRevisionPointId; }
		}

		public virtual long ExtensionId
		{
			get { return _extensionId; }
		}

		public virtual string EntityOrWrapperType
		{
			get { return _entityOrWrapperType; }
		}

		[LargeTextFormat("Undefined")]
		public virtual string ContextFilter
		{
			get { return _contextFilter; }
		}

		/// <summary>
		/// Finds the single file product revision whose "Extension" column holds this extension's
		/// id, as of ContextRevisionPointId, rather than a collection.
		/// </summary>
		public virtual FileProductRevision MainScript
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevision<FileProductRevision>(_session, "IElementRevision", "FileProductRevision", "FileProductId", "Extension", "FileProductRevisionPointId", _extensionId, ContextRevisionPointId); }
		}

		/// <summary>
		/// Same lookup as MainScript but at the given revision point, leaving
		/// ContextRevisionPointId untouched so another point can be inspected without re-targeting
		/// this object.
		/// </summary>
		public virtual FileProductRevision GetMainScript(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<FileProductRevision>(_session, "IElementRevision", "FileProductRevision", "FileProductId", "Extension", "FileProductRevisionPointId", _extensionId, contextRevisionPointId);
		}

		/// <summary>
		/// State machine action revisions that refer to this extension through their "Extension"
		/// column, returned read-only at ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<IStateMachineActionRevision> CallingStateMachineActions
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "Extension", "IStateMachineActionRevisionPointId", _extensionId, ContextRevisionPointId); }
		}

		public virtual ReadOnlyCollection<IStateMachineActionRevision> GetCallingStateMachineActions(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "Extension", "IStateMachineActionRevisionPointId", _extensionId, contextRevisionPointId);
		}

		/// <summary>
		/// Extension command revisions found through their "Extension" column, following the same
		/// owner-side pattern as CallingStateMachineActions.
		/// </summary>
		public virtual ReadOnlyCollection<ExtensionCommandRevision> CallingExtensionCommands
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionCommandRevision>(_session, "ExtensionCommandRevision", "ExtensionCommandRevision", "ExtensionCommandId", "Extension", "ExtensionCommandRevisionPointId", _extensionId, ContextRevisionPointId); }
		}

		public virtual ReadOnlyCollection<ExtensionCommandRevision> GetCallingExtensionCommands(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionCommandRevision>(_session, "ExtensionCommandRevision", "ExtensionCommandRevision", "ExtensionCommandId", "Extension", "ExtensionCommandRevisionPointId", _extensionId, contextRevisionPointId);
		}

		/// <summary>
		/// Inverse lookup that resolves the stored _responseSchema id into its schema revision at
		/// ContextRevisionPointId, instead of searching by the extension id.
		/// </summary>
		public virtual ExtensionSchemaRevision ResponseSchema
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _responseSchema, ContextRevisionPointId); }
		}

		public virtual ExtensionSchemaRevision GetResponseSchema(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _responseSchema, contextRevisionPointId);
		}

		/// <summary>
		/// Resolves _requestSchema the same way. It shares every name argument with ResponseSchema
		/// and differs only in the stored id passed.
		/// </summary>
		public virtual ExtensionSchemaRevision RequestSchema
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _requestSchema, ContextRevisionPointId); }
		}

		public virtual ExtensionSchemaRevision GetRequestSchema(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _requestSchema, contextRevisionPointId);
		}

		/// <summary>
		/// Resolves _contextStereoType against the IStereoTypeRevision names, so the result is
		/// typed by interface rather than by a concrete revision class.
		/// </summary>
		public virtual IStereoTypeRevision ContextStereoType
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId); }
		}

		public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, contextRevisionPointId);
		}

		/// <summary>
		/// Relationship rows linking stereotypes to this extension, found by their "Extension"
		/// column.
		/// </summary>
		public virtual ReadOnlyCollection<StereotypeExtensionRshipRevision> StereoTypeExtensionRships
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeExtensionRshipRevision>(_session, "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipId", "Extension", "StereotypeExtensionRshipRevisionPointId", _extensionId, ContextRevisionPointId); }
		}

		public virtual ReadOnlyCollection<StereotypeExtensionRshipRevision> GetStereoTypeExtensionRships(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeExtensionRshipRevision>(_session, "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipId", "Extension", "StereotypeExtensionRshipRevisionPointId", _extensionId, contextRevisionPointId);
		}

		/// <summary>
		/// The Subsets attribute declares this single package as a narrowing of
		/// IElementRevision.OwnedElements. Unlike the other relationships, the getter
		/// post-processes the query result by hand.
		/// </summary>
		[Subsets(typeof(IElementRevision), nameof(IElementRevision.OwnedElements))]
		public virtual DirectoryProductRevision ExtensionDeploymentPackage
		{
			get 
			{
				// Mapping lookup that matches directory product rows whose "Owner" column holds
				// this extension's id.
				var collection = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner", _extensionId, ContextRevisionPointId);
				IList<DirectoryProductRevision> returnCollection = new List<DirectoryProductRevision>();
				// Revisions marked Delete are dropped, so a package removed at this point is not
				// returned.
				foreach (var element in collection.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete) )
				{
					// Stamping the context point makes relationships read from the returned
					// package resolve at the same point as this extension.
					element.ContextRevisionPointId = ContextRevisionPointId;
					returnCollection.Add(element);
				}

				// Only the first surviving revision, in query order, is returned, and null if none
				// survive. For example, [deleted A, live B, live C] yields B.
				if (returnCollection.Count > 0)
				{
					return returnCollection[0];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Same filtering as ExtensionDeploymentPackage, but the returned package is stamped with
		/// the given contextRevisionPointId, not this object's.
		/// </summary>
		public virtual DirectoryProductRevision GetExtensionDeploymentPackage(long contextRevisionPointId)
		{
			var collection = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner", _extensionId, contextRevisionPointId);
			IList<DirectoryProductRevision> returnCollection = new List<DirectoryProductRevision>();
			foreach (var element in collection.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				element.ContextRevisionPointId = contextRevisionPointId;
				returnCollection.Add(element);
			}

			if (returnCollection.Count > 0)
			{
				return returnCollection[0];
			}
			else 
			{ 
				return null; 
			}
		}

		/// <summary>
		/// Resolves the stored owner id as a package revision. The Subsets attribute marks this as
		/// a narrowing of IElementRevision.Owner.
		/// </summary>
		[Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner))]
		public virtual IPackageRevision Package
		{
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId); }
		}

		public virtual IPackageRevision GetPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}

		[LargeTextFormat("RTF")]
		public virtual string Description
		{
			get { return _description; }
		}

		public virtual ReadOnlyCollection<ExtensionParameterRevision> ExtensionParameters
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionParameterRevision>(_session, "ExtensionParameterRevision", "ExtensionParameterRevision", "ExtensionParameterId", "Extension", "ExtensionParameterRevisionPointId", _extensionId, ContextRevisionPointId); }
		}

		public virtual ReadOnlyCollection<ExtensionParameterRevision> GetExtensionParameters(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionParameterRevision>(_session, "ExtensionParameterRevision", "ExtensionParameterRevision", "ExtensionParameterId", "Extension", "ExtensionParameterRevisionPointId", _extensionId, contextRevisionPointId);
		}

		public virtual long? ExecutionTimeout
		{
			get { return _executionTimeout; }
		}

		public virtual AccessKind RequiredAccessRights
		{
			get { return _requiredAccessRights; }
		}

		public virtual long? FileProductUploadTimeout
		{
			get { return _fileProductUploadTimeout; }
		}

		public virtual long? FileProductDownloadTimeout
		{
			get { return _fileProductDownloadTimeout; }
		}

		/// <summary>
		/// Return the raw stored ids without running a query; null means no id was recorded in this
		/// revision.
		/// </summary>
		public virtual long? GetResponseSchemaId()
		{
			return _responseSchema;
		}

		public virtual long? GetRequestSchemaId()
		{
			return _requestSchema;
		}

		public virtual long? GetContextStereoTypeId()
		{
			return _contextStereoType;
		}

		/// <summary>
		/// Cache-aware overloads: the same lookups at ContextRevisionPointId, with the cache handed
		/// to RevisionQueryService. No overload takes both a cache and an explicit revision point.
		/// </summary>
		public virtual FileProductRevision GetMainScript(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<FileProductRevision>(_session, "IElementRevision", "FileProductRevision", "FileProductId", "Extension", "FileProductRevisionPointId", _extensionId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<IStateMachineActionRevision> GetCallingStateMachineActions(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "Extension", "IStateMachineActionRevisionPointId", _extensionId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ExtensionCommandRevision> GetCallingExtensionCommands(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionCommandRevision>(_session, "ExtensionCommandRevision", "ExtensionCommandRevision", "ExtensionCommandId", "Extension", "ExtensionCommandRevisionPointId", _extensionId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ExtensionSchemaRevision GetResponseSchema(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _responseSchema, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ExtensionSchemaRevision GetRequestSchema(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _requestSchema, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StereotypeExtensionRshipRevision> GetStereoTypeExtensionRships(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeExtensionRshipRevision>(_session, "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipId", "Extension", "StereotypeExtensionRshipRevisionPointId", _extensionId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ExtensionParameterRevision> GetExtensionParameters(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionParameterRevision>(_session, "ExtensionParameterRevision", "ExtensionParameterRevision", "ExtensionParameterId", "Extension", "ExtensionParameterRevisionPointId", _extensionId, ContextRevisionPointId, entityRevisionCache);
		}
#endregion
	}
}
