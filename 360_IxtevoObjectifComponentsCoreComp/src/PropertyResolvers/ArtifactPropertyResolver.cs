/*
 * Resolves composite property names of the form "source|stereotype" on an element, or on a wrapper
 * around one. It can test whether the owner's stereotype hierarchy allows related artifacts of the
 * named stereotype, read those related artifacts or a single linked element, report a type for the
 * value, and assign parent, client or server links. Every public entry point first splits the name
 * and unwraps the owner through GetAsElement. It then gets the owner's context from the session
 * and resolves the stereotype name through a per-instance cache keyed by context id and name. A
 * second cache, used only by CanResolveProperty, keeps the owner stereotype's hierarchy list.
 * Nothing in this class removes entries from either cache, so they last as long as the resolver.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers
{
    /// <summary>
    /// This <see cref="IPropertyResolver"/> resolves properties named <c>SourceArtifactPropertyName|StereoTypeName</c>,
    /// e.g. <c>ClientArtifactRelationships|Implements</c>.
    /// </summary>
    /// <remarks>
    /// The part before the '|' names the related artifact property of the property owner, the part after it names the stereotype
    /// (looked up in the owner's context or globally) that the related artifacts must have.
    /// </remarks>
    [Export(typeof(IPropertyResolver))]
    public class ArtifactPropertyResolver : IPropertyResolver
    {
        /// <summary>
        /// Maps "contextId_stereoTypeName" to the stereotype found for it. Null results are stored
        /// too, so a failed lookup is remembered and not asked of the session again.
        /// </summary>
        private readonly IDictionary<string, IStereoType> _contextStereoTypeNameToStereoTypeInstance;
        /// <summary>
        /// Maps "contextId_ownerStereoTypeId" to the list built by
        /// GetRelevantArtifactPropertyStereoTypes: the owner stereotype, its ancestors and its
        /// sub-stereotypes.
        /// </summary>
        private readonly IDictionary<string, IList<IStereoType>> _contextStereoTypeToSubStereoTypesCollection;
        private readonly RiaSession _session;

        public ArtifactPropertyResolver(RiaSession session)
        {
            _session = session;

            _contextStereoTypeNameToStereoTypeInstance = new Dictionary<string, IStereoType>();
            _contextStereoTypeToSubStereoTypesCollection = new Dictionary<string, IList<IStereoType>>();
        }

        /// <summary>
        /// Returns true only when the name has both parts, the owner is an element (or wraps one)
        /// that has a stereotype, the stereotype name resolves, and some stereotype in the owner's
        /// hierarchy lists the resolved one for the given source. For example,
        /// "ClientArtifactRelationships|Implements" passes if any relevant stereotype's available
        /// clients in the owner's context include the resolved "Implements" stereotype.
        /// </summary>
        public bool CanResolveProperty(object propertyOwner, string propertyName)
        {
            // A name without '|' yields the whole name as the stereotype and a null source name,
            // so it is rejected here. A name like "a|b|c" splits into source "a" and stereotype
            // "c".
            var stereoTypeName = GetStereoTypeNameFromPropertyName(propertyName);
            var sourceArtifactPropertyName = GetSourceArtifactPropertyNameFromPropertyName(propertyName);
            if (string.IsNullOrEmpty(stereoTypeName) || string.IsNullOrEmpty(sourceArtifactPropertyName))
            {
                return false;
            }

            var propertyOwnerElement = GetAsElement(propertyOwner);
            if (propertyOwnerElement == null || propertyOwnerElement.StereoType == null)
            {
                return false;
            }

            var contextOfPropertyOwner = SessionExtension.GetContextOrDefault(_session, propertyOwnerElement);
            if (!TryGetContextOrGlobalStereoTypeWithCache(contextOfPropertyOwner, stereoTypeName, out var contextStereoType))
            {
                return false;
            }

            // The owner's stereotype hierarchy is cached per context id and owner stereotype id.
            // The list is then checked against the resolved stereotype below.
            var cacheKey = $"{contextOfPropertyOwner.Id}_{propertyOwnerElement.StereoType.Id}";
            if (!_contextStereoTypeToSubStereoTypesCollection.TryGetValue(cacheKey, out var relevantStereoTypes))
            {
                // Passing true adds every sub-stereotype, so a permission declared on a more
                // specific or more general stereotype also counts for this owner.
                relevantStereoTypes = GetRelevantArtifactPropertyStereoTypes(_session, propertyOwnerElement.StereoType, true);
                _contextStereoTypeToSubStereoTypesCollection[cacheKey] = relevantStereoTypes;
            }

            // Stereotypes are compared by reference. "ArtifactRelationships" and
            // "ServerArtifactRelationships" both check the available servers.
            // "ArtifactRshipClient" and "ArtifactRshipParent" both check the relationship source
            // stereotype. Any other source name gives false.
            switch (sourceArtifactPropertyName)
            {
                case "Artifacts":
                    return relevantStereoTypes.Any(s => s.GetAvailableArtifactChildren(contextOfPropertyOwner).Any(a => a == contextStereoType));
                case "ArtifactRelationships":
                case "ServerArtifactRelationships":
                    return relevantStereoTypes.Any(s => s.GetAvailableArtifactServers(contextOfPropertyOwner).Any(a => a == contextStereoType));
                case "ClientArtifactRelationships":
                    return relevantStereoTypes.Any(s => s.GetAvailableArtifactClients(contextOfPropertyOwner).Any(a => a == contextStereoType));
                case "ArtifactParent":
                    return relevantStereoTypes.Any(s => s.GetAvailableArtifactParents(contextOfPropertyOwner).Any(a => a == contextStereoType));
                case "ArtifactRshipClient":
                case "ArtifactRshipParent":
                    return relevantStereoTypes.Any(s => s.RshipSourceStereoType == contextStereoType);
                case "ArtifactRshipServer":
                    return relevantStereoTypes.Any(s => s.RshipTargetStereotype == contextStereoType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unlike CanResolveProperty, this does not require the owner to have a stereotype, and it
        /// accepts a name without '|'. In that case the source name is null, no case matches, and
        /// the fallback at the end returns the owner's artifacts filtered by the stereotype named
        /// by the whole string.
        /// </summary>
        public object GetPropertyValue(object propertyOwner, string propertyName)
        {
            var stereoTypeName = GetStereoTypeNameFromPropertyName(propertyName);
            var sourceArtifactPropertyName = GetSourceArtifactPropertyNameFromPropertyName(propertyName);
            if (string.IsNullOrEmpty(stereoTypeName))
            {
                return null;
            }

            var propertyOwnerElement = GetAsElement(propertyOwner);

            if (propertyOwnerElement == null)
            {
                return null;
            }

            var contextOfPropertyOwner = SessionExtension.GetContextOrDefault(_session, propertyOwnerElement);
            if (!TryGetContextOrGlobalStereoTypeWithCache(contextOfPropertyOwner, stereoTypeName, out var contextStereoType))
            {
                return null;
            }

            // The owner may be neither an Artifact nor an ArtifactRelationship. Then the
            // single-value cases break out of the switch and the fallback collection is returned
            // instead of null.
            var sourceArtifact = propertyOwnerElement as Artifact;
            var artifactRelationship = propertyOwnerElement as ArtifactRelationship;
            switch (sourceArtifactPropertyName)
            {
                case "Artifacts":
                    // These Where calls are deferred, so the owner's collection is read only when
                    // the result is enumerated. Unlike the fallback, the items are returned
                    // unwrapped.
                    return propertyOwnerElement.Artifacts.Where(a => a.StereoType == contextStereoType);
                case "ArtifactRelationships":
                    return propertyOwnerElement.ArtifactRelationships.Where(a => a.StereoType == contextStereoType);
                case "ClientArtifactRelationships":
                    return propertyOwnerElement.ClientArtifactRelationships.Where(a => a.StereoType == contextStereoType);
                case "ServerArtifactRelationships":
                    return propertyOwnerElement.ServerArtifactRelationships.Where(a => a.StereoType == contextStereoType);
                case "ArtifactParent":
                    if (sourceArtifact != null)
                    {
                        return GetEntityWrapperIfNecessary(sourceArtifact.ArtifactParent);
                    }

                    if (artifactRelationship != null)
                    {
                        return GetEntityWrapperIfNecessary(artifactRelationship.Parent);
                    }

                    break;
                case "ArtifactRshipClient":
                case "ArtifactRshipParent":
                    if (artifactRelationship != null)
                    {
                        return GetEntityWrapperIfNecessary(artifactRelationship.ArtifactRshipClient);
                    }

                    break;
                case "ArtifactRshipServer":
                    if (artifactRelationship != null)
                    {
                        return GetEntityWrapperIfNecessary(artifactRelationship.ArtifactRshipServer);
                    }

                    break;
            }

            // Reached for a missing source part, an unknown source name, or a single-value case
            // whose owner has the wrong type. Each matching artifact is passed through
            // GetEntityWrapperIfNecessary.
            return propertyOwnerElement.Artifacts.Where(a => a.StereoType == contextStereoType).Select(GetEntityWrapperIfNecessary);
        }

        /// <summary>
        /// The RTF flag has no effect here, because the values are artifacts and links rather than
        /// text.
        /// </summary>
        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText) => GetPropertyValue(propertyOwner, propertyName);

        /// <summary>
        /// No related unit type applies to artifact values, so the out value is always null.
        /// </summary>
        public object GetPropertyValue(object propertyOwner, string propertyName, out Type relatedUnitType)
        {
            relatedUnitType = null;

            return GetPropertyValue(propertyOwner, propertyName);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type relatedUnitType) => GetPropertyValue(propertyOwner, propertyName, out relatedUnitType);

        /// <summary>
        /// Domain elements and domain dependencies are replaced by the session's wrapper for their
        /// subtype name. Anything else, including null, is returned as it is.
        /// </summary>
        private object GetEntityWrapperIfNecessary(object element)
        {
            if (element is IDomainElement domainElement)
            {
                return EntityService.GetWrapperInstance(_session, domainElement.SubtypeName, domainElement);
            }
            if (element is IDomainDependency domainDependency)
            {
                return EntityService.GetWrapperInstance(_session, domainDependency.SubtypeName, domainDependency);
            }

            return element;
        }

        /// <summary>
        /// Collection sources report the runtime type of the owner's unfiltered collection.
        /// Single-link sources report the Objectif type of the resolved stereotype. Whenever this
        /// switch is reached, contextStereoType is non-null, because a failed lookup already
        /// returned null above.
        /// </summary>
        public Type GetPropertyType(object propertyOwner, string propertyName)
        {
            var stereoTypeName = GetStereoTypeNameFromPropertyName(propertyName);
            var sourceArtifactPropertyName = GetSourceArtifactPropertyNameFromPropertyName(propertyName);
            if (string.IsNullOrEmpty(stereoTypeName))
            {
                return null;
            }

            var propertyOwnerElement = GetAsElement(propertyOwner);

            if (propertyOwnerElement == null)
            {
                return null;
            }

            var contextOfPropertyOwner = SessionExtension.GetContextOrDefault(_session, propertyOwnerElement);
            var sourceArtifact = propertyOwnerElement as Artifact;
            var artifactRelationship = propertyOwnerElement as ArtifactRelationship;
            if (!TryGetContextOrGlobalStereoTypeWithCache(contextOfPropertyOwner, stereoTypeName, out var contextStereoType))
            {
                return null;
            }

            switch (sourceArtifactPropertyName)
            {
                case "Artifacts":
                    return propertyOwnerElement.Artifacts.GetType();
                case "ArtifactRelationships":
                    return propertyOwnerElement.ArtifactRelationships.GetType();
                case "ClientArtifactRelationships":
                    return propertyOwnerElement.ClientArtifactRelationships.GetType();
                case "ServerArtifactRelationships":
                    return propertyOwnerElement.ServerArtifactRelationships.GetType();
                // The "when" guard sends an ArtifactParent request on an owner of any other type
                // to the collection-type fallback at the end.
                case "ArtifactParent" when sourceArtifact != null || artifactRelationship != null:
                    return contextStereoType.GetObjectifTypeType();
                case "ArtifactRshipClient"
                    when artifactRelationship != null && contextStereoType != null:
                case "ArtifactRshipParent"
                    when artifactRelationship != null && contextStereoType != null:
                    return contextStereoType.GetObjectifTypeType();
                case "ArtifactRshipServer"
                    when artifactRelationship != null && contextStereoType != null:
                    return contextStereoType.GetObjectifTypeType();
                case "ArtifactRshipClient"
                    when artifactRelationship != null && artifactRelationship.StereoType != null:
                case "ArtifactRshipParent"
                    when artifactRelationship != null && artifactRelationship.StereoType != null:
                    return artifactRelationship.StereoType.RshipSourceStereoType.GetObjectifTypeType();
                case "ArtifactRshipServer"
                    when artifactRelationship != null && artifactRelationship.StereoType != null:
                    return artifactRelationship.StereoType.RshipTargetStereotype.GetObjectifTypeType();
            }

            // Mirrors the fallback in GetPropertyValue: a missing or unknown source name reports
            // the type of the owner's Artifacts collection.
            return propertyOwnerElement.Artifacts.GetType();
        }

        /// <summary>
        /// Only ArtifactParent, ArtifactRshipClient/ArtifactRshipParent and ArtifactRshipServer
        /// assign anything; collection and unknown source names do nothing. The value is unwrapped
        /// to an element first, and a null or non-element value returns early rather than being
        /// assigned.
        /// </summary>
        public void SetPropertyValue(object propertyOwner, string propertyName, object propertyValue)
        {
            var stereoTypeName = GetStereoTypeNameFromPropertyName(propertyName);
            var sourceArtifactPropertyName = GetSourceArtifactPropertyNameFromPropertyName(propertyName);
            if (string.IsNullOrEmpty(stereoTypeName))
            {
                return;
            }

            var propertyOwnerElement = GetAsElement(propertyOwner);

            if (propertyOwnerElement == null)
            {
                return;
            }

            var contextOfPropertyOwner = SessionExtension.GetContextOrDefault(_session, propertyOwnerElement);
            var value = GetAsElement(propertyValue);

            if (value == null)
            {
                return;
            }

            // The stereotype must resolve, but its result is discarded. The assigned element is
            // not compared against it.
            if (!TryGetContextOrGlobalStereoTypeWithCache(contextOfPropertyOwner, stereoTypeName, out _))
            {
                return;
            }

            var sourceArtifact = propertyOwnerElement as Artifact;
            var artifactRelationship = propertyOwnerElement as ArtifactRelationship;

            switch (sourceArtifactPropertyName)
            {
                case "ArtifactParent":
                    if (sourceArtifact != null)
                    {
                        sourceArtifact.ArtifactParent = value;
                    }
                    else if (artifactRelationship != null)
                    {
                        artifactRelationship.Parent = value;
                    }

                    break;
                case "ArtifactRshipClient":
                case "ArtifactRshipParent":
                    if (artifactRelationship != null)
                    {
                        // Either name sets both client and parent to the same element, so the two
                        // properties stay equal whenever they are set through this resolver.
                        artifactRelationship.ArtifactRshipClient = value;
                        artifactRelationship.ArtifactRshipParent = value;
                    }
                    break;
                case "ArtifactRshipServer":
                    if (artifactRelationship != null)
                    {
                        artifactRelationship.ArtifactRshipServer = value;
                    }

                    break;
            }
        }

        /// <summary>
        /// Takes the text after the last '|', or the whole name if there is no '|'. For example,
        /// "ClientArtifactRelationships|Implements" gives "Implements". A null name throws at
        /// Contains.
        /// </summary>
        private string GetStereoTypeNameFromPropertyName(string propertyName)
        {
            if (propertyName.Contains('|'))
            {
                return propertyName.Split('|').Last();
            }

            return propertyName;
        }

        /// <summary>
        /// Takes the text before the first '|', or null if there is no '|'. The same example gives
        /// "ClientArtifactRelationships".
        /// </summary>
        private string GetSourceArtifactPropertyNameFromPropertyName(string propertyName)
        {
            if (propertyName.Contains('|'))
            {
                return propertyName.Split('|').First();
            }

            return null;
        }

        /// <summary>
        /// Builds the list in a fixed order: the given stereotype, then its SuperStereotype chain
        /// from nearest to root, then, if requested, all sub-stereotypes the session reports.
        /// Duplicates are not removed.
        /// </summary>
        private IList<IStereoType> GetRelevantArtifactPropertyStereoTypes(RiaSession session, IStereoType contextStereoType, bool includeSubStereoTypes)
        {
            var stereoTypes = new List<IStereoType> { contextStereoType };
            var superStereoType = contextStereoType.SuperStereotype;
            while (superStereoType != null)
            {
                stereoTypes.Add(superStereoType);
                superStereoType = superStereoType.SuperStereotype;
            }

            if (includeSubStereoTypes)
            {
                foreach (var stereoType in contextStereoType.GetAllSubStereoTypes(session))
                {
                    stereoTypes.Add(stereoType);
                }
            }

            return stereoTypes;
        }

        /// <summary>
        /// The wrapper check runs after the cast, so a value that is both an element and a wrapper
        /// yields the wrapped instance. A value that is neither gives null.
        /// </summary>
        private IElement GetAsElement(object value)
        {
            var element = value as IElement;
            if (value is IDomainEntityWrapper wrapper)
            {
                element = wrapper.GetInstance() as IElement;
            }

            return element;
        }

        /// <summary>
        /// Keys combine context id and name; a context with id 42 and the name "Implements" gives
        /// "42_Implements". Success is judged by a non-null result rather than by the return value
        /// of the session lookup. A cached null therefore returns false immediately.
        /// </summary>
        private bool TryGetContextOrGlobalStereoTypeWithCache(IElement elementContext, string contextStereoTypeName, out IStereoType contextStereoType)
        {
            var cacheKey = $"{elementContext.Id}_{contextStereoTypeName}";
            if (_contextStereoTypeNameToStereoTypeInstance.TryGetValue(cacheKey, out var cachedContextStereoType))
            {
                contextStereoType = cachedContextStereoType;

                return contextStereoType != null;
            }

            IStereoTypeExtension.TryGetContextOrGlobalStereoType(_session, contextStereoTypeName, elementContext, out var result);

            _contextStereoTypeNameToStereoTypeInstance[cacheKey] = result;
            contextStereoType = result;

            return contextStereoType != null;
        }
    }
}
