/*
 * Reflection helpers for the forms services: they resolve entity types and entity-wrapper
 * extension methods, work out which parent types an element can have, and sort relationship types
 * and their properties into owner/client and server/target roles. The static constructor fills
 * five lookup tables, all keyed by relationship type full name, for a fixed set of relationship
 * interfaces and their revision interfaces. GetLegacyRelationshipContext and the
 * IsLegacyRelationship* methods read those tables, while other relationship types are recognised
 * through Subsets attributes on their properties. GetRelationshipTargetStereoTypes uses the
 * Subsets route first and falls back to the tables when it finds no target type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate.Classic;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    /// <summary>
    /// Helper class for Reflection operations and conversion to other types.
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// Full names of every relationship type registered by the static constructor;
        /// IsLegacyRelationship and IsRelationshipType test membership here.
        /// </summary>
        private static readonly HashSet<string> _legacyRelationships;
        /// <summary>
        /// Maps a registered relationship type's full name to its owner/client-side property, such
        /// as Container for IAggregation.
        /// </summary>
        private static readonly IDictionary<string, PropertyInfo> _legacyRelationshipOwnerPropertyInfos;
        /// <summary>
        /// Maps a registered relationship type's full name to its server-side property, such as
        /// Part for IAggregation.
        /// </summary>
        private static readonly IDictionary<string, PropertyInfo> _legacyRelationshipServerPropertyInfos;
        /// <summary>
        /// Maps a registered relationship type's full name to "DeclaringTypeFullName|PropertyName"
        /// of the collection on the source element that holds such relationships.
        /// </summary>
        private static readonly IDictionary<string, string> _legacyRelationshipPropertySource;
        /// <summary>
        /// Same key and string format as the source table, but for the collection on the target
        /// element.
        /// </summary>
        private static readonly IDictionary<string, string> _legacyRelationshipPropertyTarget;

        /// <summary>
        /// Runs once before any static member is used, so every lookup method sees fully populated
        /// tables. Each relationship kind is registered twice, as the entity interface and as its
        /// revision interface, with the same property names. If a named property is missing, First
        /// throws and the type fails to initialise; a repeated registration would also throw from
        /// Dictionary.Add.
        /// </summary>
        static TypeHelper()
        {
            _legacyRelationships = new HashSet<string>();
            _legacyRelationshipOwnerPropertyInfos = new Dictionary<string, PropertyInfo>();
            _legacyRelationshipServerPropertyInfos = new Dictionary<string, PropertyInfo>();
            _legacyRelationshipPropertySource = new Dictionary<string, string>();
            _legacyRelationshipPropertyTarget = new Dictionary<string, string>();

            // Owner is the first name and server the second; GetLegacyRelationshipContext returns
            // them in that split, so swapping the arguments would reverse every relationship's
            // direction.
            SetLegacyPropertyInfos(typeof(IAggregation), "Container", "Part");
            SetLegacyPropertyInfos(typeof(IAggregationRevision), "Container", "Part");
            // The source and target strings name properties on the related element types, not on
            // the relationship itself; here IClass.Parts is the source and IClass.Containers the
            // target.
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IAggregation), typeof(IClass), "Parts", typeof(IClass), "Containers");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IAggregationRevision), typeof(IClassRevision), "Parts", typeof(IClassRevision), "Containers");

            SetLegacyPropertyInfos(typeof(IAssociation), "FirstClass", "SecondClass");
            SetLegacyPropertyInfos(typeof(IAssociationRevision), "FirstClass", "SecondClass");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IAssociation), typeof(IClass), "SecondClasses", typeof(IClass), "FirstClasses");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IAssociationRevision), typeof(IClassRevision), "SecondClasses", typeof(IClassRevision), "FirstClasses");

            SetLegacyPropertyInfos(typeof(IGeneralisation), "SubClass", "SuperClass");
            SetLegacyPropertyInfos(typeof(IGeneralisationRevision), "SubClass", "SuperClass");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IGeneralisation), typeof(IClass), "SuperTypes", typeof(IClass), "SubTypes");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IGeneralisationRevision), typeof(IClassRevision), "SuperTypes", typeof(IClassRevision), "SubTypes");

            SetLegacyPropertyInfos(typeof(IExtendsRelationship), "ExtendingUseCase", "ExtendedUseCase");
            SetLegacyPropertyInfos(typeof(IExtendsRelationshipRevision), "ExtendingUseCase", "ExtendedUseCase");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IExtendsRelationship), typeof(IUseCase), "ExtendedRelationships", typeof(IUseCase), "ExtendingRelationships");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IExtendsRelationshipRevision), typeof(IUseCaseRevision), "ExtendedRelationships", typeof(IUseCaseRevision), "ExtendingRelationships");

            SetLegacyPropertyInfos(typeof(IUseCaseGeneralization), "SpecializedUseCase", "GeneralizedUseCase");
            SetLegacyPropertyInfos(typeof(IUseCaseGeneralizationRevision), "SpecializedUseCase", "GeneralizedUseCase");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IUseCaseGeneralization), typeof(IUseCase), "Generalizations", typeof(IUseCase), "Specializations");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IUseCaseGeneralizationRevision), typeof(IUseCaseRevision), "Generalizations", typeof(IUseCaseRevision), "Specializations");

            SetLegacyPropertyInfos(typeof(IUsesRelationship), "IncludingUseCase", "IncludedUseCase");
            SetLegacyPropertyInfos(typeof(IUsesRelationshipRevision), "IncludingUseCase", "IncludedUseCase");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IUsesRelationship), typeof(IUseCase), "IncludedRelationships", typeof(IUseCase), "IncludingRelationships");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IUsesRelationshipRevision), typeof(IUseCaseRevision), "IncludedRelationships", typeof(IUseCaseRevision), "IncludingRelationships");

            SetLegacyPropertyInfos(typeof(IActorGeneralization), "SpecializedActor", "GeneralizedActor");
            SetLegacyPropertyInfos(typeof(IActorGeneralizationRevision), "SpecializedActor", "GeneralizedActor");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IActorGeneralization), typeof(IActor), "Generalizations", typeof(IActor), "Specializations");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(IActorGeneralizationRevision), typeof(IActorRevision), "Generalizations", typeof(IActorRevision), "Specializations");

            SetLegacyPropertyInfos(typeof(ICommunicatesRelationship), "Actor", "UseCase");
            SetLegacyPropertyInfos(typeof(ICommunicatesRelationshipRevision), "Actor", "UseCase");
            // Both ends use the property name CommunicatesRelationships, but they differ by owner
            // type (IActor against IUseCase). The full-name prefix in the stored string is what
            // tells them apart.
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(ICommunicatesRelationship), typeof(IActor), "CommunicatesRelationships", typeof(IUseCase), "CommunicatesRelationships");
            SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(typeof(ICommunicatesRelationshipRevision), typeof(IActorRevision), "CommunicatesRelationships", typeof(IUseCaseRevision), "CommunicatesRelationships");
        }

        private static void SetLegacyPropertyInfos(Type type, string ownerPropertyName, string serverPropertyName)
        {
            // A null type or null FullName registers nothing, so the type then counts as not
            // legacy.
            if (type is null || type.FullName is null)
            {
                return;
            }

            // Only properties declared directly on the interface are searched (DeclaredOnly), so
            // both names must be declared on that interface itself.
            PropertyInfo[] properties = GetRelationshipProperties(type);
            _legacyRelationships.Add(type.FullName);
            _legacyRelationshipOwnerPropertyInfos.Add(type.FullName, properties.First(p => p.Name == ownerPropertyName));
            _legacyRelationshipServerPropertyInfos.Add(type.FullName, properties.First(p => p.Name == serverPropertyName));
        }

        private static void SetLegacyRelationshipPropertySourceAndTargetPropertyInfo(Type type, Type sourcePropertyOwner, string sourcePropertyName, Type targetPropertyOwner, string targetPropertyName)
        {
            // If any of the three types is null or has no full name, neither string is stored, and
            // both source and target lookups then return false for that relationship.
            if (type is null || type.FullName is null || sourcePropertyOwner is null || sourcePropertyOwner.FullName is null || targetPropertyOwner is null || targetPropertyOwner.FullName is null)
            {
                return;
            }

            // Example: for IAssociation the stored source is IClass's full name, then
            // "|SecondClasses". IsLegacyRelationshipPropertySource builds the same shape from a
            // MemberInfo to compare.
            _legacyRelationshipPropertySource.Add(type.FullName, $"{sourcePropertyOwner.FullName}|{sourcePropertyName}");
            _legacyRelationshipPropertyTarget.Add(type.FullName, $"{targetPropertyOwner.FullName}|{targetPropertyName}");
        }

        /// <summary>
        /// Searches recursively for an extension method registered by EntityService for this type,
        /// then walks up a chain of related types until a match is found or there is no further
        /// type. For example, "Name" is looked up as "GetName" on the type, then on its wrapped
        /// entity type or base type.
        /// </summary>
        public static MethodInfo TryFindEntityWrapperExtension(this Type type, string methodName)
        {
            // Normalising here means every recursive call receives a name that already starts with
            // "Get", so the prefix is never doubled.
            methodName = GetFullExtensionMethodName(methodName);

            // The null-conditional lets a type with no registered extension list fall through to
            // the next type in the chain instead of stopping.
            MethodInfo methodInfo =
                EntityService.GetKnownEntityWrapperExtensions()
                    .FirstOrDefault(kv => kv.Key == type.FullName)
                    .Value?.FirstOrDefault(method => method.Name == methodName);
            if (methodInfo != null)
            {
                return methodInfo;
            }

            Type baseType = null;
            // Wrappers jump to the entity type named in their DomainEntityWrapperAttribute rather
            // than their CLR base class. A wrapper without the attribute leaves baseType null and
            // ends the search.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(type))
            {
                DomainEntityWrapperAttribute entityFactoryElementAttribute = DomainEntityWrapperAttribute.GetFromType(type);
                if (entityFactoryElementAttribute != null)
                {
                    baseType = entityFactoryElementAttribute.EntityType;
                }
            }
            else if (type == typeof(AbstractDomainEntityWrapper))
            {
                // The abstract wrapper has no attribute to follow, so its search continues at
                // IElement.
                baseType = typeof(IElement);
            }
            else
            {
                // For an interface BaseType is null, so a search that reaches an interface with no
                // match ends here and returns null.
                baseType = type.BaseType;
            }

            if (baseType is null)
            {
                return null;
            }

            return TryFindEntityWrapperExtension(baseType, methodName);
        }

        /// <summary>
        /// Only the exact prefix "Get" counts, and the check is case-sensitive: "getName" becomes
        /// "GetgetName".
        /// </summary>
        private static string GetFullExtensionMethodName(string methodName)
        {
            if (methodName.StartsWith("Get"))
            {
                return methodName;
            }

            return "Get" + methodName;
        }

        /// <summary>
        /// Resolves a type from its full name, first through Type.GetType and then through
        /// EntityService's known entity and wrapper types. Null, empty or whitespace names return
        /// null without a lookup.
        /// </summary>
        public static Type GetElementType(this string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            // Without an assembly-qualified name, Type.GetType only finds types in the calling
            // assembly or the core library, which is why the EntityService registry is also
            // checked.
            Type type = Type.GetType(fullName);
            if (null != type)
            {
                return type;
            }

            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(fullName, out type)
                && null != type)
            {
                return type;
            }

            return null;
        }

        /// <summary>
        /// Uses assignability, so implementations and derived interfaces of either dependency
        /// interface count.
        /// </summary>
        internal static bool IsDomainDependency(this Type typeToCheck)
        {
            return typeof(IDomainDependency).IsAssignableFrom(typeToCheck) ||
                   typeof(IDomainDependencyRevision).IsAssignableFrom(typeToCheck);
        }

        internal static bool IsPropertyTypeDomainDependency(this PropertyInfo propertyInfoToCheck)
        {
            if (propertyInfoToCheck is null)
            {
                return false;
            }

            // Unlike IsDomainDependency, the property type must equal one of the two interfaces
            // exactly; a property typed as an implementing class returns false.
            return propertyInfoToCheck.PropertyType == typeof(IDomainDependency) ||
                   propertyInfoToCheck.PropertyType == typeof(IDomainDependencyRevision);
        }

        internal static bool IsDependsRelationship(this Type typeToCheck)
        {
            return typeof(IDependsRelationship).IsAssignableFrom(typeToCheck) ||
                   typeof(IDependsRelationshipRevision).IsAssignableFrom(typeToCheck);
        }

        /// <summary>
        /// Builds one AvailableParentInfo per distinct parent entity type from the stereotype's
        /// artifact parent aggregations. When several aggregations resolve to the same entity type,
        /// their hierarchies are merged into one entry. Parent stereotypes whose Objectif type
        /// EntityService cannot resolve are skipped.
        /// </summary>
        internal static IList<AvailableParentInfo> GetAvailableArtifactParentTypes(this Type type, RiaSession session, IStereoType contextStereoType, IElement elementContext)
        {
            IDictionary<string, AvailableParentInfo> availableParentTypesDictionary = new Dictionary<string, AvailableParentInfo>();
            IList<StereoTypeAggregation> parentsAggregations = contextStereoType.GetAvailableArtifactParentAggregations(elementContext);

            foreach (StereoTypeAggregation parentsAggregation in parentsAggregations)
            {
                IStereoType parentElementStereoType = parentsAggregation.ParentElementStereoType;

                Type entityType;
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(parentElementStereoType.GetObjectifType(), out entityType) &&
                    entityType.FullName != null)
                {
                    string parentElementStereoTypeKey = entityType.FullName;
                    #region add values to dictionary

                    // Example: two aggregations whose parent stereotypes both resolve to the same
                    // entity type, with super stereotype ids A and B, produce one entry with two
                    // hierarchies and ids [A, B]. A third aggregation with id A adds nothing.
                    availableParentTypesDictionary.TryGetValue(entityType.FullName, out var availableParentInfo);
                    if (availableParentInfo != null)
                    {
                        // The id list and the hierarchy list are appended together, so they stay
                        // index-aligned: the hierarchy at index i belongs to the id at index i.
                        if (!availableParentInfo.ContextHierarchicalSuperStereotypeIds.Contains(parentElementStereoType.HierarchicalSuperStereotypeId))
                        {
                            availableParentInfo.ContextStereoTypeHierarchies.Add(parentElementStereoType.GetStereoTypeHierarchy(session));
                            availableParentInfo.ContextHierarchicalSuperStereotypeIds.Add(parentElementStereoType.HierarchicalSuperStereotypeId);
                        }
                    }
                    else
                    {
                        var stereoTypeHierarchies = new List<string> {parentElementStereoType.GetStereoTypeHierarchy(session)};
                        var hierarchicalSuperStereotypeIds = new List<string> { parentElementStereoType.HierarchicalSuperStereotypeId };
                        availableParentTypesDictionary.Add(
                            parentElementStereoTypeKey,
                            new AvailableParentInfo(entityType.FullName, stereoTypeHierarchies, hierarchicalSuperStereotypeIds));
                    }
                    #endregion
                }
            }

            // Order follows the dictionary's enumeration; callers should not rely on it matching
            // the aggregation order.
            return availableParentTypesDictionary.Values.ToList();
        }

        /// <summary>
        /// Collects possible owner types from properties whose single Subsets attribute subsets
        /// "Owner". An explicit SubTypeName list takes precedence over the property's own type.
        /// </summary>
        internal static IList<AvailableParentInfo> GetAvailableParentTypes(this Type type, RiaSession session)
        {
            IDictionary<string, AvailableParentInfo> availableParentTypesDictionary = new Dictionary<string, AvailableParentInfo>();

            foreach (PropertyInfo propertyInfo in type.GetPropertiesWithSubsetsAttributes())
            {
                SubsetsAttribute subsetsAttribute = propertyInfo.GetSubsetsAttribute();
                // Properties that subset anything other than "Owner" are not parent candidates.
                if (subsetsAttribute is null || subsetsAttribute.PropertyName != "Owner")
                {
                    continue;
                }

                if (!string.IsNullOrWhiteSpace(subsetsAttribute.SubTypeName))
                {
                    // The guard tests SubTypeName, but the loop walks SubTypeNames, so every
                    // listed subtype is added.
                    foreach (var subTypeName in subsetsAttribute.SubTypeNames)
                    {
                        AddParentType(session, subTypeName, availableParentTypesDictionary);
                    }
                }
                else if (propertyInfo.PropertyType.FullName != null && typeof(IElement).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    AddParentType(session, propertyInfo.PropertyType.FullName, availableParentTypesDictionary);
                }
            }

            return availableParentTypesDictionary.Values.ToList();
        }

        /// <summary>
        /// Adds one AvailableParentInfo per full type name. The first addition wins, and a type
        /// with no global stereotype in the session is silently skipped.
        /// </summary>
        private static void AddParentType(RiaSession session, string fullTypeName, IDictionary<string, AvailableParentInfo> availableOwnerTypes)
        {
            // This guard makes duplicates from several owner properties harmless and keeps Add
            // from throwing on a repeated key.
            if (availableOwnerTypes.ContainsKey(fullTypeName))
            {
                return;
            }

            IStereoType stereoTypeForParent = session.TryGetGlobalStereoTypeByFullTypeName(fullTypeName);
            if (stereoTypeForParent is null)
            {
                return;
            }

            var stereoTypeHierarchies = new List<string> { stereoTypeForParent.GetStereoTypeHierarchy(session) };
            var hierarchicalSuperStereotypeIds = new List<string> { stereoTypeForParent.HierarchicalSuperStereotypeId };
            availableOwnerTypes.Add(fullTypeName, new AvailableParentInfo(fullTypeName, stereoTypeHierarchies, hierarchicalSuperStereotypeIds));
        }

        /// <summary>
        /// Convenience overload for callers that do not need the matching target PropertyInfos.
        /// </summary>
        internal static IList<StereoTypeObject> GetRelationshipTargetStereoTypes(
                this Type relationshipType, Type contextType, QueryPropertiesService service, string propertyName, bool? contextIsSource, bool errorOnNotFound)
        {
            return GetRelationshipTargetStereoTypes(relationshipType, contextType, service, propertyName, contextIsSource, errorOnNotFound, out IList<PropertyInfo> _);
        }

        /// <summary>
        /// Returns the distinct global stereotypes of a relationship's target ends. A property
        /// qualifies when its Subsets attribute marks it as a server end, or a client/owner end,
        /// for the given contextIsSource. If no name is found, registered relationship types fall
        /// back to the legacy tables. The out list holds the property behind each returned
        /// stereotype, one per distinct type name.
        /// </summary>
        internal static IList<StereoTypeObject> GetRelationshipTargetStereoTypes(
            this Type relationshipType, Type contextType, QueryPropertiesService service, string propertyName, bool? contextIsSource, bool errorOnNotFound, out IList<PropertyInfo> relationshipTargetPropertyInfos)
        {
            relationshipTargetPropertyInfos = new List<PropertyInfo>();
            IDictionary<string, StereoTypeObject> targetStereoTypesDictionary = new Dictionary<string, StereoTypeObject>();
            IDictionary<string, PropertyInfo> relationshipTargetPropertyInfoDictionary = new Dictionary<string, PropertyInfo>();
            string propertyTypeFullName = null;

            foreach (PropertyInfo relationshipTargetPropertyInfo in relationshipType.GetPropertiesWithSubsetsAttributes())
            {
                SubsetsAttribute relationshipTargetSubsetsAttribute = relationshipTargetPropertyInfo.GetSubsetsAttribute();
                // A property is skipped only when it is neither a valid server end nor a valid
                // client/owner end for this direction.
                if (!relationshipTargetSubsetsAttribute.IsValidRelationshipServerElement(contextIsSource)
                    && !relationshipTargetSubsetsAttribute.IsValidRelationshipClientOrOwnerElement(contextIsSource))
                {
                    continue;
                }

                // A SubTypeName on the attribute overrides the property's declared type, so a
                // property typed with a general interface can point at a narrower stereotype.
                propertyTypeFullName = !string.IsNullOrEmpty(relationshipTargetSubsetsAttribute.SubTypeName)
                    ? relationshipTargetSubsetsAttribute.SubTypeName
                    : relationshipTargetPropertyInfo.PropertyType.FullName;

                // The first property seen for a type name supplies both the stereotype and the
                // recorded PropertyInfo; later properties with the same name are ignored.
                if (!string.IsNullOrWhiteSpace(propertyTypeFullName) && !targetStereoTypesDictionary.ContainsKey(propertyTypeFullName))
                {
                    targetStereoTypesDictionary.Add(propertyTypeFullName, service.GetGlobalStereoTypeByFullName(propertyTypeFullName));
                    relationshipTargetPropertyInfoDictionary.Add(propertyTypeFullName, relationshipTargetPropertyInfo);
                }
            }

            // propertyTypeFullName holds the value from the last property the loop accepted. The
            // fallback runs only when that value is empty or no property was accepted, and only
            // for relationship types listed in SupportedRelationshipTypeFullNames.
            if (string.IsNullOrEmpty(propertyTypeFullName) && Constants.FormStereoTypeFilters.SupportedRelationshipTypeFullNames.Contains(relationshipType.FullName))
            {
                GetLegacyRelationshipContext(relationshipType, contextType, out PropertyInfo serverPropertyInfo, out PropertyInfo ownerPropertyInfo);

                // Example: contextIsSource true selects the server end (Part for IAggregation).
                // False or null selects the owner end (Container), because GetValueOrDefault turns
                // null into false.
                PropertyInfo relationshipTargetPropertyInfo = contextIsSource.GetValueOrDefault() ? serverPropertyInfo : ownerPropertyInfo;

                propertyTypeFullName = relationshipTargetPropertyInfo.PropertyType.FullName;

                targetStereoTypesDictionary.Add(propertyTypeFullName, service.GetGlobalStereoTypeByFullName(propertyTypeFullName));
                relationshipTargetPropertyInfoDictionary.Add(propertyTypeFullName, relationshipTargetPropertyInfo);
            }

            // With errorOnNotFound false an empty list is returned instead, which lets callers
            // probe relationship types without catching exceptions.
            if (errorOnNotFound && targetStereoTypesDictionary.Count == 0)
            {
                throw new NotSupportedException(GetRelationshipTargetStereoTypeNotFoundException(propertyName, relationshipType, contextIsSource));
            }

            relationshipTargetPropertyInfos = relationshipTargetPropertyInfoDictionary.Values.ToList();
            return targetStereoTypesDictionary.Values.ToList();
        }

        private static string GetRelationshipTargetStereoTypeNotFoundException(string propertyName, Type relationshipType, bool? contextIsSource)
        {
            // Null contextIsSource is reported as the "ClientElement or Owner" side, matching how
            // the fallback above treats null.
            string isSourceOrTarget = contextIsSource.GetValueOrDefault() ? "ServerElement" : "ClientElement or Owner";

            return $"The relationship property {propertyName} is not supported." + Environment.NewLine
                                                                                  + $"Subsets {isSourceOrTarget} property in {relationshipType.Name} was not found.";
        }

        /// <summary>
        /// Includes inherited public instance properties, because there is no DeclaredOnly flag.
        /// The attribute itself must be declared directly on the property (inherit false), and
        /// exactly one must be present.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetPropertiesWithSubsetsAttributes(this Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                       .Where(pi => pi.GetCustomAttributes(typeof(SubsetsAttribute), false).Count() == 1);
        }

        /// <summary>
        /// "Stane" (standalone): an artifact created under the element starts an artifact tree of
        /// its own, because the element is no artifact it would nest in.
        /// </summary>
        public static bool IsStane(IElement element)
        {
            // Any element that is not an Artifact returns true, including null, since a null
            // reference is never an Artifact.
            return !(element is Artifact);
        }

        /// <summary>
        /// Walks the BaseType chain. For classes the first check already covers the whole chain,
        /// since assignability includes base classes, so the loop mainly matters as a null guard;
        /// interfaces stop after one check.
        /// </summary>
        internal static bool IsDerivedFromIElement(this Type type)
        {
            while (type != null)
            {
                if (typeof(IElement).IsAssignableFrom(type))
                {
                    return true;
                }

                type = type.BaseType;
            }

            return false;
        }

        /// <summary>
        /// Finds a relationship type's server and client/owner properties, trying the static tables
        /// first and then property inspection. Both outputs stay null when the type is not in
        /// SupportedRelationshipTypeFullNames or an argument is null.
        /// </summary>
        public static void GetLegacyRelationshipContext(Type relationshipType, Type contextType, out PropertyInfo serverPropertyInfo, out PropertyInfo clientPropertyInfo)
        {
            serverPropertyInfo = null;
            clientPropertyInfo = null;

            if (relationshipType is null ||
                relationshipType.FullName is null || 
                contextType is null || 
                !Constants.FormStereoTypeFilters.SupportedRelationshipTypeFullNames.Contains(relationshipType.FullName))
            {
                return;
            }

            // The lookup returns early only when both tables hold the type. If the owner lookup
            // fails, TryGetValue resets clientPropertyInfo to null before the scan below.
            if (_legacyRelationshipOwnerPropertyInfos.TryGetValue(relationshipType.FullName, out clientPropertyInfo) &&
                _legacyRelationshipServerPropertyInfos.TryGetValue(relationshipType.FullName, out serverPropertyInfo))
            {
                return;
            }

            // The scan sees only properties declared directly on the relationship type. It stops
            // as soon as both ends are set; otherwise a later matching property overwrites an
            // earlier one.
            foreach (PropertyInfo potentialRelationshipProperty in GetRelationshipProperties(relationshipType))
            {
                if (null != serverPropertyInfo && null != clientPropertyInfo)
                {
                    return;
                }

                SubsetsAttribute subsetsAttribute = potentialRelationshipProperty.GetSubsetsAttribute();

                // Obvious choice if not annotated with a Subsets attribute
                if (subsetsAttribute is null)
                {
                    // Another fallback if types match, risky
                    if (contextType.IsAssignableFrom(potentialRelationshipProperty.PropertyType))
                    {
                        // The server end is the first unannotated property whose type can be
                        // assigned to the context type, for example a property typed as a subtype
                        // of the context.
                        serverPropertyInfo = potentialRelationshipProperty;
                    }

                    // Fallback if Lifecycle, also risky
                    else if (typeof(ILifecycle).IsAssignableFrom(potentialRelationshipProperty.PropertyType))
                    {
                        serverPropertyInfo = potentialRelationshipProperty;
                    }
                }

                else if (subsetsAttribute.IsOwner())
                {
                    // Properties with a Subsets attribute that is not the owner are ignored, so
                    // the server end can only come from unannotated properties.
                    clientPropertyInfo = potentialRelationshipProperty;
                }
            }
        }

        /// <summary>
        /// True when memberInfo is the source collection registered for this relationship. The
        /// member is matched by declaring type and name, so the same property name declared on
        /// another type does not match.
        /// </summary>
        public static bool IsLegacyRelationshipPropertySource(this Type relationshipType, MemberInfo memberInfo)
        {
            if (relationshipType is null ||
                relationshipType.FullName is null || 
                memberInfo?.DeclaringType is null)
            {
                return false;
            }

            // The declaring type is used rather than the reflected type, so a member reached
            // through a derived type still produces the owner interface's name.
            string memberInfoName = memberInfo.DeclaringType.FullName + "|" + memberInfo.Name;

            if (!_legacyRelationshipPropertySource.TryGetValue(relationshipType.FullName, out string propertySource))
            {
                return false;
            }

            return propertySource == memberInfoName;
        }

        public static bool IsLegacyRelationshipPropertyTarget(this Type relationshipType, MemberInfo memberInfo)
        {
            if (relationshipType is null ||
                relationshipType.FullName is null ||
                memberInfo?.DeclaringType is null)
            {
                return false;
            }

            string memberInfoName = memberInfo.DeclaringType.FullName + "|" + memberInfo.Name;

            // The local keeps the name propertySource but holds the target string from the target
            // table.
            if (!_legacyRelationshipPropertyTarget.TryGetValue(relationshipType.FullName, out string propertySource))
            {
                return false;
            }

            return propertySource == memberInfoName;
        }

        /// <summary>
        /// Matching is by name only, unlike IsLegacyRelationshipPropertyServer, which compares the
        /// member itself. A null PropertyInfo passes a null name, which returns false further down.
        /// </summary>
        public static bool IsLegacyRelationshipPropertyOwner(this Type relationshipType, PropertyInfo propertyInfo)
        {
            return relationshipType.IsLegacyRelationshipPropertyOwner(propertyInfo?.Name);
        }

        public static bool IsLegacyRelationshipPropertyOwner(this Type relationshipType, string propertyName)
        {
            if (relationshipType is null)
            {
                return false;
            }

            // A type with a null FullName yields null here, which the == true comparison turns
            // into false.
            return relationshipType.FullName?.IsLegacyRelationshipPropertyOwner(propertyName) == true;
        }

        /// <summary>
        /// Compares the property name with the registered owner property's name, case-sensitively.
        /// For example, an IAssociation type name with "FirstClass" returns true and with
        /// "SecondClass" returns false.
        /// </summary>
        public static bool IsLegacyRelationshipPropertyOwner(this string relationshipTypeFullName, string propertyName)
        {
            if (string.IsNullOrEmpty(relationshipTypeFullName) || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            if (!_legacyRelationshipOwnerPropertyInfos.TryGetValue(relationshipTypeFullName, out var propertyInfo))
            {
                return false;
            }

            return propertyInfo.Name == propertyName;
        }

        public static bool IsLegacyRelationshipPropertyServer(this Type relationshipType, MemberInfo memberInfo)
        {
            if (relationshipType is null ||
                relationshipType.FullName is null || 
                memberInfo is null)
            {
                return false;
            }

            if (!_legacyRelationshipServerPropertyInfos.TryGetValue(relationshipType.FullName, out var propertyInfo))
            {
                return false;
            }

            // The member must equal the registered PropertyInfo, so a different member with the
            // same name does not match.
            return propertyInfo == memberInfo;
        }

        /// <summary>
        /// Looks up the full name in the set filled by the static constructor; revision interfaces
        /// count because they are registered too.
        /// </summary>
        public static bool IsLegacyRelationship(this Type relationshipType)
        {
            return _legacyRelationships.Contains(relationshipType.FullName);
        }

        /// <summary>
        /// Only the non-revision IDependsRelationship is tested by assignability. Every other type
        /// counts only if its full name is registered exactly, so implementing classes of the
        /// legacy interfaces do not match here.
        /// </summary>
        public static bool IsRelationshipType(this Type type)
        {
            if (typeof(IDependsRelationship).IsAssignableFrom(type))
            {
                return true;
            }

            return IsLegacyRelationship(type);
        }

        /// <summary>
        /// Only the property names "ArtifactRshipParent" and "ArtifactRshipClient" mark the client
        /// side, and the type must be an IElement or an IDomainEntityWrapper.
        /// </summary>
        public static bool IsArtifactRelationshipClient(this Type clientType, string propertyName)
        {
            if (clientType is null)
            {
                return false;
            }

            if (propertyName != "ArtifactRshipParent" && propertyName != "ArtifactRshipClient")
            {
                return false;
            }

            return clientType.IsValidRelationshipServerOrClientType();
        }

        public static bool IsArtifactRelationshipServer(this Type serverType, string propertyName)
        {
            if (serverType is null)
            {
                return false;
            }

            // The server side has the single property name "ArtifactRshipServer" and the same type
            // rule as the client side.
            if (propertyName != "ArtifactRshipServer")
            {
                return false;
            }

            return serverType.IsValidRelationshipServerOrClientType();
        }

        private static bool IsValidRelationshipServerOrClientType(this Type type)
        {
            return typeof(IElement).IsAssignableFrom(type) || typeof(IDomainEntityWrapper).IsAssignableFrom(type);
        }

        /// <summary>
        /// DeclaredOnly keeps inherited properties out, so the static tables and the fallback scan
        /// only pick properties declared on the relationship interface itself.
        /// </summary>
        private static PropertyInfo[] GetRelationshipProperties(this Type relationshipType)
        {
            return relationshipType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
        }

        /// <summary>
        /// Throws unless the stereotype accepts the given element as the owner of an entity in this
        /// session. The null checks run in order session, stereotype, owner, so the first null
        /// argument is the one reported.
        /// </summary>
        public static void AssertEntityOwnerType(this IStereoType childContextStereotype, RiaSession session, IElement possibleOwnerType)
        {
            if (session is null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (childContextStereotype is null)
            {
                throw new ArgumentNullException(nameof(childContextStereotype));
            }

            if (possibleOwnerType is null)
            {
                throw new ArgumentNullException(nameof(possibleOwnerType));
            }

            if (!childContextStereotype.CanHaveEntityAsOwner(session, possibleOwnerType))
            {
                // The message is a key string rather than readable text, and the exception is a
                // plain Exception, so callers cannot catch it by a more specific type.
                throw new Exception("Form_Validation_CreateWithForm_ParentElementNotValid");
            }
        }
    }
}
