/*
 * Resolves an AI assistant's declared context and target entity types into type infos that pair a
 * CLR type with a global stereotype, then builds the list of relationship types that can join
 * them. The constructor only stores the session, assistant and element context, so Initialize must
 * run before ContextType, TargetType or RelationshipTypes hold data. Initialize resolves the
 * context and target first because relationship matching reads both fields. Artifact relationships
 * are matched by the Objectif types of their stereotype ends. Types that are neither depends
 * relationships nor entity wrappers are handed to the assistant's built-in lookup, and the rest
 * are matched through subsets property infos. A null context or target acts as a wildcard and is
 * filled per entry from the relationship's own ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;

public class AiAssistantTypeInfoService
{
    private readonly IAiAssistant _aiAssistant;

    /// <summary>
    /// Set to true only when the assistant declares at least one supported relationship type, and
    /// it is set before that list is processed.
    /// </summary>
    private bool _areRelationshipsInitialized;

    /// <summary>
    /// Null when the declared name is empty, is the generic IElement name, is not a known entity
    /// type or has no global stereotype. Matching then treats a null here as accepting any type.
    /// </summary>
    private AiAssistantTypeInfo _contextType;

    /// <summary>
    /// Passed to the stereotype queries that list artifact relationship stereotypes and their
    /// sub-stereotypes.
    /// </summary>
    private IElement _elementContext;
    private readonly RiaSession _session;

    private bool _supportsRelationshipTypes;

    private AiAssistantTypeInfo _targetType;

    /// <summary>
    /// Filled only by the relationship processing in Initialize, which appends entries to this
    /// list.
    /// </summary>
    private IList<AiAssistantRelationshipTypeInfo> _relationshipTypes = new List<AiAssistantRelationshipTypeInfo>();

    public AiAssistantTypeInfoService(RiaSession session, IAiAssistant aiAssistant, IElement elementContext)
    {
        _session         = session;
        _aiAssistant     = aiAssistant;
        _elementContext  = elementContext;
    }

    public string AiAssistantFullTypeName => _aiAssistant.GetType().FullName;

    public bool AreRelationshipsInitialized => _areRelationshipsInitialized;

    public AiAssistantTypeInfo ContextType => _contextType;

    public bool IsContextTypeInitialized => _contextType != null;

    public bool IsTargetTypeInitialized => _targetType != null;

    public IList<AiAssistantRelationshipTypeInfo> RelationshipTypes => _relationshipTypes;

    public bool SupportsRelationshipTypes => _supportsRelationshipTypes;
    
    public bool SupportsOwnedElementsSubsets => _aiAssistant.SupportsOwnedElementSubsets;

    public AiAssistantTypeInfo TargetType => _targetType;

    /// <summary>
    /// Passing the IElement full name as the generic name makes an assistant that declares plain
    /// IElement end up with a null type info, which means unrestricted rather than a failure.
    /// </summary>
    public void Initialize()
    {
        _contextType         = InitAiAssistantTypeInfo(_session, _aiAssistant.ContextEntityTypeFullName, typeof(IElement).FullName);
        _targetType = InitAiAssistantTypeInfo(_session, _aiAssistant.TargetEntityTypeFullName, typeof(IElement).FullName);
        InitializeRelationshipInfos();
    }


    private void InitializeRelationshipInfos()
    {
        // A null assistant, or a null or empty supported list, gives false, and no relationship
        // processing happens.
        _supportsRelationshipTypes = _aiAssistant?.SupportedRshipTypes?.Any() == true;

        if (_supportsRelationshipTypes)
        {
            _areRelationshipsInitialized = true;
            ProcessAiAssistantSupportedRelationshipTypes();
        }
        
        _ = SupportsOwnedElementsSubsets;
    }

    /// <summary>
    /// Returns null unless the name resolves to both a global stereotype and a known entity or
    /// wrapper type. For example, a typeFullName equal to genericEntityTypeFullName returns null at
    /// the first check.
    /// </summary>
    internal static AiAssistantTypeInfo InitAiAssistantTypeInfo(RiaSession session, string typeFullName,
                                                                string genericEntityTypeFullName)
    {
        if (!TryGetContextStereoTypeInfo(session, typeFullName, genericEntityTypeFullName, out var contextStereoType))
        {
            return null;
        }

        if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(typeFullName, out var contextType))
        {
            return null;
        }

        return new AiAssistantTypeInfo(contextType, contextStereoType);
    }

    /// <summary>
    /// Each supported type is skipped when it has no global stereotype, which includes a type named
    /// exactly as IDependsRelationship. It is also skipped when its short name is in the hierarchy
    /// filter. ArtifactRelationship ignores the resolved stereotype and lists its stereotypes
    /// itself.
    /// </summary>
    private void ProcessAiAssistantSupportedRelationshipTypes()
    {
        foreach (var supportedRelationshipType in _aiAssistant.SupportedRshipTypes)
        {
            if (!TryGetContextStereoTypeInfo(_session, supportedRelationshipType.FullName,
                                             typeof(IDependsRelationship).FullName,
                                             out var relationshipStereoType))
            {
                continue;
            }

            // The filter is checked against the short type name, not the full name.
            if (StereoTypeFilters.NotAvailableHierarchyStereoTypesForExtension.Contains(supportedRelationshipType.Name))
            {
                continue;
            }
            
            if (supportedRelationshipType.FullName ==
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")
            {
                ProcessArtifactRelationshipTypeInfo();
            }
            else
            {
                ProcessRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType);
            }
        }
    }

    /// <summary>
    /// With a context type, this first collects relationship stereotypes in which the context is
    /// the source, then those in which it is the target. A missing target is replaced by the
    /// relationship's opposite end. Without a context, it takes every ArtifactRelationship
    /// stereotype and sub-stereotype that has both ends. The local Id set keeps a stereotype found
    /// in both passes, such as one linking a type to itself, to a single entry.
    /// </summary>
    private void ProcessArtifactRelationshipTypeInfo()
    {
        var addedRelationships = new HashSet<long>();
        if (_contextType != null)
        {
            var relationshipsAsSource = _contextType.StereoType.GetArtifactRelationshipsAsSource(_session, _elementContext);
            foreach (var relationStereoType in relationshipsAsSource)
            {
                TryAddArtifactRelationships(relationStereoType, _contextType.StereoType, _targetType?.StereoType ?? relationStereoType.RshipTargetStereotype, addedRelationships);
            }
        
            var relationshipsAsTarget = _contextType.StereoType.GetArtifactRelationshipsAsTarget(_session, _elementContext);
            foreach (var relationStereoType in relationshipsAsTarget)
            {
                // With the context at the target end, the source argument is the target type or
                // the relationship's source end, and the target argument is the context.
                TryAddArtifactRelationships(relationStereoType, _targetType?.StereoType ?? relationStereoType.RshipSourceStereoType, _contextType.StereoType, addedRelationships, false);
            }
        }
        else
        {
            var artifactRelationships =
                _session.GetGlobalStereoTypeByType(typeof(ArtifactRelationship)).GetStereoTypeWithAllSubStereoTypes(_session, _elementContext);

            foreach (var relationStereoType in artifactRelationships)
            {
                if (relationStereoType.RshipSourceStereoType == null || relationStereoType.RshipTargetStereotype == null)
                {
                    continue;
                }

                TryAddArtifactRelationships(relationStereoType, relationStereoType.RshipSourceStereoType, relationStereoType.RshipTargetStereotype, addedRelationships);
            }
        }
    }

    /// <summary>
    /// Ends are compared by Objectif type, not by stereotype identity, so a different stereotype of
    /// the same Objectif type still matches. The Id is recorded only after every check passes, so a
    /// rejected stereotype can still be accepted in a later call with other ends.
    /// </summary>
    private void TryAddArtifactRelationships(IStereoType relationStereoType, IStereoType relationshipSourceStereoType,
                                             IStereoType relationshipTargetStereoType, HashSet<long> addedRelationships,
                                             bool isContextSource = true)
    {
        if (addedRelationships.Contains(relationStereoType.Id))
        {
            return;
        }

        if (relationStereoType.RshipSourceStereoType == null || relationStereoType.RshipTargetStereotype == null)
        {
            return;
        }
        
        if (relationshipSourceStereoType.GetObjectifType() != relationStereoType.RshipSourceStereoType.GetObjectifType())
        {
            return;
        }
        
        if (relationshipTargetStereoType.GetObjectifType() != relationStereoType.RshipTargetStereotype.GetObjectifType())
        {
            return;
        }
        
        // A missing context or target falls back to the relationship's own end, so each entry
        // always has both types. With the context at the target end, the target is the source end.
        var contextStereoType = isContextSource ? relationshipSourceStereoType : relationshipTargetStereoType;
        var targetStereoType = isContextSource ? relationshipTargetStereoType : relationshipSourceStereoType;
        // An already resolved context or target type info is reused, and a new one is built only
        // when that field is null.
        var contextType = _contextType ?? new AiAssistantTypeInfo(contextStereoType.GetObjectifTypeType(), contextStereoType);
        var targetType = _targetType ?? new AiAssistantTypeInfo(targetStereoType.GetObjectifTypeType(), targetStereoType);

        addedRelationships.Add(relationStereoType.Id);

        _relationshipTypes.Add(new AiAssistantRelationshipTypeInfo(typeof(ArtifactRelationship), relationStereoType,
                                                                   contextType, targetType));
    }

    /// <summary>
    /// The match flags start as false, but each candidate pair below overwrites all four before
    /// they are read.
    /// </summary>
    private void ProcessRelationshipTypeInfo(Type supportedRelationshipType, IStereoType relationshipStereoType)
    {
        var fromContextRelationToTargetMatch = false;
        var fromContextRelationToSourceMatch = false;
        var fromTargetRelationToSourceMatch  = false;
        var fromTargetRelationToContextMatch = false;

        // The looked-up entity info is used only on the subsets path after the early return.
        EntityTypeCache.TryGetEntityTypeInfo(supportedRelationshipType.FullName, out var entityInfo);

        if (!typeof(IDependsRelationship).IsAssignableFrom(supportedRelationshipType) &&
            !typeof(AbstractDomainEntityWrapper).IsAssignableFrom(supportedRelationshipType))
        {
            // These types are not matched by subsets properties, so the assistant alone decides
            // whether an entry is added.
            if (_aiAssistant.TryGetBuiltInAiAssistantRelationshipTypeInfo(supportedRelationshipType,
                                                                          relationshipStereoType,
                                                                          out var relationshipTypeInfo))
            {
                _relationshipTypes.Add(relationshipTypeInfo);
            }

            return;
        }

        // Client-element subsets properties supply the context end when a type must be filled, and
        // server-element properties supply the target end.
        var relationshipToContextPropertyInfos  = entityInfo.GetSubsetsClientElementPropertyInfos();
        var relationshipToTargetPropertyInfos = entityInfo.GetSubsetsServerElementPropertyInfos();

        // Every client and server property pair is tried, and each accepted pair adds its own
        // entry. For example, 2 client and 3 server properties give 6 candidates.
        foreach (var relationshipToContextProperty in relationshipToContextPropertyInfos)
        {
            foreach (var relationshipToTargetProperty in relationshipToTargetPropertyInfos)
            {
                // The match flags are worked out afresh for each pair.
                fromContextRelationToTargetMatch = SubsetsSupportsType(relationshipToContextProperty, _contextType);

                fromContextRelationToSourceMatch = SubsetsSupportsType(relationshipToTargetProperty, _contextType);

                fromTargetRelationToSourceMatch = SubsetsSupportsType(relationshipToTargetProperty, _targetType);

                fromTargetRelationToContextMatch = SubsetsSupportsType(relationshipToContextProperty, _targetType);

                // A pair is accepted when the context fits the client side and the target fits the
                // server side, or the reverse. With both context and target null, all four flags
                // are true, so every pair passes.
                if (!((fromContextRelationToTargetMatch && fromTargetRelationToSourceMatch) ||
                      (fromContextRelationToSourceMatch && fromTargetRelationToContextMatch)))
                {
                    continue;
                }

                var contextType = _contextType;
                if (contextType == null)
                {
                    // The stereotype is looked up first by the property's declared type and then
                    // by its subsets sub-type name. If neither resolves, only this pair is
                    // skipped.
                    var stereoTypeForContextType =
                        _session.TryGetGlobalStereoTypeByType(relationshipToContextProperty.ContextType) ??
                        _session.TryGetGlobalStereoTypeByFullTypeName(relationshipToContextProperty.SubsetsSubTypeName);

                    if (stereoTypeForContextType == null)
                    {
                        continue;
                    }

                    contextType =
                        new AiAssistantTypeInfo(relationshipToContextProperty.ContextType, stereoTypeForContextType);
                }

                var targetType = _targetType;
                if (targetType == null)
                {
                    var stereoTypeForTargetType =
                        _session.TryGetGlobalStereoTypeByType(relationshipToTargetProperty.ContextType) ??
                        _session.TryGetGlobalStereoTypeByFullTypeName(relationshipToTargetProperty.SubsetsSubTypeName);

                    if (stereoTypeForTargetType == null)
                    {
                        continue;
                    }

                    targetType =
                        new AiAssistantTypeInfo(relationshipToTargetProperty.ContextType, stereoTypeForTargetType);
                }

                // The same short-name hierarchy filter applies to the resolved context and target
                // types, whether they come from the fields or were built here.
                if (StereoTypeFilters.NotAvailableHierarchyStereoTypesForExtension.Contains(contextType.Type?.Name) ||
                    StereoTypeFilters.NotAvailableHierarchyStereoTypesForExtension.Contains(targetType.Type?.Name))
                {
                    continue;
                }

                _relationshipTypes.Add(new AiAssistantRelationshipTypeInfo(supportedRelationshipType,
                                                                           relationshipStereoType,
                                                                           contextType,
                                                                           targetType));
            }
        }
    }

    /// <summary>
    /// A null type info matches anything. An explicit sub-type name must equal the type's full name
    /// exactly. Otherwise the property type must be assignable from the type, so a property typed
    /// IElement accepts any element class.
    /// </summary>
    internal static bool SubsetsSupportsType(PropertyInfo propertyInfo, SubsetsAttribute subsetsAttr,
                                             AiAssistantTypeInfo typeInfo)
    {
        if (typeInfo == null)
        {
            return true;
        }

        if (!string.IsNullOrEmpty(subsetsAttr.SubTypeName))
        {
            return subsetsAttr.SubTypeName == typeInfo.Type.FullName;
        }

        return propertyInfo.PropertyType.IsAssignableFrom(typeInfo.Type);
    }

    /// <summary>
    /// Follows the same rule as the PropertyInfo overload but reads the entity type property info,
    /// and it is the overload the relationship matching uses.
    /// </summary>
    internal static bool SubsetsSupportsType(EntityTypePropertyInfo entityTypePropertyInfo,
                                             AiAssistantTypeInfo typeInfo)
    {
        if (typeInfo == null)
        {
            return true;
        }
        
        if (!string.IsNullOrEmpty(entityTypePropertyInfo.SubsetsSubTypeName))
        {
            return entityTypePropertyInfo.SubsetsSubTypeName == typeInfo.Type.FullName;
        }

        return entityTypePropertyInfo.ContextType.IsAssignableFrom(typeInfo.Type);
    }

    /// <summary>
    /// Returns false, with stereoType null, for an empty name, a name equal to the generic name
    /// under an invariant-culture comparison, an unknown entity type, or a missing global
    /// stereotype.
    /// </summary>
    internal static bool TryGetContextStereoTypeInfo(RiaSession session, string entityTypeFullName,
                                                     string genericEntityTypeFullName, out IStereoType stereoType)
    {
        stereoType = null;

        if (string.IsNullOrEmpty(entityTypeFullName))
        {
            return false;
        }

        if (entityTypeFullName.Equals(genericEntityTypeFullName, StringComparison.InvariantCulture))
        {
            return false;
        }

        if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityTypeFullName, out var contextType))
        {
            return false;
        }

        stereoType = session.TryGetGlobalStereoTypeByFullTypeName(entityTypeFullName);

        return stereoType != null;
    }
}
