/*
 * Presents one stored revision of a configurable AI assistant: plain settings such as its
 * instruction, target language and type names come straight from fields, while links to other
 * model elements are kept as nullable ids and turned into revisions on demand through
 * RevisionQueryService. Each link has three forms: a property that resolves at
 * ContextRevisionPointId, an overload that takes an explicit revision point, and an overload that
 * keeps ContextRevisionPointId but also passes an IEntityRevisionCache. Collections such as the
 * prompt chain are found the other way round, by querying revisions whose ConfigurableAiAssistant
 * reference holds this assistant's id. Raw ids are also exposed, so callers can test a link
 * without a query.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  using System.Collections.ObjectModel;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
  using Ixtevo.RiaFramework.RiaEntityAttributes;

  [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant))]
  public partial class ConfigurableAiAssistantRevision: IElementRevision
  {
    /// <summary>
    /// Revision point and id of the assistant; the reverse collection queries below match on
    /// _configurableAiAssistantId, not on the revision's own Id.
    /// </summary>
    long _configurableAiAssistantRevisionPointId;
    long _configurableAiAssistantId;
    /// <summary>
    /// Type names are held as full-name strings and returned unchanged; nothing here checks that
    /// they name an existing type.
    /// </summary>
    string _configurableAiAssistantTypeFullName;
    string _description;
    string _contextEntityOrWrapperTypeFullName;
    string _targetEntityOrWrapperTypeFullName;
    string _rShipEntityOrWrapperTypeFullName;
    /// <summary>
    /// Flags and text settings are returned as stored, with no defaulting or validation in this
    /// type.
    /// </summary>
    bool _aiAssistantStorageLocationCanBeChanged;
    string _configuredInstruction;
    bool _canUserPromptsBeAppended;
    string _propertiesToGenerateForTargetElements;
    /// <summary>
    /// Nullable ids of linked elements; null means no id is stored for that link. Each one is
    /// resolved by its navigation property and returned raw by its Get...Id method.
    /// </summary>
    protected long? _aiAssistantStorageLocation;
    protected long? _targetRshipStereoType;
    protected long? _targetElementStereoType;
    protected long? _contextElementStereoType;
    protected long? _requestContextSchema;
    protected long? _initialStateForTargetElements;
    /// <summary>
    /// Further plain settings, returned unchanged by their getters.
    /// </summary>
    string _generationTargetLanguage;
    string _additionalConfiguration;
    string _apiAssistantId;
    /// <summary>
    /// Response schema id, resolved the same way as _requestContextSchema.
    /// </summary>
    protected long? _responseSchema;
    string _contextElementDescriptionPropertyName;
    string _targetElementDescriptionPropertyName;
    public virtual long ConfigurableAiAssistantRevisionPointId
    {
      get
      {
        return _configurableAiAssistantRevisionPointId;
      }
    }
    public virtual long ConfigurableAiAssistantId
    {
      get
      {
        return _configurableAiAssistantId;
      }
    }
    public virtual string ConfigurableAiAssistantTypeFullName
    {
      get
      {
        return _configurableAiAssistantTypeFullName;
      }
    }
    /// <summary>
    /// LargeTextFormat records the format of the stored text, here RTF; the getter returns the
    /// string as stored and converts nothing.
    /// </summary>
    [LargeTextFormat("RTF")]
    public virtual string Description
    {
      get
      {
        return _description;
      }
    }
    public virtual string ContextEntityOrWrapperTypeFullName
    {
      get
      {
        return _contextEntityOrWrapperTypeFullName;
      }
    }
    public virtual string TargetEntityOrWrapperTypeFullName
    {
      get
      {
        return _targetEntityOrWrapperTypeFullName;
      }
    }
    public virtual string RShipEntityOrWrapperTypeFullName
    {
      get
      {
        return _rShipEntityOrWrapperTypeFullName;
      }
    }
    public virtual bool AiAssistantStorageLocationCanBeChanged
    {
      get
      {
        return _aiAssistantStorageLocationCanBeChanged;
      }
    }
    /// <summary>
    /// The configured instruction carries the Undefined large-text format and is returned as
    /// stored.
    /// </summary>
    [LargeTextFormat("Undefined")]
    public virtual string ConfiguredInstruction
    {
      get
      {
        return _configuredInstruction;
      }
    }
    public virtual bool CanUserPromptsBeAppended
    {
      get
      {
        return _canUserPromptsBeAppended;
      }
    }
    /// <summary>
    /// Marked as XML text; the getter hands back the raw string and parses nothing.
    /// </summary>
    [LargeTextFormat("XML")]
    public virtual string PropertiesToGenerateForTargetElements
    {
      get
      {
        return _propertiesToGenerateForTargetElements;
      }
    }
    /// <summary>
    /// Resolves the storage location at ContextRevisionPointId as the generic IElementRevision
    /// interface rather than a concrete revision type.
    /// </summary>
    public virtual IElementRevision AiAssistantStorageLocation
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _aiAssistantStorageLocation, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Same lookup at the point passed in, so a caller can read the link as of another revision
    /// point without changing ContextRevisionPointId.
    /// </summary>
    public virtual IElementRevision GetAiAssistantStorageLocation(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _aiAssistantStorageLocation, contextRevisionPointId);
    }
    /// <summary>
    /// Resolves at ContextRevisionPointId like the property, and also hands the given cache to
    /// RevisionQueryService.
    /// </summary>
    public virtual IElementRevision GetAiAssistantStorageLocation(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _aiAssistantStorageLocation, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// The three stereotype links use one lookup pattern against IStereoTypeRevision and differ
    /// only in the stored id they pass: _targetRshipStereoType, _targetElementStereoType or
    /// _contextElementStereoType.
    /// </summary>
    public virtual IStereoTypeRevision TargetRshipStereoType
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _targetRshipStereoType, ContextRevisionPointId);
      }
    }
    public virtual IStereoTypeRevision GetTargetRshipStereoType(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _targetRshipStereoType, contextRevisionPointId);
    }
    public virtual IStereoTypeRevision GetTargetRshipStereoType(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _targetRshipStereoType, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Target element stereotype, resolved from _targetElementStereoType at ContextRevisionPointId.
    /// </summary>
    public virtual IStereoTypeRevision TargetElementStereoType
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _targetElementStereoType, ContextRevisionPointId);
      }
    }
    public virtual IStereoTypeRevision GetTargetElementStereoType(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _targetElementStereoType, contextRevisionPointId);
    }
    public virtual IStereoTypeRevision GetTargetElementStereoType(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _targetElementStereoType, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Context element stereotype, resolved from _contextElementStereoType at
    /// ContextRevisionPointId.
    /// </summary>
    public virtual IStereoTypeRevision ContextElementStereoType
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextElementStereoType, ContextRevisionPointId);
      }
    }
    public virtual IStereoTypeRevision GetContextElementStereoType(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextElementStereoType, contextRevisionPointId);
    }
    public virtual IStereoTypeRevision GetContextElementStereoType(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextElementStereoType, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Request and response schemas both resolve to ExtensionSchemaRevision with identical
    /// arguments, apart from the id they pass: _requestContextSchema here and _responseSchema in
    /// ResponseSchema.
    /// </summary>
    public virtual ExtensionSchemaRevision RequestContextSchema
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _requestContextSchema, ContextRevisionPointId);
      }
    }
    public virtual ExtensionSchemaRevision GetRequestContextSchema(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _requestContextSchema, contextRevisionPointId);
    }
    public virtual ExtensionSchemaRevision GetRequestContextSchema(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _requestContextSchema, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Resolves _initialStateForTargetElements to an IStateRevision at ContextRevisionPointId.
    /// </summary>
    public virtual IStateRevision InitialStateForTargetElements
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", _initialStateForTargetElements, ContextRevisionPointId);
      }
    }
    public virtual IStateRevision GetInitialStateForTargetElements(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", _initialStateForTargetElements, contextRevisionPointId);
    }
    public virtual IStateRevision GetInitialStateForTargetElements(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", _initialStateForTargetElements, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Lookup in the other direction: returns prompt revisions whose ConfigurableAiAssistant
    /// reference equals _configurableAiAssistantId at ContextRevisionPointId;
    /// ConfigurableAiAssistantPromptRevision.ConfigurableAiAssistant follows the same link from the
    /// prompt side.
    /// </summary>
    public virtual ReadOnlyCollection<ConfigurableAiAssistantPromptRevision> ConfiguredChainOfThought
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantPromptRevision>(_session, "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptId", "ConfigurableAiAssistant", "ConfigurableAiAssistantPromptRevisionPointId", _configurableAiAssistantId, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Same prompt query at an explicit revision point, so the chain can be read as it stood at
    /// another point.
    /// </summary>
    public virtual ReadOnlyCollection<ConfigurableAiAssistantPromptRevision> GetConfiguredChainOfThought(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantPromptRevision>(_session, "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptId", "ConfigurableAiAssistant", "ConfigurableAiAssistantPromptRevisionPointId", _configurableAiAssistantId, contextRevisionPointId);
    }
    /// <summary>
    /// Prompt query at ContextRevisionPointId, with the cache handed on to RevisionQueryService.
    /// </summary>
    public virtual ReadOnlyCollection<ConfigurableAiAssistantPromptRevision> GetConfiguredChainOfThought(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantPromptRevision>(_session, "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptId", "ConfigurableAiAssistant", "ConfigurableAiAssistantPromptRevisionPointId", _configurableAiAssistantId, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Reads the Owner link through _owner with GetInverseMappingRelationshipRevision, typed as
    /// IPackageRevision; Subsets marks it as a narrower view of IElementRevision's Owner. Unlike
    /// the other links it has no cache overload.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual IPackageRevision Package
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
      }
    }
    public virtual IPackageRevision GetPackage(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
    }
    public virtual string GenerationTargetLanguage
    {
      get
      {
        return _generationTargetLanguage;
      }
    }
    [LargeTextFormat("XML")]
    public virtual string AdditionalConfiguration
    {
      get
      {
        return _additionalConfiguration;
      }
    }
    public virtual string ApiAssistantId
    {
      get
      {
        return _apiAssistantId;
      }
    }
    /// <summary>
    /// State machine actions found by the same kind of query in the other direction, matching their
    /// ConfigurableAiAssistant reference against _configurableAiAssistantId.
    /// </summary>
    public virtual ReadOnlyCollection<IStateMachineActionRevision> CallingStateMachineActions
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ConfigurableAiAssistant", "IStateMachineActionRevisionPointId", _configurableAiAssistantId, ContextRevisionPointId);
      }
    }
    public virtual ReadOnlyCollection<IStateMachineActionRevision> GetCallingStateMachineActions(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ConfigurableAiAssistant", "IStateMachineActionRevisionPointId", _configurableAiAssistantId, contextRevisionPointId);
    }
    public virtual ReadOnlyCollection<IStateMachineActionRevision> GetCallingStateMachineActions(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ConfigurableAiAssistant", "IStateMachineActionRevisionPointId", _configurableAiAssistantId, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Assistant commands are found the same way, through their ConfigurableAiAssistant reference
    /// to this assistant's id.
    /// </summary>
    public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> CallingConfigurableAiAssistantCommands
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantCommandRevision>(_session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId", "ConfigurableAiAssistant", "ConfigurableAiAssistantCommandRevisionPointId", _configurableAiAssistantId, ContextRevisionPointId);
      }
    }
    public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> GetCallingConfigurableAiAssistantCommands(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantCommandRevision>(_session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId", "ConfigurableAiAssistant", "ConfigurableAiAssistantCommandRevisionPointId", _configurableAiAssistantId, contextRevisionPointId);
    }
    public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> GetCallingConfigurableAiAssistantCommands(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantCommandRevision>(_session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId", "ConfigurableAiAssistant", "ConfigurableAiAssistantCommandRevisionPointId", _configurableAiAssistantId, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Raw id accessors return the stored nullable ids without a query, so a null result shows that
    /// the matching navigation has no id to resolve.
    /// </summary>
    public virtual long? GetAiAssistantStorageLocationId()
    {
      return _aiAssistantStorageLocation;
    }
    public virtual long? GetTargetRshipStereoTypeId()
    {
      return _targetRshipStereoType;
    }
    public virtual long? GetTargetElementStereoTypeId()
    {
      return _targetElementStereoType;
    }
    public virtual long? GetContextElementStereoTypeId()
    {
      return _contextElementStereoType;
    }
    public virtual long? GetRequestContextSchemaId()
    {
      return _requestContextSchema;
    }
    public virtual long? GetInitialStateForTargetElementsId()
    {
      return _initialStateForTargetElements;
    }
    /// <summary>
    /// Resolves _responseSchema at ContextRevisionPointId; the overloads follow the same
    /// explicit-point and cache pattern as the other links.
    /// </summary>
    public virtual ExtensionSchemaRevision ResponseSchema
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _responseSchema, ContextRevisionPointId);
      }
    }
    public virtual ExtensionSchemaRevision GetResponseSchema(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _responseSchema, contextRevisionPointId);
    }
    public virtual ExtensionSchemaRevision GetResponseSchema(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ExtensionSchemaRevision>(_session, "IElementRevision", "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", _responseSchema, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Returns _responseSchema directly, with null when no response schema id is stored.
    /// </summary>
    public virtual long? GetResponseSchemaId()
    {
      return _responseSchema;
    }
    /// <summary>
    /// Property names are plain strings; nothing here checks them against the context or target
    /// types named above.
    /// </summary>
    public virtual string ContextElementDescriptionPropertyName
    {
      get
      {
        return _contextElementDescriptionPropertyName;
      }
    }
    public virtual string TargetElementDescriptionPropertyName
    {
      get
      {
        return _targetElementDescriptionPropertyName;
      }
    }
  }
}
