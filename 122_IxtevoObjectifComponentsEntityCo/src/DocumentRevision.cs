/*
 * Represents a document as it stood at one revision point, exposing its stored values through
 * read-only getters over private fields. Content bytes are reached through
 * SqlServerFileStreamService using the entity's _session, and "Content" is the only stream
 * identifier accepted. Related revisions such as owner, children, compositions, references,
 * context element and stereotype are resolved on every access through RevisionQueryService. Each
 * lookup passes table and column names plus a revision point: the property forms use this
 * instance's ContextRevisionPointId, and the Get… methods take an explicit point. Collection
 * lookups drop Delete-kind revisions and stamp the chosen point onto each returned item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Entities.Document))]
	public partial class DocumentRevision : IElementRevision, ILargeDataTransfer
	{
		/// <summary>
		/// Identifies the revision point this snapshot belongs to. It is exposed read-only, and
		/// none of these members assign it.
		/// </summary>
		private long _documentRevisionPointId;
		public virtual long DocumentRevisionPointId
		{
			get { return _documentRevisionPointId; }
		}
				
		/// <summary>
		/// Key of the document that all owner and client/server lookups below match against. The
		/// Owner, ClientElement and ServerElement columns are compared to this value.
		/// </summary>
		private long _documentId;
		public virtual long DocumentId
		{
			get { return _documentId; }
		}

		/// <summary>
		/// Stored format marker for the content. It is returned as held, and nothing here reads or
		/// checks its value.
		/// </summary>
		private string _dataFormat;
		public virtual string DataFormat 
		{
			get 
			{
				return _dataFormat;
			}
		}

		/// <summary>
		/// Sole filestream identifier this class recognises. ExistFileStream and GetFileStream
		/// compare it with ordinary string equality, so a different casing such as "content" is
		/// rejected with an exception.
		/// </summary>
		private const string ContentId = "Content";
		/// <summary>
		/// Passed by ref into RequestDocumentFileStream, so whatever path the service writes back
		/// stays on this instance and is handed back in on the next content request.
		/// </summary>
		private string _contentFilePath;
	
		/// <summary>
		/// Lets callers obtain the identifier without hard-coding the string, so they can pass it
		/// to the generic ExistFileStream or GetFileStream.
		/// </summary>
		public virtual string ContentIdentifier
		{
			get
			{
				return ContentId;
			}
		}

		/// <summary>
		/// Shortcut for ExistFileStream(ContentId). It cannot hit the unknown-identifier exception.
		/// </summary>
		public virtual bool ExistContentFileStream()
		{
			return ExistFileStream(ContentId);
		}

		/// <summary>
		/// Shortcut for GetFileStream(ContentId, fileAccess). The caller owns the returned Stream
		/// and is responsible for disposing it.
		/// </summary>
		public virtual Stream GetContentFileStream(FileAccess fileAccess)
		{
			return GetFileStream(ContentId, fileAccess);
		}

		/// <summary>
		/// Delegates to DeleteFileStream, which throws NotSupportedException for every identifier.
		/// Calling this therefore always throws.
		/// </summary>
		public virtual void DeleteContentFileStream()
		{
			DeleteFileStream(ContentId);
		}

		/// <summary>
		/// Only ContentId is answered, by asking the service whether a content stream exists for
		/// this revision in the session. Any other identifier, null included, falls through to a
		/// plain Exception naming the identifier.
		/// </summary>
		public virtual bool ExistFileStream(string fileStreamIdentifier)
		{
			if (fileStreamIdentifier == ContentId)
			{
				return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, ContentId);
			}
			throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
		}

		/// <summary>
		/// Routes ContentId to the private overload along with the cached _contentFilePath. Every
		/// other identifier, including null, throws the same Exception as ExistFileStream.
		/// </summary>
		public virtual Stream GetFileStream(string fileStreamIdentifier, FileAccess fileAccess)
		{
			if (fileStreamIdentifier == ContentId)
			{
				return GetFileStream(ContentId, ref _contentFilePath, fileAccess);
			}
			throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
		}

		/// <summary>
		/// This overload is distinguished by its ref parameter. It forwards the column name, the
		/// path variable and the access mode straight to the service, which may both read and
		/// update filePath.
		/// </summary>
		private Stream GetFileStream(string fileStreamColumnName, ref string filePath, FileAccess fileAccess)
		{
			return SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
		}

		/// <summary>
		/// Revisions must not remove filestreams. Every identifier, ContentId included, ends in
		/// NotSupportedException.
		/// </summary>
		public virtual void DeleteFileStream(string fileStreamIdentifier)
		{
			throw new NotSupportedException("Removing of FileStreams on EntityRevision is not allowed.");
		}
		
		/// <summary>
		/// Raw ids of the context element and stereotype. They are used as lookup keys by the
		/// ContextElement and ContextStereoType resolvers and returned unchanged by the
		/// GetContext…Id methods.
		/// </summary>
		protected System.Nullable<long> _contextElement;
		protected System.Nullable<long> _contextStereoType;

		/// <summary>
		/// Performs a fresh query on every read, at this instance's ContextRevisionPointId, with
		/// _contextElement as the key. Nothing is cached, so repeated reads repeat the query.
		/// </summary>
		public virtual IElementRevision ContextElement
		{
			get
			{
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _contextElement, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Finds DocumentRevision rows whose Owner column equals _documentId at
		/// ContextRevisionPointId and skips those with RevisionKind Delete. For example, three
		/// owned rows with one marked Delete yield a two-item collection. A new ReadOnlyCollection
		/// is built on each access.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentRevision> ChildDocuments
		{
			get
			{
				IList<DocumentRevision> childDocuments = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentRevision>(_session,
						"DocumentRevision",
						"DocumentId",
						"DocumentRevisionPointId",
						"Owner",
						_documentId,
						this.ContextRevisionPointId);
				IList<DocumentRevision> result = new List<DocumentRevision>();
				foreach (DocumentRevision item in childDocuments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Stamping the parent's point onto each child keeps later navigation from that
					// child at the same revision point as this instance.
					item.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentRevision>(result);
			}
		}

		/// <summary>
		/// Looks up _owner as a DocumentRevision id at ContextRevisionPointId. Package and
		/// ParentAsPattern look up the same _owner value and differ only in the table and id
		/// columns searched.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual DocumentRevision ParentDocument
		{
			get
			{
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(_session,
						"DocumentRevision",
						"DocumentId",
						"DocumentRevisionPointId",
						_owner,
						this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same _owner key as ParentDocument, resolved against the IPackageRevision table and its
		/// IPackageId and IPackageRevisionPointId columns.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session,
						"IPackageRevision",
						"IPackageId",
						"IPackageRevisionPointId",
						_owner,
						ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Selects compositions whose ServerElement column equals _documentId, drops Delete-kind
		/// rows, and stamps ContextRevisionPointId onto each one kept.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Clients")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision> ParentDocumentCompositions
		{
			get
			{
				IList<DocumentCompositionRevision> parentDocumentCompositions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentCompositionRevision>(_session,
						"DocumentCompositionRevision",
						"DocumentCompositionId",
						"DocumentCompositionRevisionPointId",
						"ServerElement",
						_documentId,
						this.ContextRevisionPointId);
				IList<DocumentCompositionRevision> result = new List<DocumentCompositionRevision>();
				foreach (DocumentCompositionRevision item in parentDocumentCompositions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision>(result);
			}
		}

		/// <summary>
		/// Mirrors ParentDocumentCompositions but matches on the ClientElement column instead of
		/// ServerElement, so the two properties return opposite ends of the composition
		/// relationship.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision> ChildDocumentCompositions
		{
			get
			{
				IList<DocumentCompositionRevision> childDocumentCompositions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentCompositionRevision>(_session,
						"DocumentCompositionRevision",
						"DocumentCompositionId",
						"DocumentCompositionRevisionPointId",
						"ClientElement",
						_documentId,
						this.ContextRevisionPointId);
				IList<DocumentCompositionRevision> result = new List<DocumentCompositionRevision>();
				foreach (DocumentCompositionRevision item in childDocumentCompositions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision>(result);
			}
		}

		/// <summary>
		/// Returns document references whose ClientElement is this document, at
		/// ContextRevisionPointId, with Delete-kind rows removed and each kept item stamped with
		/// this point.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision> DocumentTemplateReferences
		{
			get
			{
				IList<DocumentReferenceRevision> documentTemplateReferences = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session,
						"DocumentReferenceRevision",
						"DocumentReferenceId",
						"DocumentReferenceRevisionPointId",
						"ClientElement",
						_documentId,
						this.ContextRevisionPointId);
				IList<DocumentReferenceRevision> result = new List<DocumentReferenceRevision>();
				foreach (DocumentReferenceRevision item in documentTemplateReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision>(result);
			}
		}

		/// <summary>
		/// Same reference table as DocumentTemplateReferences, but matched on the Owner column. A
		/// reference can therefore appear here, there, or in both depending on which of its columns
		/// point at this document.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision> ChildsAsDocumentReferences
		{
			get
			{
				IList<DocumentReferenceRevision> childDocumentReferences = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session,
						"DocumentReferenceRevision",
						"DocumentReferenceId",
						"DocumentReferenceRevisionPointId",
						"Owner",
						_documentId,
						this.ContextRevisionPointId);
				IList<DocumentReferenceRevision> result = new List<DocumentReferenceRevision>();
				foreach (DocumentReferenceRevision item in childDocumentReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision>(result);
			}
		}

		/// <summary>
		/// Compositions owned by this document, matched on Owner. This differs from
		/// ChildDocumentCompositions, which matches on ClientElement.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision> ChildsAsDocumentCompositions
		{
			get
			{
				IList<DocumentCompositionRevision> childDocumentCompositions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentCompositionRevision>(_session,
						"DocumentCompositionRevision",
						"DocumentCompositionId",
						"DocumentCompositionRevisionPointId",
						"Owner",
						_documentId,
						this.ContextRevisionPointId);
				IList<DocumentCompositionRevision> result = new List<DocumentCompositionRevision>();
				foreach (DocumentCompositionRevision item in childDocumentCompositions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision>(result);
			}
		}

		/// <summary>
		/// Nullable template uid. It is returned as held, and null passes through unchanged.
		/// </summary>
		private System.Nullable<Guid> _documentTemplateUid;

		public virtual Guid? DocumentTemplateUid 
		{ 
			get 
			{
				return _documentTemplateUid;
			}
		}

		/// <summary>
		/// Stored checksum string. It is exposed read-only, and nothing here computes or verifies
		/// it.
		/// </summary>
		private string _checksum;

		public virtual string Checksum
		{
			get
			{
				return _checksum;
			}

		}

		/// <summary>
		/// Resolves _contextStereoType at ContextRevisionPointId on each read, the same way
		/// ContextElement resolves _contextElement.
		/// </summary>
		public virtual IStereoTypeRevision ContextStereoType
		{
			get
			{
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Returns the stored key without any query. This is cheaper than ContextElement when only
		/// the id is needed.
		/// </summary>
		public virtual System.Nullable<long> GetContextElementId() 
		{
			return _contextElement;
		}

		public virtual System.Nullable<long> GetContextStereoTypeId() 
		{
			return _contextStereoType;
		}

		/// <summary>
		/// Same lookup as ContextElement, but at the caller's point instead of
		/// ContextRevisionPointId.
		/// </summary>
		public virtual IElementRevision GetContextElement(long contextRevisionPointId) 
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _contextElement, contextRevisionPointId);
		}

		/// <summary>
		/// Stays at ContextRevisionPointId and hands entityRevisionCache to the service. The only
		/// difference from ContextElement is that extra argument.
		/// </summary>
		public virtual IElementRevision GetContextElement(Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _contextElement, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Stereotype counterpart of GetContextElement(long). The key is _contextStereoType and the
		/// point is the caller's.
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId) 
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, contextRevisionPointId);
		}

		/// <summary>
		/// Stereotype counterpart of the cache overload. It uses ContextRevisionPointId and passes
		/// entityRevisionCache through to the service.
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Same query and Delete filter as ChildDocuments, but at the given point. Children are
		/// stamped with that argument, not with this instance's point. For example, with this
		/// instance at point 10 and a call with 7, children are found at 7 and carry 7.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentRevision> GetChildDocuments(long contextRevisionPointId) 
		{
			IList<DocumentRevision> childDocuments = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentRevision>(_session,
					"DocumentRevision",
					"DocumentId",
					"DocumentRevisionPointId",
					"Owner",
					_documentId,
					contextRevisionPointId);
			IList<DocumentRevision> result = new List<DocumentRevision>();
			foreach (DocumentRevision item in childDocuments.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// The argument, not this.ContextRevisionPointId, is stamped onto each child, so
				// further navigation from it stays at the requested point.
				item.ContextRevisionPointId = contextRevisionPointId;
				result.Add(item);
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentRevision>(result);
		}

		/// <summary>
		/// Point-parameter version of ChildsAsDocumentReferences. It matches on Owner, filters out
		/// Delete, and stamps contextRevisionPointId onto each item.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision> GetChildsAsDocumentReferences(long contextRevisionPointId) 
		{
			IList<DocumentReferenceRevision> childDocumentReferences = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session,
					"DocumentReferenceRevision",
					"DocumentReferenceId",
					"DocumentReferenceRevisionPointId",
					"Owner",
					_documentId,
					contextRevisionPointId);
			IList<DocumentReferenceRevision> result = new List<DocumentReferenceRevision>();
			foreach (DocumentReferenceRevision item in childDocumentReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				result.Add(item);
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision>(result);
		}

		/// <summary>
		/// Point-parameter version of ChildsAsDocumentCompositions. It matches on Owner, filters
		/// out Delete, and stamps the given point onto each item.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision> GetChildsAsDocumentCompositions(long contextRevisionPointId) 
		{
			IList<DocumentCompositionRevision> childDocumentCompositions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentCompositionRevision>(_session,
					"DocumentCompositionRevision",
					"DocumentCompositionId",
					"DocumentCompositionRevisionPointId",
					"Owner",
					_documentId,
					contextRevisionPointId);
			IList<DocumentCompositionRevision> result = new List<DocumentCompositionRevision>();
			foreach (DocumentCompositionRevision item in childDocumentCompositions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				result.Add(item);
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision>(result);
		}

		/// <summary>
		/// Resolves _owner as a DocumentRevision at the supplied point. Nothing is stamped on the
		/// returned revision, unlike the collection methods.
		/// </summary>
		public virtual DocumentRevision GetParentDocument(long contextRevisionPointId) 
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(_session,
					"DocumentRevision",
					"DocumentId",
					"DocumentRevisionPointId",
					_owner,
					contextRevisionPointId);
		}

		/// <summary>
		/// Resolves _owner in the IPackageRevision table at the supplied point, without changing
		/// the result's ContextRevisionPointId.
		/// </summary>
		public virtual IPackageRevision GetPackage(long contextRevisionPointId) 
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session,
					"IPackageRevision",
					"IPackageId",
					"IPackageRevisionPointId",
					_owner,
					contextRevisionPointId);
		}

		/// <summary>
		/// Point-parameter version of ChildDocumentCompositions. It matches on ClientElement, drops
		/// Delete-kind rows, and stamps contextRevisionPointId onto each item.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision> GetChildDocumentCompositions(long contextRevisionPointId) 
		{
			IList<DocumentCompositionRevision> childDocumentCompositions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentCompositionRevision>(_session,
					"DocumentCompositionRevision",
					"DocumentCompositionId",
					"DocumentCompositionRevisionPointId",
					"ClientElement",
					_documentId,
					contextRevisionPointId);
			IList<DocumentCompositionRevision> result = new List<DocumentCompositionRevision>();
			foreach (DocumentCompositionRevision item in childDocumentCompositions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				result.Add(item);
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision>(result);
		}

		/// <summary>
		/// Point-parameter version of DocumentTemplateReferences. It matches on ClientElement and
		/// applies the same Delete filter and stamping.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision> GetDocumentTemplateReferences(long contextRevisionPointId) 
		{
			IList<DocumentReferenceRevision> documentTemplateReferences = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session,
					"DocumentReferenceRevision",
					"DocumentReferenceId",
					"DocumentReferenceRevisionPointId",
					"ClientElement",
					_documentId,
					contextRevisionPointId);
			IList<DocumentReferenceRevision> result = new List<DocumentReferenceRevision>();
			foreach (DocumentReferenceRevision item in documentTemplateReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				result.Add(item);
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentReferenceRevision>(result);
		}

		/// <summary>
		/// Point-parameter version of ParentDocumentCompositions. It matches on ServerElement,
		/// filters out Delete, and stamps the given point onto each item.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision> GetParentDocumentCompositions(long contextRevisionPointId) 
		{
			IList<DocumentCompositionRevision> parentDocumentCompositions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentCompositionRevision>(_session,
					"DocumentCompositionRevision",
					"DocumentCompositionId",
					"DocumentCompositionRevisionPointId",
					"ServerElement",
					_documentId,
					contextRevisionPointId);
			IList<DocumentCompositionRevision> result = new List<DocumentCompositionRevision>();
			foreach (DocumentCompositionRevision item in parentDocumentCompositions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				result.Add(item);
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentCompositionRevision>(result);
		}

		/// <summary>
		/// Looks up _owner in the PatternRevision table at ContextRevisionPointId, following the
		/// same pattern as ParentDocument and Package.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session,
						"PatternRevision",
						"PatternId",
						"PatternRevisionPointId",
						_owner,
						ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same as ParentAsPattern but evaluated at the caller's revision point, and the result is
		/// returned without stamping.
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId) 
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session,
					"PatternRevision",
					"PatternId",
					"PatternRevisionPointId",
					_owner,
					contextRevisionPointId);
		}

	}
}
