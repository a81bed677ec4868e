/*
 * Read-only view of one stored revision of an extension schema, built on the IElementRevision
 * base, from which _session, _owner and ContextRevisionPointId come. It exposes the schema text
 * and type name and resolves links in two directions. Single links, the context stereotype and the
 * owning package, are found from ids held on this revision. Collections, the extensions and
 * configurable AI assistants that use this schema as request or response schema, are found from
 * this schema's own id and a named reference on the other side. Every link has a property bound to
 * ContextRevisionPointId, an overload for an explicit revision point, and in most cases an
 * overload that passes an IEntityRevisionCache through.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// The attribute ties this revision type to the ExtensionSchema entity type whose history it
  /// records.
  /// </summary>
  [Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema))]
  public class ExtensionSchemaRevision: IElementRevision
  {
    /// <summary>
    /// Revision point of this revision and id of the schema entity; the id, not the revision's own
    /// id, is the key every collection lookup below passes.
    /// </summary>
    private long _extensionSchemaRevisionPointId;
    private long _extensionSchemaId;
    private string _entityOrWrapperType;
    private string _schema;
    /// <summary>
    /// Nullable, unlike the long foreign ids in the other revision types, so a schema with no
    /// context stereotype is stored as null and handed to the query as such.
    /// </summary>
    protected System.Nullable<long> _contextStereoType;
    private string _description;
    
    public virtual System.Int64 ExtensionSchemaRevisionPointId
    {
      get
      {
        return this._extensionSchemaRevisionPointId;
      }
    }
    
    public virtual System.Int64 ExtensionSchemaId
    {
      get
      {
        return this._extensionSchemaId;
      }
    }
    
    public virtual System.String EntityOrWrapperType
    {
      get
      {
        return this._entityOrWrapperType;
      }
    }
    
    /// <summary>
    /// Tagged as large text with the "Undefined" format, as opposed to the XML and RTF tags used
    /// elsewhere.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("Undefined")]
    public virtual System.String Schema
    {
      get
      {
        return this._schema;
      }
    }
    
    /// <summary>
    /// Collects extension revisions whose "ResponseSchema" reference points at this schema's id,
    /// resolved at ContextRevisionPointId and returned as a read-only collection.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> ResponseSchemaExtensions
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ResponseSchema", "ExtensionRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// Same collection as ResponseSchemaExtensions but at a caller-chosen revision point, leaving
    /// ContextRevisionPointId untouched.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetResponseSchemaExtensions(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ResponseSchema", "ExtensionRevisionPointId", this._extensionSchemaId, contextRevisionPointId);
    }
    
    /// <summary>
    /// Differs from ResponseSchemaExtensions only in the reference name "RequestSchema", so the two
    /// collections can overlap when an extension uses the same schema for both.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> RequestSchemaExtensions
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "RequestSchema", "ExtensionRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// RequestSchemaExtensions at an explicit revision point.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetRequestSchemaExtensions(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "RequestSchema", "ExtensionRevisionPointId", this._extensionSchemaId, contextRevisionPointId);
    }
    
    /// <summary>
    /// Resolves the nullable context stereotype id at ContextRevisionPointId; what comes back when
    /// the id is null depends on RevisionQueryService.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision ContextStereoType
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// Context stereotype at an explicit revision point rather than the stored context.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, contextRevisionPointId);
    }
    
    /// <summary>
    /// Marked as a subset of the inherited Owner link; it resolves _owner through the mapping
    /// variant of the query, which takes a single revision type name rather than a name pair.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Owner")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision Package
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// Package at an explicit revision point, built from the same _owner id.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision GetPackage(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
    }
    
    /// <summary>
    /// Tagged as large text in RTF format.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
    public virtual string Description
    {
      get
      {
        return this._description;
      }
    }
    
    /// <summary>
    /// Returns the nullable field directly, so, unlike the GetXId methods of the other revision
    /// types, the result can be null.
    /// </summary>
    public virtual System.Nullable<long> GetContextStereoTypeId()
    {
      return this._contextStereoType;
    }

    /// <summary>
    /// Cache overloads keep ContextRevisionPointId as the revision point and only add the cache to
    /// the call.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetResponseSchemaExtensions(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ResponseSchema", "ExtensionRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId, entityRevisionCache);
    }

    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetRequestSchemaExtensions(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "RequestSchema", "ExtensionRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetContextStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, this.ContextRevisionPointId, entityRevisionCache);
    }

    /// <summary>
    /// Configurable AI assistant revisions whose "RequestContextSchema" reference points at this
    /// schema, at ContextRevisionPointId.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision> ConfigurableAiAssistantsForRequestContextSchema
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(this._session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "RequestContextSchema", "ConfigurableAiAssistantRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// The same assistants at a caller-chosen revision point.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision> GetConfigurableAiAssistantsForRequestContextSchema(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(this._session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "RequestContextSchema", "ConfigurableAiAssistantRevisionPointId", this._extensionSchemaId, contextRevisionPointId);
    }

    /// <summary>
    /// The same assistants at ContextRevisionPointId, with the cache handed through.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision> GetConfigurableAiAssistantsForRequestContextSchema(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(this._session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "RequestContextSchema", "ConfigurableAiAssistantRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId, entityRevisionCache);
    }
    
    /// <summary>
    /// Configurable AI assistant revisions whose "ResponseSchema" reference points at this schema;
    /// the reference name matches the one used for extensions, but the lookup targets assistant
    /// revisions.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision> ConfigurableAiAssistantsForResponseSchema
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(this._session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ResponseSchema", "ConfigurableAiAssistantRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// The same assistants at a caller-chosen revision point.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision> GetConfigurableAiAssistantsForResponseSchema(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(this._session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ResponseSchema", "ConfigurableAiAssistantRevisionPointId", this._extensionSchemaId, contextRevisionPointId);
    }

    /// <summary>
    /// The same assistants at ContextRevisionPointId, with the cache handed through.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision> GetConfigurableAiAssistantsForResponseSchema(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(this._session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ResponseSchema", "ConfigurableAiAssistantRevisionPointId", this._extensionSchemaId, this.ContextRevisionPointId, entityRevisionCache);
    }
    
    /// <summary>
    /// Parameterless and empty; all state declared here starts at its defaults.
    /// </summary>
    public ExtensionSchemaRevision()
    {
      return;
    }
  }
}
