/*
 * Exposes a read-only, point-in-time view of a document template revision: scalar values kept in
 * fields, one file-stream property for the template content, and navigation to related revisions.
 * Every navigation call goes through RevisionQueryService with the shared _session and passes the
 * revision table, the id column and the revision-point column to resolve a relationship at one
 * revision point. Properties use this instance's ContextRevisionPointId, and the Get overloads
 * take the point as an argument. Mapping collections drop entries whose RevisionKind is -1 and
 * stamp the point onto each returned revision, so further navigation stays at that point.
 * File-stream access goes through SqlServerFileStreamService and accepts only the TemplateContent
 * identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;

// ReSharper disable CheckNamespace
// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_Elsewhere
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(DocumentTemplate))]
    public partial class DocumentTemplateRevision : IElementRevision, ILargeDataTransfer
    {
        /// <summary>
        /// The template content file identifier.
        /// </summary>
        private const string TemplateContentId = "TemplateContent";

        /// <summary>
        /// Key of the context stereotype. It is nullable and is passed unchanged to every
        /// stereotype lookup and returned as-is by GetContextStereoTypeId.
        /// </summary>
        protected System.Nullable<Int64> _contextStereoType;

        private long _documentTemplateRevisionPointId;
        /// <summary>
        /// Id of the revisioned DocumentTemplate. Every owner-mapping and persistent-relationship
        /// query below passes it as the key that related rows refer back to.
        /// </summary>
        private long _documentTemplateId;
        private string _dataFormat;
        private string _checksum;
        private DocumentTemplateKind _templateKind;
        /// <summary>
        /// Path of the template content stream. It is passed by ref to the file-stream service on
        /// each GetFileStream call, so the service can read the value held here and write one back.
        /// It has no public getter.
        /// </summary>
        private string _templateContentFilePath;
        #region generated getter/setter

        /// <summary>
        /// The scalar properties only have getters, and apart from the ref path above no member
        /// here assigns their fields, so they keep whatever values the instance was populated with.
        /// </summary>
        public virtual long DocumentTemplateRevisionPointId { get { return _documentTemplateRevisionPointId; } }

        public virtual long DocumentTemplateId { get { return _documentTemplateId; } }

        public virtual string DataFormat { get { return _dataFormat; } }

        public virtual DocumentTemplateKind TemplateKind { get { return _templateKind; } }
			
		/// <summary>
        /// Identifier of the TemplateContent.
        /// </summary>
        public virtual string TemplateContentIdentifier { get { return TemplateContentId; } }

        /// <summary>
        /// Checks if file stream of property TemplateContent exists.
        /// </summary>
        /// <returns>true if stream exists; false otherwise</returns>
        public virtual bool ExistTemplateContentFileStream()
        {
            // Delegates to the generic check with the fixed identifier, so it can never reach the
            // unknown-identifier exception.
            return ExistFileStream(TemplateContentId);
        }

        /// <summary>
        /// Gets the file stream stream of property TemplateContent allowing read, write or read/write access defined by the second parameter.
        /// If it does not exist than an empty file stream is created.
        /// </summary>
        /// <param name="fileAccess">Determines the task of the stream e.g. read, write.</param>
        /// <returns>FileStream to the stream.</returns>
        public virtual Stream GetTemplateContentFileStream(FileAccess fileAccess)
        {
            // Same routing as the existence check. fileAccess is passed through unchanged to the
            // service, which decides what read, write or read/write means for the stream.
            return GetFileStream(TemplateContentId, fileAccess);
        }

        /// <summary>
        /// Removes a file stream with the identifier TemplateContentIdentifier. To determine whether the TemplateContent has a file stream use ExistTemplateContentFileStream.
        /// </summary>
        public virtual void DeleteTemplateContentFileStream()
        {
            // Goes through DeleteFileStream, which throws NotSupportedException for every
            // identifier, so this call never returns normally.
            DeleteFileStream(TemplateContentId);
        }

        /// <summary>
        /// Checks if a file stream with identifier fileStreamIdentifier exists.
        /// </summary>
        /// <returns>true if stream exists; false otherwise</returns>
        public virtual Boolean ExistFileStream(String fileStreamIdentifier)
        {
            // The comparison is ordinal and case-sensitive string equality, so only the exact
            // value "TemplateContent" matches. For example, "templatecontent" or null falls
            // through to the exception.
            if (fileStreamIdentifier == TemplateContentId)
            {
                // Asks the service, within the current session, whether this revision has a stream
                // stored under the TemplateContent column.
                return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, TemplateContentId);
            }
            // Any other identifier ends here with a general Exception rather than an argument
            // exception, so callers cannot tell this case apart by exception type.
            throw new System.Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }


        /// <summary>
        /// Gets the file stream with identifier fileStreamIdentifier allowing read, write or read/write access defined by the second parameter.
        /// If it does not exist than an empty file stream is created.
        /// </summary>
        /// <param name="fileStreamIdentifier">Identifier the of stream.</param>
        /// <param name="fileAccess">Determines the task of the stream e.g. read, write.</param>
        /// <returns>FileStream to the stream.</returns>
        public virtual Stream GetFileStream(String fileStreamIdentifier, FileAccess fileAccess)
        {
            // Same identifier gate as ExistFileStream. Keep the two in step when a new stream
            // property is added.
            if (fileStreamIdentifier == TemplateContentId)
            {
                // Passes _templateContentFilePath by reference, so a path the service writes
                // during this call stays on the instance and is handed back on later calls.
                return GetFileStream(TemplateContentId, ref _templateContentFilePath, fileAccess);
            }

            // Unknown identifiers fail the same way as in ExistFileStream.
            throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }

        /// <summary>
        /// Gets the file stream with identifier fileStreamIdentifier
        /// </summary>
        /// <param name="fileStreamColumnName">file stream column name</param>
        /// <param name="filePath">the file path variable</param>
        /// <param name="fileAccess">file access</param>
        /// <returns>the file stream</returns>
        private Stream GetFileStream(String fileStreamColumnName, ref string filePath, FileAccess fileAccess)
        {
            // The column name doubles as the stream identifier. The service receives the session,
            // this revision, the column name, the path variable by reference and the requested
            // access.
            return SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
        }

        /// <summary>
        /// Removes a file stream with the identifier fileStreamIdentifier. To determine whether the document has a fileStreamIdentifier use ExistFileStream.
        /// </summary>
        /// <param name="fileStreamIdentifier">Identifier the of stream.</param>
        public virtual void DeleteFileStream(String fileStreamIdentifier)
        {
            // Deletion is refused without looking at the argument, so it fails even for
            // TemplateContent and for identifiers that ExistFileStream would reject.
            throw new NotSupportedException("Removing of FileStreams on EntityRevision is not allowed.");
        }


        /// <summary>
        /// Resolves _contextStereoType at this instance's ContextRevisionPointId. Each read calls
        /// the service again, and nothing is stored on the instance.
        /// </summary>
        public virtual IStereoTypeRevision ContextStereoType { 
			get {
				return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision> (_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, ContextRevisionPointId);
			}
		}

        /// <summary>
        /// Templates whose Owner column holds this template's id. This is the OwnedElements side of
        /// the Owner relationship, and ParentTemplate reads the other end of it.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentTemplateRevision> ChildTemplates { get {
				// The service returns the candidate rows for the Owner column at the current
				// point. Filtering and point stamping happen in the loop below.
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateRevision> (_session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", "Owner", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateRevision> revisions = new List<DocumentTemplateRevision>();
				// Entries whose RevisionKind converts to -1 are skipped. For example, three rows
				// of which one has kind -1 yield a two-element collection.
				foreach (DocumentTemplateRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					// Stamps this instance's point onto each child, so navigating onward, for
					// example child.ChildTemplates, queries the same point. With
					// ContextRevisionPointId 42, every returned child reads at 42. This changes
					// the returned objects themselves.
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				// Wrapped read-only over a fresh list. No matching rows give an empty collection,
				// not null.
				return new ReadOnlyCollection<DocumentTemplateRevision>(revisions);
			} }

        /// <summary>
        /// Resolves _owner against the DocumentTemplateRevision table. Package below resolves the
        /// same _owner value against the package table, and the service decides what each returns
        /// when the owner is of the other type.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual DocumentTemplateRevision ParentTemplate { get {
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision> (_session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._owner, ContextRevisionPointId);
			} }

        /// <summary>
        /// Same owner key as ParentTemplate, looked up in the IPackageRevision table at this
        /// instance's point.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package { get {
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision> (_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, ContextRevisionPointId);
			} }

        /// <summary>
        /// Same filter-and-stamp pattern as ChildTemplates, keyed on the ServerElement column of
        /// composition revisions and mapped to the Clients relationship.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentTemplateCompositionRevision> ParentTemplateCompositions { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateCompositionRevision> (_session, "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", "ServerElement", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateCompositionRevision> revisions = new List<DocumentTemplateCompositionRevision>();
				foreach (DocumentTemplateCompositionRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentTemplateCompositionRevision>(revisions);
			} }

        /// <summary>
        /// Reference revisions whose ServerElement column holds this template's id. The filtering
        /// and stamping are the same as for the compositions above.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> ParentDocumentTemplateReferences { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision> (_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ServerElement", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateReferenceRevision> revisions = new List<DocumentTemplateReferenceRevision>();
				foreach (DocumentTemplateReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(revisions);
			} }

        /// <summary>
        /// Document reference revisions whose ServerElement column holds this template's id. It
        /// uses the same RevisionKind filter and point stamping as the other collections.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentReferenceRevision> DocumentReferences { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision> (_session, "DocumentReferenceRevision", "DocumentReferenceId", "DocumentReferenceRevisionPointId", "ServerElement", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentReferenceRevision> revisions = new List<DocumentReferenceRevision>();
				foreach (DocumentReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentReferenceRevision>(revisions);
			} }

        /// <summary>
        /// Composition revisions whose ClientElement column holds this template's id, mapped to the
        /// Servers relationship. This is the opposite column from ParentTemplateCompositions.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<DocumentTemplateCompositionRevision> ChildTemplateCompositions { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateCompositionRevision> (_session, "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", "ClientElement", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateCompositionRevision> revisions = new List<DocumentTemplateCompositionRevision>();
				foreach (DocumentTemplateCompositionRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentTemplateCompositionRevision>(revisions);
			} }

        /// <summary>
        /// Reference revisions keyed on ClientElement, the counterpart of
        /// ParentDocumentTemplateReferences, which uses ServerElement.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> ChildDocumentTemplateReferences { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision> (_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ClientElement", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateReferenceRevision> revisions = new List<DocumentTemplateReferenceRevision>();
				foreach (DocumentTemplateReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(revisions);
			} }

        /// <summary>
        /// Reference revisions whose Owner column holds this template's id, so they fall under
        /// OwnedElements alongside ChildTemplates.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> ChildsAsDocumentTemplateReferences { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision> (_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "Owner", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateReferenceRevision> revisions = new List<DocumentTemplateReferenceRevision>();
				foreach (DocumentTemplateReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(revisions);
			} }

        /// <summary>
        /// Composition revisions owned through the Owner column, another OwnedElements subset with
        /// the same filter and stamping.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentTemplateCompositionRevision> ChildsAsDocumentTemplateCompositions { get {
				var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateCompositionRevision> (_session, "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", "Owner", this._documentTemplateId, ContextRevisionPointId);
				IList<DocumentTemplateCompositionRevision> revisions = new List<DocumentTemplateCompositionRevision>();
				foreach (DocumentTemplateCompositionRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
				{
					elementRevision.ContextRevisionPointId = ContextRevisionPointId;
					revisions.Add (elementRevision);
				}
				return new ReadOnlyCollection<DocumentTemplateCompositionRevision>(revisions);
			} }

        /// <summary>
        /// Explicit-point counterpart of ContextStereoType. The lookup is the same, but the
        /// revision point comes from the argument instead of the instance.
        /// </summary>
        public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision> (_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, contextRevisionPointId);
		}

        /// <summary>
        /// Mirror of ChildTemplates with the point supplied by the caller. The caller's point, not
        /// this instance's, is stamped onto each result.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateRevision> GetChildTemplates(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateRevision> (_session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", "Owner", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateRevision> elementRevisions = new List<DocumentTemplateRevision>();
			foreach (DocumentTemplateRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				// Overwrites whatever point the returned revision held, so later property
				// navigation from it uses contextRevisionPointId.
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of ChildsAsDocumentTemplateReferences. It uses the Owner column, the
        /// same filter, and stamps the argument.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> GetChildsAsDocumentTemplateReferences(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision> (_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "Owner", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateReferenceRevision> elementRevisions = new List<DocumentTemplateReferenceRevision>();
			foreach (DocumentTemplateReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of ChildsAsDocumentTemplateCompositions, keyed on Owner.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateCompositionRevision> GetChildsAsDocumentTemplateCompositions(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateCompositionRevision> (_session, "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", "Owner", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateCompositionRevision> elementRevisions = new List<DocumentTemplateCompositionRevision>();
			foreach (DocumentTemplateCompositionRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateCompositionRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of ParentTemplate. It resolves _owner at contextRevisionPointId and
        /// does no stamping on the result.
        /// </summary>
        public virtual DocumentTemplateRevision GetParentTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision> (_session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._owner, contextRevisionPointId);
		}

        /// <summary>
        /// Explicit-point form of Package, with the same owner key and no stamping.
        /// </summary>
        public virtual IPackageRevision GetPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision> (_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
		}

        /// <summary>
        /// Explicit-point form of ChildTemplateCompositions, keyed on ClientElement. Results carry
        /// contextRevisionPointId afterwards.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateCompositionRevision> GetChildTemplateCompositions(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateCompositionRevision> (_session, "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", "ClientElement", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateCompositionRevision> elementRevisions = new List<DocumentTemplateCompositionRevision>();
			foreach (DocumentTemplateCompositionRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateCompositionRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of ChildDocumentTemplateReferences, keyed on ClientElement.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> GetChildDocumentTemplateReferences(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision> (_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ClientElement", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateReferenceRevision> elementRevisions = new List<DocumentTemplateReferenceRevision>();
			foreach (DocumentTemplateReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of ParentTemplateCompositions, keyed on ServerElement.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateCompositionRevision> GetParentTemplateCompositions(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateCompositionRevision> (_session, "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", "ServerElement", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateCompositionRevision> elementRevisions = new List<DocumentTemplateCompositionRevision>();
			foreach (DocumentTemplateCompositionRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateCompositionRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of ParentDocumentTemplateReferences, keyed on ServerElement.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> GetParentDocumentTemplateReferences(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision> (_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ServerElement", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentTemplateReferenceRevision> elementRevisions = new List<DocumentTemplateReferenceRevision>();
			foreach (DocumentTemplateReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(elementRevisions);
		}

        /// <summary>
        /// Explicit-point form of DocumentReferences. It keys on ServerElement in the document
        /// reference table and stamps the argument onto each result.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentReferenceRevision> GetDocumentReferences(long contextRevisionPointId)
		{
			var remainders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision> (_session, "DocumentReferenceRevision", "DocumentReferenceId", "DocumentReferenceRevisionPointId", "ServerElement", this._documentTemplateId, contextRevisionPointId);
			IList<DocumentReferenceRevision> elementRevisions = new List<DocumentReferenceRevision>();
			foreach (DocumentReferenceRevision elementRevision in remainders.Where(q => ((int)q.RevisionKind != -1)))
			{
				elementRevision.ContextRevisionPointId = contextRevisionPointId;
				elementRevisions.Add (elementRevision);
			}
			return new ReadOnlyCollection<DocumentReferenceRevision>(elementRevisions);
		}

        /// <summary>
        /// Unlike the mapping collections, this uses the persistent-relationship query on the
        /// DescriptionDocumentTemplate column and returns the service's collection directly. No
        /// RevisionKind filter or point stamping is applied in this class.
        /// </summary>
        public virtual ReadOnlyCollection<StereotypeDescriptionTemplateRevision> StereotypeDescriptionTemplates { 
			get {
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeDescriptionTemplateRevision>(_session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "DescriptionDocumentTemplate", "StereotypeDescriptionTemplateRevisionPointId", this._documentTemplateId, ContextRevisionPointId);
			}
		}			

        /// <summary>
        /// Same query as StereotypeDescriptionTemplates, with the revision point taken from the
        /// argument.
        /// </summary>
        public virtual ReadOnlyCollection<StereotypeDescriptionTemplateRevision> GetStereotypeDescriptionTemplates(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeDescriptionTemplateRevision>(_session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "DescriptionDocumentTemplate", "StereotypeDescriptionTemplateRevisionPointId", this._documentTemplateId, contextRevisionPointId);
		}

        public virtual string Checksum { get { return _checksum; } }

        /// <summary>
        /// Returns the raw stereotype key without calling the query service. It is null whenever
        /// _contextStereoType is null, even where ContextStereoType would still run a lookup.
        /// </summary>
        public virtual Nullable<Int64> GetContextStereoTypeId()
		{
			return this._contextStereoType;
		}

        /// <summary>
        /// Cache overload that still uses this instance's ContextRevisionPointId and hands
        /// entityRevisionCache to the service. No overload in this class takes both a point and a
        /// cache.
        /// </summary>
        public virtual ReadOnlyCollection<StereotypeDescriptionTemplateRevision> GetStereotypeDescriptionTemplates(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeDescriptionTemplateRevision>(_session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "DescriptionDocumentTemplate", "StereotypeDescriptionTemplateRevisionPointId", this._documentTemplateId, ContextRevisionPointId, entityRevisionCache);
		}

        /// <summary>
        /// Cache overload of ContextStereoType. It uses the same key and the instance's point, and
        /// also passes the given cache to the service.
        /// </summary>
        public virtual IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion
    }
}
