/*
 * Exposes one stored revision of a document reference: its revision point id, the referenced
 * entity's id and a bookmark name, plus navigation to related revisions. Every navigation property
 * and Get method hands RevisionQueryService.GetInverseMappingRelationshipRevision the shared
 * _session, a revision type name, that type's id and revision-point-id property names, one stored
 * key (_serverElement, _clientElement or _owner) and a revision point. The properties pass the
 * object's ContextRevisionPointId. Each Get method takes the point as an argument instead, so the
 * same key can be resolved at another point in history without changing the object.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// The attribute ties this revision class to the DocumentReference entity whose history it
  /// records. The Subsets attributes below map each typed navigation onto the generic
  /// ServerElement, ClientElement or Owner of the interfaces.
  /// </summary>
  [RevisionedEntityType(typeof(DocumentReference))]
  public class DocumentReferenceRevision : IDependsRelationshipRevision
  {
    private Int64 _documentReferenceRevisionPointId;
    /// <summary>
    /// There is no setter, so this value and the two below reach the object only through their
    /// backing fields.
    /// </summary>
    public virtual Int64 DocumentReferenceRevisionPointId
    {
      get { return _documentReferenceRevisionPointId; }
    }

    private Int64 _documentReferenceId;
    public virtual Int64 DocumentReferenceId
    {
      get { return _documentReferenceId; }
    }

    private System.String _bookmarkName;
    public virtual System.String BookmarkName
    {
      get { return _bookmarkName; }
    }

    /// <summary>
    /// The server element key is read here as a document template. QueryInstance,
    /// ReferencedContentElement and HierarchicalQuery read the same _serverElement as other
    /// revision types, so these lookups differ only in the type and property names they pass.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
    public virtual DocumentTemplateRevision DocumentTemplate
    {
      get
      {
        // nameof(DocumentTemplate.DocumentTemplateId) reaches the member through this property,
        // and it yields the same string "DocumentTemplateId" that nameof on the revision type
        // would.
        return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(
          _session, nameof(DocumentTemplateRevision), nameof(DocumentTemplate.DocumentTemplateId),
          nameof(DocumentTemplate.DocumentTemplateRevisionPointId), _serverElement, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// ParentDocument and ParentAsDocument both resolve to a DocumentRevision with identical names.
    /// They differ only in the key: _clientElement here and _owner below.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement))]
    public virtual DocumentRevision ParentDocument
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(
          _session, nameof(DocumentRevision), nameof(DocumentRevision.DocumentId),
          nameof(DocumentRevision.DocumentRevisionPointId), _clientElement, this.ContextRevisionPointId);
      }
    }

    [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner))]
    public virtual DocumentRevision ParentAsDocument
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(
          _session, nameof(DocumentRevision), nameof(DocumentRevision.DocumentId),
          nameof(DocumentRevision.DocumentRevisionPointId), _owner, this.ContextRevisionPointId);
      }
    }

    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
    public virtual QueryInstanceRevision QueryInstance
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(
          _session, nameof(QueryInstanceRevision), nameof(QueryInstanceRevision.QueryInstanceId),
          nameof(QueryInstanceRevision.QueryInstanceRevisionPointId), _serverElement, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This is the same lookup as ParentAsDocument but at the caller's revision point. For example,
    /// passing 120 resolves _owner at point 120, whatever ContextRevisionPointId holds.
    /// </summary>
    public virtual DocumentRevision GetParentAsDocument(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(
            _session,
            nameof(DocumentRevision),
            nameof(DocumentRevision.DocumentId),
            nameof(DocumentRevision.DocumentRevisionPointId),
            _owner,
            contextRevisionPointId
        );
    }

    /// <summary>
    /// This is the point-specific twin of ParentDocument and is keyed by _clientElement.
    /// </summary>
    public virtual DocumentRevision GetParentDocument(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(
            _session,
            nameof(DocumentRevision),
            nameof(DocumentRevision.DocumentId),
            nameof(DocumentRevision.DocumentRevisionPointId),
            _clientElement,
            contextRevisionPointId
        );
    }

    /// <summary>
    /// This is the point-specific twin of DocumentTemplate. Keep its names in step with the
    /// property, since both must build the same lookup.
    /// </summary>
    public virtual DocumentTemplateRevision GetDocumentTemplate(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(
            _session,
            nameof(DocumentTemplateRevision),
            nameof(DocumentTemplate.DocumentTemplateId),
            nameof(DocumentTemplate.DocumentTemplateRevisionPointId),
            _serverElement,
            contextRevisionPointId
        );
    }

    public virtual QueryInstanceRevision GetQueryInstance(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(
            _session,
            nameof(QueryInstanceRevision),
            nameof(QueryInstanceRevision.QueryInstanceId),
            nameof(QueryInstanceRevision.QueryInstanceRevisionPointId),
            _serverElement,
            contextRevisionPointId
    );
    }

    /// <summary>
    /// Reads the server element through the generic element interface, so the lookup uses the
    /// IElementRevision type name and its IElementId and IElementRevisionPointId properties.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
    public virtual IElementRevision ReferencedContentElement
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(
          _session, nameof(IElementRevision), nameof(IElementRevision.IElementId),
          nameof(IElementRevision.IElementRevisionPointId), _serverElement, this.ContextRevisionPointId);
      }
    }

    public virtual IElementRevision GetReferencedContentElement(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(
            _session,
            nameof(IElementRevision),
            nameof(IElementRevision.IElementId),
            nameof(IElementRevision.IElementRevisionPointId),
            _serverElement,
            contextRevisionPointId
        );
    }

    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
    public virtual HierarchicalQueryRevision HierarchicalQuery
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<HierarchicalQueryRevision>(
          _session, nameof(HierarchicalQueryRevision), nameof(HierarchicalQueryRevision.HierarchicalQueryId),
          nameof(HierarchicalQueryRevision.HierarchicalQueryRevisionPointId), _serverElement,
          this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This is the point-specific twin of HierarchicalQuery, the last of the four readings of
    /// _serverElement.
    /// </summary>
    public virtual HierarchicalQueryRevision GetHierarchicalQuery(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<HierarchicalQueryRevision>(
            _session,
            nameof(HierarchicalQueryRevision),
            nameof(HierarchicalQueryRevision.HierarchicalQueryId),
            nameof(HierarchicalQueryRevision.HierarchicalQueryRevisionPointId),
            _serverElement,
            contextRevisionPointId
        );
    }
  }
}
