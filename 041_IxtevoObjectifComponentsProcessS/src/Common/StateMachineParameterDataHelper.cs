/*
 * Builds and reads the nested parameter lists used to configure a state machine against a context
 * entity. On the building side, GetParameterListForContextEntites turns each stereotype of a state
 * machine into a ContextEntity value. It reflects over the entity or wrapper type's properties and
 * registered wrapper extension methods, and each reachable property becomes a NavigationPath value
 * through AddNavigationPathValue. That method attaches either a State list or an Event list,
 * depending on the ParameterType carried in a small context object. On the reading side, the
 * GetConfigurationParameter overloads check that a stored configuration's ContextEntity matches
 * the current element, then return its navigation path and selected state or event names. The only
 * mutable shared state is a static cache from type names to stereotype Ids.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Static helper holding the stereotype Id cache, the parameter Ids and the builder and reader
    /// methods. The resulting tree is ContextEntity values, each holding one NavigationPath list,
    /// whose values each hold at most one State or Event list.
    /// </summary>
    public static class StateMachineParameterDataHelper
    {
        /// <summary>
        /// Process-wide cache from a type full name to a stereotype Id. It is shared across
        /// sessions, so only the Id is stored and the entity is re-queried in each caller's
        /// session. A concurrent dictionary keeps access safe across sessions.
        /// </summary>
        private static IDictionary<string, long> _stereotypeByObjectifFullTypeName =
            new ConcurrentDictionary<string, long>();

        /// <summary>
        /// Id of the root list. Each of its values is either a type full name or
        /// "FullName|StereotypeName" for artifact types; GetContextElementEntityFullName strips the
        /// part after '|' again on the read side.
        /// </summary>
        private const string PARAMETER_CONTEXTENTITY = "ContextEntity";
        /// <summary>
        /// Id of the single sub-list under each ContextEntity value; the read side takes the first
        /// sub-parameter of ContextEntity as this list's selected value.
        /// </summary>
        private const string PARAMETER_NAVIGATIONPATH = "NavigationPath";
        /// <summary>
        /// Id of the event list that AddNavigationPathValue attaches when the context's
        /// ParameterType is Event; it is public, unlike the other three Ids.
        /// </summary>
        public const string PARAMETER_EVENT = "Event";
        /// <summary>
        /// Id of the state list that AddNavigationPathValue attaches when the context's
        /// ParameterType is State.
        /// </summary>
        private const string PARAMETER_STATE = "State";

        /// <summary>
        /// Bundles the values that every step of the recursive property walk needs, so they are
        /// computed once per GetParameterListForContextEntites call instead of being passed
        /// separately.
        /// </summary>
        private class StateMachineParameterContext
        {
            public RiaSession Session
            {
                get;
                private set;
            }

            public ParameterType ParameterType
            {
                get;
                private set;
            }

            public IElement ElementContext
            {
                get;
                private set;
            }

            /// <summary>
            /// Copied onto each State or Event list that AddNavigationPathValue creates, so every
            /// leaf list in one tree shares the same selection mode.
            /// </summary>
            public bool AllowsMultipleSelection
            {
                get;
                private set;
            }

            /// <summary>
            /// Defaults to single selection.
            /// </summary>
            public StateMachineParameterContext(RiaSession session, ParameterType parameterType, IElement elementContext)
                : this(session, parameterType, elementContext, false)
            {
            }

            public StateMachineParameterContext(RiaSession session, ParameterType parameterType, IElement elementContext, bool allowsMultipleSelection)
            {
                this.Session = session;
                this.ParameterType = parameterType;
                this.ElementContext = elementContext;
                this.AllowsMultipleSelection = allowsMultipleSelection;
            }
        }

        /// <summary>
        /// Chooses what AddNavigationPathValue hangs under a navigation path, and whether the
        /// GetConfigurationParameter overloads read a state or event name from the path's first
        /// sub-parameter.
        /// </summary>
        public enum ParameterType
        {
            Event,
            State,
            /// <summary>
            /// With None, navigation paths get no sub-list, and readers return only the context
            /// object and the navigation path.
            /// </summary>
            None
        }

        /// <summary>
        /// Single-selection shortcut for the main overload.
        /// </summary>
        internal static StaticParameterListData GetParameterListForContextEntites(RiaSession session, IStateMachine stateMachine, ParameterType parameterType)
        {
            return GetParameterListForContextEntites(session, stateMachine, parameterType, false);
        }

        /// <summary>
        /// Produces the ContextEntity list with one value per distinct key. A stereotype whose
        /// objectif type is not a known entity or wrapper type is skipped, so a state machine
        /// without resolvable stereotypes yields an empty list rather than null.
        /// </summary>
        internal static StaticParameterListData GetParameterListForContextEntites(RiaSession session, IStateMachine stateMachine, ParameterType parameterType, bool allowsMultipleSelection)
        {
            var staticParameterList = new StaticParameterListData();
            staticParameterList.Id = PARAMETER_CONTEXTENTITY;
            staticParameterList.StaticParameterListValues = new ViewDataCollection<ParameterListValueData>();
            // The element context is resolved once here and reused by every stereotype lookup
            // further down the walk.
            var context = new StateMachineParameterContext(session, parameterType, stateMachine.GetElementContext(session), allowsMultipleSelection);
            var existingTypeNames = new List<string>();
            var stereotypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType);
            foreach (var stereotype in stereotypes)
            {
                // The stereotype's objectif type name must resolve to a loaded entity or wrapper
                // type, because the walk below needs a Type for reflection.
                var objectExists = EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereotype.GetObjectifType(), out Type entityOrWrapperType);
                if (objectExists)
                {
                    var entityOrWrapperTypeFullName = entityOrWrapperType.FullName;
                    var entityOrWrapperTypeName = entityOrWrapperType.Name;
                    // Artifact types are shared by many stereotypes, so the stereotype name is
                    // appended to keep them apart. For a stereotype "Req" on an artifact type T,
                    // the key is "T-FullName|Req" and the display name is "Req". Non-artifact
                    // stereotypes on the same type share one key and are merged.
                    var is_artifact_type = IsArtifactType(entityOrWrapperType);
                    if (is_artifact_type)
                    {
                        entityOrWrapperTypeFullName = string.Format("{0}|{1}", entityOrWrapperType.FullName, stereotype.Name);
                        entityOrWrapperTypeName = stereotype.Name;
                    }

                    /// The Entity Type and navigation path have been added already for another stereotype.
                    /// In that case we just need to add the new stereotype to the behaviour collection for already added parameter.
                    if (existingTypeNames.Contains(entityOrWrapperTypeFullName))
                    {
                        // The value is located by matching its Value string against the key, since
                        // existingTypeNames only records the key and not the value object.
                        var existingValue = staticParameterList.StaticParameterListValues.Items.FirstOrDefault(item =>
                            item.Value != null && item.Value.ToString() == entityOrWrapperTypeFullName);
                        if (existingValue != null)
                        {
                            // Every value built below has exactly one NavigationPath sub-list, so
                            // this lookup finds it unless the entry was built elsewhere.
                            var navigationPath = existingValue.SubParameter.Items.FirstOrDefault(subParameter => subParameter.Id == PARAMETER_NAVIGATIONPATH);
                            if (navigationPath != null)
                            {
                                // Walks the same type again with the new stereotype, which can add
                                // artifact paths for that stereotype. Paths whose names already
                                // exist are dropped in AddNavigationPathValue.
                                HandleProperties(context, entityOrWrapperType, navigationPath, stereotype);
                                HandleEntityWrapperExtensions(context, entityOrWrapperType, navigationPath, stereotype);
                            }
                        }
                    }
                    else
                    {
                        // The key is recorded before the walk so that a later stereotype with the
                        // same key takes the merge branch above.
                        existingTypeNames.Add(entityOrWrapperTypeFullName);
                        // Artifact entries are localized by stereotype name (third slot), while
                        // others are localized by type full name (first slot).
                        var locInfoEntity = new LocalizationKeyInfo(is_artifact_type ? null : entityOrWrapperType.FullName, null, is_artifact_type ? stereotype.Name : null);
                        var value = new ParameterListValueData()
                        {
                            DisplayName = entityOrWrapperTypeName,
                            Value = entityOrWrapperTypeFullName,
                            LocalizationKeyInfos = new List<LocalizationKeyInfo>() 
                            {
                                locInfoEntity
                            },
                            SubParameter = new ViewDataCollection<StaticParameterListData>()
                        };
                        // The NavigationPath list is filled before it is attached, and the value
                        // is attached to the root only after both walks finish.
                        var navigationPath = new StaticParameterListData()
                        {
                            Id = PARAMETER_NAVIGATIONPATH,
                            StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
                        };

                        // Properties are walked before extension methods. Because
                        // AddNavigationPathValue keeps the first entry with a given name, a
                        // property wins over an extension method of the same navigation path name.
                        HandleProperties(context, entityOrWrapperType, navigationPath, stereotype);
                        HandleEntityWrapperExtensions(context, entityOrWrapperType, navigationPath, stereotype);

                        value.SubParameter.Add(navigationPath);
                        staticParameterList.StaticParameterListValues.Add(value);
                    }
                }
            }

            return staticParameterList;
        }

        /// <summary>
        /// Dispatches each public property by its type. The checks are ordered: single IElement
        /// first, then single wrapper, then element collections, then wrapper collections.
        /// Properties matching none of them are ignored.
        /// </summary>
        private static void HandleProperties(StateMachineParameterContext context, Type entityOrWrapperType, StaticParameterListData navigationPath, IStereoType contextStereoType)
        {
            foreach (var property in entityOrWrapperType.GetProperties())
            {
                if (typeof(IElement).IsAssignableFrom(property.PropertyType))
                {
                    /// We are only interested in the instance of the wrapper..
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityOrWrapperType) &&
                        property.Name.Equals("Instance", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // For a wrapper, its Instance property is not a navigation target itself.
                        // Instead, the wrapped entity type's properties are walked into the same
                        // NavigationPath list, so they appear as the wrapper's own paths.
                        HandleProperties(context, property.PropertyType, navigationPath, contextStereoType);
                    }
                    else
                    {
                        // Any other IElement-typed property, including Instance on a non-wrapper
                        // type, becomes a single navigation path.
                        HandleIElementProperties(context, property, contextStereoType, navigationPath);
                    }
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(property.PropertyType))
                {
                    // A single wrapper-typed property is added as a plain, non-artifact path.
                    HandleWrapperProperties(context, property, navigationPath, contextStereoType);
                }
                else if (IsAssignableToGenericType(property.PropertyType, typeof(ReadOnlyCollection<IElement>)))
                {
                    // Matches generic types whose definition matches ReadOnlyCollection<> and
                    // whose first argument implements IElement; see IsAssignableToGenericType.
                    HandleIElementCollectionProperties(context, property, navigationPath, contextStereoType);
                }
                else if (IsAssignableToGenericType(property.PropertyType, typeof(IList<IDomainEntityWrapper>)))
                {
                    // Matches generic types whose definition matches IList<> and whose element
                    // type implements IDomainEntityWrapper.
                    HandleWrapperCollectionProperies(context, property, navigationPath, contextStereoType);
                }
            }
        }

        /// <summary>
        /// Artifact relationship and parent properties expand into one path per possible
        /// stereotype. Every other IElement property becomes one path without a stereotype.
        /// </summary>
        private static void HandleIElementProperties(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, IStereoType contextStereoType, StaticParameterListData navigationPathData)
        {
            switch (publicPropertyInfo.Name)
            {
                case "ArtifactRshipClient":
                case "ArtifactRshipParent":
                    // Client and parent ends of an artifact relationship use the relationship's
                    // source stereotype, wrapped in a one-item list so the same loop handles all
                    // cases.
                    AddArtifactOneCardinalityProperties(context, publicPropertyInfo, navigationPathData, new List<IStereoType>() { contextStereoType.RshipSourceStereoType });
                    break;

                case "ArtifactRshipServer":
                    // The server end uses the relationship's target stereotype.
                    AddArtifactOneCardinalityProperties(context, publicPropertyInfo, navigationPathData, new List<IStereoType>() { contextStereoType.RshipTargetStereotype });
                    break;

                case "ArtifactParent":
                    // An artifact parent can have several possible stereotypes in this element
                    // context, and each yields its own path.
                    AddArtifactOneCardinalityProperties(context, publicPropertyInfo, navigationPathData, contextStereoType.GetAvailableArtifactParents(context.ElementContext));
                    break;

                default:
                    // Passing null as the stereotype makes the path non-artifact, so its name and
                    // localization carry no stereotype.
                    AddElementOrWrapperProperty(context, publicPropertyInfo, null, navigationPathData);
                    break;
            }
        }

        /// <summary>
        /// Adds one artifact navigation path per stereotype for a property that references a single
        /// element. The target type comes from the stereotype rather than from the property type.
        /// </summary>
        private static void AddArtifactOneCardinalityProperties(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, StaticParameterListData navigationPathData, IList<IStereoType> contextStereoTypes)
        {
            Type type;

            foreach (var stereoType in contextStereoTypes)
            {
                // Null stereotypes, such as a relationship with no source or target stereotype
                // set, and stereotypes whose type cannot be resolved, are skipped.
                if (stereoType != null && stereoType.TryGetObjectifTypeType(out type))
                {
                    var locInfo = GetLocalizationKeyInfo(publicPropertyInfo, stereoType);
                    // The isArtifactNavigationProperty flag is true, so the stereotype reaches the
                    // name provider. Distinct stereotypes on the same property can then produce
                    // distinct path entries.
                    AddElementOrWrapperProperty(context, publicPropertyInfo.Name, GetFullTypeName(type), stereoType, navigationPathData, true, new List<LocalizationKeyInfo>() { locInfo });
                }
            }
        }

        /// <summary>
        /// Adds a single wrapper property as a plain path; the stereotype argument is not passed
        /// on.
        /// </summary>
        private static void HandleWrapperProperties(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, StaticParameterListData navigationPathData, IStereoType contextStereoType)
        {
            AddElementOrWrapperProperty(context, publicPropertyInfo, null, navigationPathData);
        }

        /// <summary>
        /// Artifact collections expand into one path per stereotype that is available in the
        /// element context. Other element collections become one path each.
        /// </summary>
        private static void HandleIElementCollectionProperties(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, StaticParameterListData navigationPathData, IStereoType parentStereoType)
        {
            IList<IStereoType> stereoTypes;

            switch (publicPropertyInfo.Name)
            {
                case "ArtifactRelationships":
                case "ServerArtifactRelationships":
                    // Both the general relationship collection and the server collection offer the
                    // available server stereotypes.
                    stereoTypes = parentStereoType.GetAvailableArtifactServers(context.ElementContext);
                    break;

                case "ClientArtifactRelationships":
                    stereoTypes = parentStereoType.GetAvailableArtifactClients(context.ElementContext);
                    break;

                case "Artifacts":
                    stereoTypes = parentStereoType.GetAvailableArtifactChildren(context.ElementContext);
                    break;

                default:
                    // Returns here so the per-stereotype loop below runs only for the named
                    // artifact collections.
                    HandleElementCollectionProperty(context, publicPropertyInfo, null, navigationPathData);
                    return;
            }

            // An empty stereotype list adds no path for that collection.
            foreach (var stereoType in stereoTypes)
            {
                HandleElementCollectionProperty(context, publicPropertyInfo, stereoType, navigationPathData, true);
            }
        }

        /// <summary>
        /// Non-artifact shortcut for the overload below.
        /// </summary>
        private static void HandleElementCollectionProperty(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, IStereoType contextStereoType, StaticParameterListData navigationPathData)
        {
            HandleElementCollectionProperty(context, publicPropertyInfo, contextStereoType, navigationPathData, false);
        }

        /// <summary>
        /// Adds the collection as a path, then, if its items are depends relationships, adds the
        /// client or server ends reachable through them as further paths.
        /// </summary>
        private static void HandleElementCollectionProperty(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, IStereoType contextStereoType, StaticParameterListData navigationPathData, bool isArtifactNavigationProperty)
        {
            // The parent localization carries the stereotype only for artifact properties and is
            // later combined with each child's localization in HandleDependencies.
            var parentLoc = GetLocalizationKeyInfo(publicPropertyInfo, isArtifactNavigationProperty ? contextStereoType : null);

            AddElementOrWrapperProperty(context, publicPropertyInfo, contextStereoType, navigationPathData, isArtifactNavigationProperty);

            // GetFullTypeName reduces the collection to the same first generic argument, so the
            // path target and the dependency element type agree.
            Type subType = publicPropertyInfo.PropertyType.GetGenericArguments().FirstOrDefault();
            // Only collections of IDependsRelationship items continue into dependency expansion.
            if (!typeof(IDependsRelationship).IsAssignableFrom(subType))
            {
                return;
            }

            // The SubsetsAttribute on the property decides in HandleDependencies whether the
            // collection subsets Clients or Servers.
            var subsetsAttribute = SubsetsAttribute.GetFromType(publicPropertyInfo);
            HandleDependencies(context, navigationPathData, contextStereoType, publicPropertyInfo.Name, subType, subsetsAttribute, parentLoc);
        }

        /// <summary>
        /// Adds a wrapper list as a path targeting its element type. If the list subsets a
        /// dependency wrapper type, the dependency ends are added as well.
        /// </summary>
        private static void HandleWrapperCollectionProperies(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, StaticParameterListData navigationPathData, IStereoType contextStereoType)
        {
            var locInfo = GetLocalizationKeyInfo(publicPropertyInfo);
            // GetFullTypeName maps IList<X> to X's full name, so the path targets the wrapper
            // element type rather than the list.
            AddElementOrWrapperProperty(context, publicPropertyInfo.Name, GetFullTypeName(publicPropertyInfo.PropertyType), null, navigationPathData, new List<LocalizationKeyInfo>() { locInfo });

            // Without a SubsetsAttribute there is no sub-type to expand, so only the list path
            // itself is kept.
            var subsetsAttribute = SubsetsAttribute.GetFromType(publicPropertyInfo);
            if (subsetsAttribute == null)
            {
                return;
            }

            // The attribute names the sub-type by string, and an unknown name ends the expansion
            // silently.
            if(!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(subsetsAttribute.SubTypeName, out Type wrapperType))
            {
                return;
            }

            /// We are only interested in bubbling up Dependencies.
            if(wrapperType.IsWrapperOfType(typeof(IDomainDependency)) || wrapperType.IsWrapperOfType(typeof(IDependsRelationship)))
            {
                // The resolved wrapper type is passed as the type whose properties
                // HandleDependencies scans for ClientElement or ServerElement subsets.
                HandleDependencies(context, navigationPathData, contextStereoType, publicPropertyInfo.Name, wrapperType, subsetsAttribute, locInfo);
            }
        }

        /// <summary>
        /// Adds paths for extension methods registered for exactly this type's full name. Each
        /// qualifying method acts like a navigation property, named after the method and targeting
        /// its return type.
        /// </summary>
        private static void HandleEntityWrapperExtensions(StateMachineParameterContext context, Type entityOrWrapperType, StaticParameterListData navigationPathData, IStereoType contextStereoType)
        {
            // The match is by exact full name, so extensions registered for base types or wrapped
            // entity types are not picked up here.
            var entityWrapperExtensions = EntityService.GetKnownEntityWrapperExtensions()
                                       .Where(ex => ex.Key == entityOrWrapperType.FullName);
            var methodInfos = entityWrapperExtensions.SelectMany(ex => ex.Value);
            foreach (var methodInfo in methodInfos)
            {
                // Methods with no parameters are skipped; only the first parameter is inspected.
                var parameterInfo = methodInfo.GetParameters().FirstOrDefault();
                if (parameterInfo != null)
                {
                    // The first parameter must be an element or a wrapper, which is the shape of
                    // an extension on the walked type.
                    var is_correct_parameter_type = typeof(IElement).IsAssignableFrom(parameterInfo.ParameterType) || typeof(IDomainEntityWrapper).IsAssignableFrom(parameterInfo.ParameterType);
                    if (is_correct_parameter_type)
                    {
                        LocalizationKeyInfo locInfo = GetLocalizationKeyInfo(methodInfo, parameterInfo);

                        var returnType = methodInfo.ReturnParameter.ParameterType;
                        // For a generic return type such as IList<X>, the path targets X;
                        // otherwise it targets the return type itself.
                        AddElementOrWrapperProperty(context, methodInfo.Name, GetFullTypeName(returnType), null, navigationPathData, new List<LocalizationKeyInfo>() { locInfo });
                        // The first generic argument of the return type is the type whose
                        // properties HandleDependencies scans; it is null for a non-generic return
                        // type.
                        Type genericType = returnType.GetGenericArguments().FirstOrDefault();
                        var subsetsAttribute = SubsetsAttribute.GetFromType(methodInfo);
                        HandleDependencies(context, navigationPathData, contextStereoType, methodInfo.Name, genericType, subsetsAttribute, locInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Expands a dependency collection into paths reaching its client or server element. It
        /// runs only when the collection subsets Clients or Servers, and it adds one path per child
        /// property with the matching ClientElement or ServerElement subset.
        /// </summary>
        private static void HandleDependencies(StateMachineParameterContext context, StaticParameterListData navigationPathData, IStereoType contextStereoType, string publicPropertyName, Type genericType, SubsetsAttribute subsetsAttribute, LocalizationKeyInfo parentLocalization)
        {
            // Because && binds tighter than ||, this returns when the attribute is missing or when
            // its property name is neither Clients nor Servers.
            if (subsetsAttribute == null || subsetsAttribute.PropertyName != "Clients" && subsetsAttribute.PropertyName != "Servers")
            {
                return;
            }

            // Each property of the dependency type is a candidate end, and
            // IsCorrectSubsetDependency keeps only the one on the side that matches the
            // collection.
            foreach (var childProperty in genericType.GetProperties())
            {
                var dependencySubsetsAttribute = SubsetsAttribute.GetFromType(childProperty);
                if (IsCorrectSubsetDependency(subsetsAttribute, dependencySubsetsAttribute))
                {
                    // Artifact relationship collections resolve the end stereotype from the parent
                    // stereotype, while other collections use the child's declared sub-type name.
                    if (publicPropertyName == "ServerArtifactRelationships" ||
                        publicPropertyName == "ClientArtifactRelationships")
                    {
                        // A child named ArtifactRshipServer takes the target stereotype, and any
                        // other matching child takes the source stereotype.
                        var stereoType = childProperty.Name == "ArtifactRshipServer" ?
                                                                contextStereoType.RshipTargetStereotype : contextStereoType.RshipSourceStereoType;
                        if (stereoType != null && stereoType.TryGetObjectifTypeType(out Type type))
                        {
                            var childLocalization = GetLocalizationKeyInfo(childProperty, stereoType);

                            // Name and display name are built from four parts (collection, parent
                            // stereotype, child property, end stereotype), so the same child
                            // reached through different stereotypes gives different paths.
                            var navigationPathName = NavigationPathNameProvider.GetNavigationPathName(publicPropertyName, contextStereoType, childProperty.Name, stereoType);
                            var navigationPathDisplayName = NavigationPathNameProvider.GetNavigationPathDisplayName(publicPropertyName, contextStereoType, childProperty.Name, stereoType);

                            // Localization lists the collection first and then the child, in the
                            // order the path is traversed.
                            AddNavigationPathValue(context, navigationPathData, type.FullName, stereoType, navigationPathName, navigationPathDisplayName, new List<LocalizationKeyInfo>() { parentLocalization, childLocalization });
                        }
                    }
                    else
                    {
                        // The non-artifact branch passes no stereotypes to the provider, so the
                        // path name depends only on the collection and child property names.
                        var localization = GetLocalizationKeyInfo(childProperty);
                        var navigationPathName = NavigationPathNameProvider.GetNavigationPathName(publicPropertyName, null, childProperty.Name, null);
                        var navigationPathDisplayName = NavigationPathNameProvider.GetNavigationPathDisplayName(publicPropertyName, null, childProperty.Name, null);
                        // The target type prefers the SubTypeName from the child's
                        // SubsetsAttribute and falls back to the child property's own type full
                        // name.
                        AddNavigationPathValue(context, navigationPathData, dependencySubsetsAttribute.SubTypeName ?? childProperty.PropertyType.FullName, null, navigationPathName, navigationPathDisplayName, new List<LocalizationKeyInfo>() { parentLocalization, localization });
                    }
                }
            }
        }

        /// <summary>
        /// Adds the given property to the list of possible configuration values if it is an element or wrapper.
        /// </summary>
        private static void AddElementOrWrapperProperty(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, IStereoType contextStereoType, StaticParameterListData navigationPathData)
        {
            AddElementOrWrapperProperty(context, publicPropertyInfo, contextStereoType, navigationPathData, false);
        }

        /// <summary>
        /// Builds the one-item localization list from the property itself, adding the stereotype
        /// only for artifact navigation properties, and then delegates by property name and reduced
        /// type name.
        /// </summary>
        private static void AddElementOrWrapperProperty(StateMachineParameterContext context, PropertyInfo publicPropertyInfo, IStereoType contextStereoType, StaticParameterListData navigationPathData, bool isArtifactNavigationProperty)
        {
            var localizationInfoList = new List<LocalizationKeyInfo>() {
                GetLocalizationKeyInfo(publicPropertyInfo, isArtifactNavigationProperty ? contextStereoType : null)
            };
            // GetFullTypeName throws ArgumentNullException for a null type; a PropertyInfo always
            // has a property type.
            AddElementOrWrapperProperty(context, publicPropertyInfo.Name, GetFullTypeName(publicPropertyInfo.PropertyType), contextStereoType, navigationPathData, isArtifactNavigationProperty, localizationInfoList);
        }

        /// <summary>
        /// Non-artifact shortcut that still forwards the stereotype, so AddNavigationPathValue can
        /// use it for state lookup.
        /// </summary>
        private static void AddElementOrWrapperProperty(StateMachineParameterContext context, string propertyName, string fullTypeName, IStereoType contextStereoType, StaticParameterListData navigationPathData, IList<LocalizationKeyInfo> localizations)
        {
            AddElementOrWrapperProperty(context, propertyName, fullTypeName, contextStereoType, navigationPathData, false, localizations);
        }

        /// <summary>
        /// Final overload in the chain. The stereotype reaches the name provider only for artifact
        /// properties, but it always reaches AddNavigationPathValue, which uses it for State and
        /// Event sub-lists.
        /// </summary>
        private static void AddElementOrWrapperProperty(StateMachineParameterContext context, string propertyName, string fullTypeName, IStereoType contextStereoType, StaticParameterListData navigationPathData, bool isArtifactNavigationProperty, IList<LocalizationKeyInfo> localizations)
        {
            // For non-artifact paths the provider receives null, so two stereotypes walking the
            // same property produce the same name, and the later one is dropped as a duplicate.
            var navigationPathName = NavigationPathNameProvider.GetNavigationPathName(propertyName, isArtifactNavigationProperty ? contextStereoType : null);
            var navigationPathDisplayName = NavigationPathNameProvider.GetNavigationPathDisplayName(propertyName, isArtifactNavigationProperty ? contextStereoType : null);
            AddNavigationPathValue(context, navigationPathData, fullTypeName, contextStereoType, navigationPathName, navigationPathDisplayName, localizations);
        }

        /// <summary>
        /// Pairs a collection subset with its end. Clients pairs only with ClientElement, and
        /// Servers only with ServerElement; a child without the attribute never matches.
        /// </summary>
        private static bool IsCorrectSubsetDependency(SubsetsAttribute subsetsAttribute, SubsetsAttribute dependencySubsetsAttribute)
        {
            if (dependencySubsetsAttribute == null)
            {
                return false;
            }
            if (subsetsAttribute.PropertyName == "Clients" && dependencySubsetsAttribute.PropertyName == "ClientElement")
            {
                return true;
            }
            if (subsetsAttribute.PropertyName == "Servers" && dependencySubsetsAttribute.PropertyName == "ServerElement")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reduces a type to the name used as a path target. For example,
        /// ReadOnlyCollection&lt;X&gt; gives X's full name, and a non-generic type gives its own
        /// full name.
        /// </summary>
        private static string GetFullTypeName(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            // Only the first generic argument is used, so for a type with several arguments the
            // rest are ignored.
            if (type.IsGenericType)
            {
                var genericType = type.GetGenericArguments().FirstOrDefault();
                if (genericType != null)
                {
                    return genericType.FullName;
                }
            }
            return type.FullName;
        }

        /// <summary>
        /// Adds one NavigationPath value unless a value with the same name already exists.
        /// Depending on ParameterType, it attaches the states of the target's stereotype, the
        /// events of state machines whose stereotype targets a matching wrapper type, or nothing
        /// for None.
        /// </summary>
        private static void AddNavigationPathValue(StateMachineParameterContext context, StaticParameterListData navigationPathData, string contextEntityFullName, IStereoType contextStereoType, string navigationPathName, string navigationPathDisplayName, IList<LocalizationKeyInfo> localizations)
        {
            // Deduplication is by navigation path name, not by type, so the first path registered
            // under a name keeps its localization and sub-lists.
            if (navigationPathData.StaticParameterListValues.Items.Any(item => item.Value != null && item.Value.ToString() == navigationPathName))
            {
                return;
            }

            // Only the exact full names of Artifact and ArtifactRelationship count here, because
            // the target is known only by name at this point.
            var is_artifact_type = IsArtifactType(contextEntityFullName);

            var navigationPathValue = new ParameterListValueData()
            {
                DisplayName = navigationPathDisplayName,
                Value = navigationPathName,
                SubParameter = new ViewDataCollection<StaticParameterListData>(),
                LocalizationKeyInfos = localizations.ToList()
            };

            // For State, the stereotype comes from the caller if given; otherwise it is looked up
            // from the target's type name through the cached lookup.
            if (context.ParameterType == ParameterType.State)
            {
                /// Add states of the client/incoming stereotype.
                var stereo = contextStereoType;
                // Short-circuit: the lookup runs only when no stereotype was passed. If none is
                // found, the path is still added but has no state list.
                if (stereo != null || TryGetStereoTypeFromObjectiFType(context.Session, contextEntityFullName, out stereo))
                {
                    var states = GetDistinctAggregatedStateData(stereo, context.Session, context.ElementContext);
                    // The selection mode set on the returned list applies to this path's state
                    // choices.
                    states.AllowsMultipleSelection = context.AllowsMultipleSelection;
                    navigationPathValue.SubParameter.Add(states);
                }
            }
            else if (context.ParameterType == ParameterType.Event)
            {
                // The return value is ignored. If the name is unknown, contextEntityType stays
                // null, no branch below that needs a Type matches, and only the generic wrapper
                // name check can still add types.
                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextEntityFullName, out Type contextEntityType);

                /// Gets the correct/possible EntityWrapper types.
                var entityOrWrapperWrappers = new List<Type>();

                // A concrete wrapper type is its own single candidate.
                if (typeof(AbstractDomainEntityWrapper).IsAssignableFrom(contextEntityType))
                {
                    entityOrWrapperWrappers.Add(contextEntityType);
                }
                else if(contextEntityFullName == typeof(AbstractDomainEntityWrapper).FullName || contextEntityFullName == typeof(IDomainEntityWrapper).FullName)
                {
                    // A target declared as the abstract wrapper or the wrapper interface can be
                    // any known wrapper, so all known wrapper types become candidates.
                    entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityWrapperTypes());
                }
                else
                {
                    // For an entity type or entity interface, candidates are every known entity
                    // type assignable to it, plus the wrapper types of the base entity kinds the
                    // target is or derives from.
                    if (contextEntityType != null)
                    {
                        /// Entity types has a normal matching wrapper.
                        entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityTypes().Where(t => contextEntityType.IsAssignableFrom(t)));

                        // Each of these checks is true when the target is that interface or one of
                        // its bases. For example, a target of IDomainElement adds all wrappers
                        // whose attribute names IDomainElement.
                        if (contextEntityType.IsAssignableFrom(typeof(IDomainElement)))
                        {
                            entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityWrapperTypes().Where(t => t.IsWrapperOfType(typeof(IDomainElement))));
                        }

                        if (contextEntityType.IsAssignableFrom(typeof(IDomainDependency)))
                        {
                            entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityWrapperTypes().Where(t => t.IsWrapperOfType(typeof(IDomainDependency))));
                        }

                        if (contextEntityType.IsAssignableFrom(typeof(IAbstractDiagram)))
                        {
                            entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityWrapperTypes().Where(t => t.IsWrapperOfType(typeof(IAbstractDiagram))));
                        }

                        if (contextEntityType.IsAssignableFrom(typeof(IAbstractDiagramNode)))
                        {
                            entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityWrapperTypes().Where(t => t.IsWrapperOfType(typeof(IAbstractDiagramNode))));
                        }

                        if (contextEntityType.IsAssignableFrom(typeof(IAbstractDiagramEdge)))
                        {
                            entityOrWrapperWrappers.AddRange(EntityService.GetKnownEntityWrapperTypes().Where(t => t.IsWrapperOfType(typeof(IAbstractDiagramEdge))));
                        }
                    }
                }

                IEnumerable<IStateMachine> stateMachines;

                // For artifact targets with a known stereotype, the stereotype supplies the state
                // machines directly instead of the type-name matching in the else branch.
                if (is_artifact_type && contextStereoType != null)
                {
                    /// This way we get all matching statemachines on sub artifact types as well.
                    stateMachines = contextStereoType.GetAllContextStateMachine(context.Session, context.ElementContext);
                }
                else
                {
                    /// Get all the statemachines whichs' stereotypes matches any of the wrapper types, retrieved above.
                    var allStateMachines = IStateMachineExtension.GetAllStateMachinesInContext(context.Session, context.ElementContext);
                    // Candidate full names are compared with each stereotype's objectif type, so a
                    // state machine is kept if any of its stereotypes targets a candidate type.
                    var fullTypeNames = entityOrWrapperWrappers.Select(t => t.FullName).Distinct();
                    // Deferred LINQ: filtering runs when GetDistinctAggregatedEventData enumerates
                    // the sequence, which is right after this.
                    stateMachines = allStateMachines
                        .Where(stateMachine => stateMachine.StereoTypeBehaviours
                            .Any(s => fullTypeNames.Contains(s.StereoType.GetObjectifType())));
                }

                /// We have existing statemachine'es -> create the parameters..
                /// For now, only the states and events are passed as SubParameters.
                var eventParameter = GetDistinctAggregatedEventData(context.Session, context.ElementContext, stateMachines);
                // As for states, the event list takes the tree-wide selection mode.
                eventParameter.AllowsMultipleSelection = context.AllowsMultipleSelection;
                navigationPathValue.SubParameter.Add(eventParameter);
            }

            // The value is appended last, so an ongoing duplicate check never sees a half-built
            // entry.
            navigationPathData.StaticParameterListValues.Add(navigationPathValue);
            return;
        }

        /// <summary>
        /// Resolves a stereotype from a type full name. It first tries the cached Id in the
        /// caller's session and falls back to the full lookup, which refreshes the cache on
        /// success.
        /// </summary>
        private static bool TryGetStereoTypeFromObjectiFType(RiaSession session, string entityFullName, out IStereoType stereoType)
        {
            // A cache hit only gives an Id; the entity is always queried again so that it belongs
            // to this session.
            if (_stereotypeByObjectifFullTypeName.TryGetValue(entityFullName, out long stereoTypeId))
            {
                try
                {
                    // Any exception from the query is caught and ignored, and control falls
                    // through to the full lookup below, for example when the cached Id no longer
                    // resolves.
                    stereoType = EntityService.QueryEntity<IStereoType>(session, stereoTypeId);
                    return true;
                }
                catch { }
            }

            // On failure the cache is left untouched, so a missing stereotype is looked up again
            // on every call.
            if (!IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, entityFullName, out stereoType))
            {
                return false;
            }
            // The indexer overwrites, so concurrent callers storing the same name leave a single
            // entry.
            _stereotypeByObjectifFullTypeName[entityFullName] = stereoType.Id;
            return true;
        }

        /// <summary>
        /// Extension that checks a wrapper's DomainEntityWrapperAttribute. It uses exact equality
        /// with the given entity type, not assignability, so wrappers of derived entity types do
        /// not match.
        /// </summary>
        private static bool IsWrapperOfType(this Type wrapperType, Type entityType)
        {
            var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(wrapperType);
            // Types without the attribute, including plain entity types, return false.
            return domainEntityWrapperAttribute != null && entityType == domainEntityWrapperAttribute.EntityType;
        }

        /// <summary>
        /// Builds an Event list from the state machines of each given stereotype plus that
        /// stereotype's static events. Names are deduplicated across all stereotypes, keeping the
        /// first-seen order.
        /// </summary>
        public static StaticParameterListData GetDistinctAggregatedEventData(RiaSession session, IElement elementContext, params IStereoType[] stereoTypes)
        {
            var parameterListData = new StaticParameterListData()
            {
                Id = PARAMETER_EVENT,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            var knownEventValues = new List<ParameterListValueData>();
            foreach (var stereoType in stereoTypes)
            {
                // State machine events come first and static events are appended after them, so
                // each stereotype's state machine events keep their position in the list.
                var distinctEventTypes = new List<IEventType>(stereoType.GetAllContextStateMachine(session, elementContext).SelectMany(sm => sm.Events));
                // Static events are included only in this overload; the state machine overload
                // below sees events from state machines alone.
                distinctEventTypes.AddRange(stereoType.StaticEvents);

                foreach (var eventType in distinctEventTypes)
                {
                    // Deduplication compares the display name, which is the event name, so equally
                    // named events from different machines appear once.
                    if (knownEventValues.All(e => e.DisplayName != eventType.Name))
                    {
                        var eventValue = new ParameterListValueData()
                        {
                            SubParameter = new ViewDataCollection<StaticParameterListData>(),
                            Value = eventType.Name,
                            DisplayName = eventType.Name
                        };
                        knownEventValues.Add(eventValue);
                    }
                }
            }

            parameterListData.StaticParameterListValues = new ViewDataCollection<ParameterListValueData>(knownEventValues);
            return parameterListData;
        }

        /// <summary>
        /// Builds an Event list from the given state machines only. Names are made distinct with
        /// LINQ Distinct in first-seen order, and an empty sequence gives an empty list.
        /// </summary>
        public static StaticParameterListData GetDistinctAggregatedEventData(RiaSession session, IElement elementContext, IEnumerable<IStateMachine> stateMachines)
        {
            var parameterListData = new StaticParameterListData()
            {
                Id = PARAMETER_EVENT,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            var knownEventValues = new List<ParameterListValueData>();
            // Value and DisplayName are both the event name, so the stored configuration keeps the
            // name, not an event entity.
            var distinctEventNames = (stateMachines.SelectMany(sm => sm.Events)).Select(e => e.Name).Distinct();
            foreach (var eventName in distinctEventNames)
            {
                var eventValue = new ParameterListValueData()
                {
                    SubParameter = new ViewDataCollection<StaticParameterListData>(),
                    Value = eventName,
                    DisplayName = eventName
                };
                knownEventValues.Add(eventValue);
            }

            parameterListData.StaticParameterListValues = new ViewDataCollection<ParameterListValueData>(knownEventValues);
            return parameterListData;
        }

        /// <summary>
        /// Builds a State list with the distinct names of all IState members across every state
        /// machine of the stereotype in the element context.
        /// </summary>
        public static StaticParameterListData GetDistinctAggregatedStateData(IStereoType clientStereoType, RiaSession session, IElement elementContext)
        {
            var parameterListData = new StaticParameterListData()
            {
                Id = PARAMETER_STATE,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            var knownStateValues = new List<ParameterListValueData>();
            var clientStateMachines = IStateMachineExtension.GetAllContextStateMachine(clientStereoType, session, elementContext);

            // The type filter keeps only members that are IState, so other kinds of entries in
            // States produce no value.
            foreach (var state in clientStateMachines.SelectMany(sm => sm.States).Where(s => s is IState))
            {
                // Checked against names already added, so each state name appears once in
                // first-seen order.
                if (knownStateValues.All(e => e.DisplayName != state.Name))
                {
                    var eventValue = new ParameterListValueData()
                    {
                        SubParameter = new ViewDataCollection<StaticParameterListData>(),
                        Value = state.Name,
                        DisplayName = state.Name
                    };
                    knownStateValues.Add(eventValue);
                }
            }

            parameterListData.StaticParameterListValues = new ViewDataCollection<ParameterListValueData>(knownStateValues);
            return parameterListData;
        }

        /// <summary>
        /// True when both types are generic, the definition of the given type is assignable to that
        /// of the target, and the given first type argument is assignable to the target's first.
        /// For example, ReadOnlyCollection&lt;T&gt; matches ReadOnlyCollection&lt;IElement&gt; when
        /// T implements IElement.
        /// </summary>
        private static bool IsAssignableToGenericType(Type givenType, Type genericType)
        {
            // Non-generic types never match, even if they derive from a matching generic type.
            if (!givenType.IsGenericType || !genericType.IsGenericType)
            {
                return false;
            }

            // Comparing open definitions ignores type arguments here; they are checked separately
            // below.
            var givenBaseType = givenType.GetGenericTypeDefinition();
            var baseType = genericType.GetGenericTypeDefinition();

            // Identical definitions always pass this check.
            if (!baseType.IsAssignableFrom(givenBaseType))
            {
                return false;
            }
            // Only the first type argument is compared, which is all the single-argument
            // collection types used in HandleProperties have.
            var givenArg = givenType.GetGenericArguments().FirstOrDefault();
            var baseArg = genericType.GetGenericArguments().FirstOrDefault();
            if (givenArg == null && baseArg == null)
            {
                return false;
            }
            // Assignability runs from the target argument to the given one, so a collection of a
            // more specific element type matches.
            return baseArg.IsAssignableFrom(givenArg);
        }

        /// <summary>
        /// Single-name overload that discards the state or event name.
        /// </summary>
        public static bool GetConfigurationParameter(RiaSession session, ConfigurationType configuration, IElement contextElement, out object contextObject, out string navigationPath, ParameterType parameterType)
        {
            // The value is overwritten as an out argument by the call below.
            var stateOrEventName = string.Empty;
            return GetConfigurationParameter(session, configuration, contextElement, out contextObject, out navigationPath, out stateOrEventName, parameterType);
        }

        /// <summary>
        /// Reads a configuration for the current element. It returns false if the ContextEntity
        /// does not match or the navigation path is missing, and for State or Event also when no
        /// name sub-parameter exists. The navigation path is returned unsplit.
        /// </summary>
        public static bool GetConfigurationParameter(RiaSession session, ConfigurationType configuration, IElement contextElement, out object contextObject, out string navigationPath, out string stateOrEventName, ParameterType parameterType)
        {
            contextObject = null;
            navigationPath = string.Empty;
            stateOrEventName = string.Empty;
            
            // Besides matching, this call replaces contextObject with the wrapper instance for
            // domain elements, dependencies and diagram elements.
            if (!ConfigurationContextCorrespondsToCurrentElement(session, configuration, contextElement, ref contextObject))
            {
                return false;
            }

            // The return value is ignored. The navigation lookup used here reads only the
            // configuration, so a failure to get the element context does not stop it.
            contextElement.TryGetElementContext(session, out IElement elementContext);
            if (!GetConfigurationContextNavigationInfo(session, elementContext, configuration, out Parameter navigationParameter))
            {
                return false;
            }
            // A non-string value gives a null path rather than an exception.
            navigationPath = navigationParameter.Value as string;

            // For None, the path is enough and any sub-parameter is ignored.
            if (parameterType != ParameterType.None)
            {
                // The selected state or event is stored as the first sub-parameter of the
                // navigation path parameter.
                var eventNameParameter = navigationParameter.SubParameter.FirstOrDefault();
                if (eventNameParameter == null)
                {
                    return false;
                }

                // A direct cast, unlike the as-cast used for the path; a null value gives a null
                // name.
                stateOrEventName = (string)eventNameParameter.Value;
            }
            
            return true;
        }

        /// <summary>
        /// Multi-state variant. A multi-select Values list is taken as is; otherwise the single
        /// Value becomes a one-item list. stateNames is never null, and it is empty for None.
        /// </summary>
        public static bool GetConfigurationParameter(RiaSession session, ConfigurationType configuration, IElement contextElement, out object contextObject, out string navigationPath, out IList<string> stateNames, ParameterType parameterType)
        {
            contextObject = null;
            navigationPath = string.Empty;
            stateNames = new List<string>();

            if (!ConfigurationContextCorrespondsToCurrentElement(session, configuration, contextElement, ref contextObject))
            {
                return false;
            }

            if (!GetConfigurationContextNavigationInfo(session, contextElement.GetElementContext(session), configuration, out Parameter navigationParameter))
            {
                return false;
            }
            navigationPath = navigationParameter.Value as string;

            if (parameterType != ParameterType.None)
            {
                var eventNameParameter = navigationParameter.SubParameter.FirstOrDefault();
                if (eventNameParameter == null)
                {
                    return false;
                }

                // Values takes precedence, so a stored multi-selection ignores Value.
                if (eventNameParameter.Values != null && eventNameParameter.Values.Any())
                {
                    stateNames = (from stateName in eventNameParameter.Values select (string)stateName).ToList();
                }
                else
                {
                    // A blank single value leaves the list empty but still returns true, so
                    // callers must handle an empty result.
                    var stateName = eventNameParameter.Value as string;
                    if (!string.IsNullOrWhiteSpace(stateName))
                    {
                        stateNames = new List<string>() { stateName };
                    }
                }
            }

            return true;
        } 

        /// <summary>
        /// Two-step path variant that discards the state or event name.
        /// </summary>
        public static bool GetConfigurationParameter(RiaSession session, ConfigurationType configuration, IElement contextElement, out object contextObject, 
                                               out string firstNavigationProperty, out IStereoType firstNavigationStereoType, 
                                               out string secondNavigationProperty, out IStereoType secondNavigationStereoType,
                                               ParameterType parameterType)
        {
            var stateName = string.Empty;
            return GetConfigurationParameter(session, configuration, contextElement, out contextObject, out firstNavigationProperty, out firstNavigationStereoType, out secondNavigationProperty, out secondNavigationStereoType, out stateName, parameterType);
        }

        /// <summary>
        /// Resolves a navigation path of one or two dot-separated steps. Each step is a property
        /// name with an optional stereotype, and the second outs stay empty and null when there is
        /// one step. The state or event name is read as in the single-path overload.
        /// </summary>
        public static bool GetConfigurationParameter(RiaSession session, ConfigurationType configuration, IElement contextElement, out object contextObject, 
                                               out string firstNavigationProperty, out IStereoType firstNavigationStereoType, 
                                               out string secondNavigationProperty, out IStereoType secondNavigationStereoType,
                                               out string stateOrEventName, ParameterType parameterType)
        {
            contextObject = null;
            firstNavigationStereoType = null;
            firstNavigationProperty = string.Empty;
            secondNavigationStereoType = null;
            secondNavigationProperty = string.Empty;
            stateOrEventName = string.Empty;

            // Outs are reset first, so every false return leaves empty strings and null
            // stereotypes.
            if (!ConfigurationContextCorrespondsToCurrentElement(session, configuration, contextElement, ref contextObject))
            {
                return false;
            }

            Parameter navigationParameter;
            contextElement.TryGetElementContext(session, out IElement elementContext);

            // The ref parameters are reset again inside the callee before they are filled.
            if (!GetConfigurationContextNavigationInfo(session, elementContext, configuration, ref firstNavigationProperty, ref firstNavigationStereoType, ref secondNavigationProperty, ref secondNavigationStereoType, out navigationParameter))
            {
                return false;
            }

            // The name is read only after the path resolved, so a bad path returns false even when
            // a name is stored.
            if (parameterType != ParameterType.None)
            {
                var eventNameParameter = navigationParameter.SubParameter.FirstOrDefault();
                if (eventNameParameter == null)
                {
                    return false;
                }

                stateOrEventName = (string)eventNameParameter.Value;
            }
            
            return true;
        }

        /// <summary>
        /// Two-step path variant returning all selected state names; it combines path resolution
        /// with the multi-state reading.
        /// </summary>
        public static bool GetConfigurationParameter(RiaSession session, ConfigurationType configuration, IElement contextElement, out object contextObject, 
                                               out string firstNavigationProperty, out IStereoType firstNavigationStereoType, 
                                               out string secondNavigationProperty, out IStereoType secondNavigationStereoType,
                                               out IList<string> stateNames,
                                               ParameterType parameterType)
        {
            contextObject = null;
            firstNavigationStereoType = null;
            firstNavigationProperty = string.Empty;
            secondNavigationStereoType = null;
            secondNavigationProperty = string.Empty;
            stateNames = new List<string>();

            if (!ConfigurationContextCorrespondsToCurrentElement(session, configuration, contextElement, ref contextObject))
            {
                return false;
            }

            Parameter navigationParameter;
            // Unlike the Try variant in other overloads, this uses GetElementContext directly; the
            // context is needed here for stereotype resolution of artifact steps.
            var elementContext = contextElement.GetElementContext(session);

            if (!GetConfigurationContextNavigationInfo(session, elementContext, configuration, ref firstNavigationProperty, ref firstNavigationStereoType, ref secondNavigationProperty, ref secondNavigationStereoType, out navigationParameter))
            {
                return false;
            }

            if (parameterType != ParameterType.None)
            {
                var eventNameParameter = navigationParameter.SubParameter.FirstOrDefault();
                if (eventNameParameter == null)
                {
                    return false;
                }

                // Same precedence as the other multi-state overload: Values over a single nonblank
                // Value.
                if (eventNameParameter.Values != null && eventNameParameter.Values.Any())
                {
                    stateNames = (from stateName in eventNameParameter.Values select (string)stateName).ToList();
                }
                else
                {
                    var stateName = eventNameParameter.Value as string;
                    if (!string.IsNullOrWhiteSpace(stateName))
                    {
                        stateNames = new List<string>() { stateName };
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Checks the stored ContextEntity against the element's kind. For domain elements,
        /// dependencies and diagram elements it compares SubtypeName and sets contextObject to the
        /// wrapper instance; otherwise it compares the .NET type full name and leaves the element
        /// itself.
        /// </summary>
        public static bool ConfigurationContextCorrespondsToCurrentElement(RiaSession session, ConfigurationType configuration, IElement contextElement, ref object contextObject)
        {
            // Reset so that a missing ContextEntity yields null; after that point contextObject
            // holds the element even on a mismatch.
            contextObject = null;

            var contextEntityParameter = configuration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_CONTEXTENTITY);
            if (contextEntityParameter == null)
            {
                return false;
            }

            // The stereotype suffix is dropped, so "T|Req" is compared as "T". The stereotype part
            // does not take part in this match.
            var contextEntityFullName = GetContextElementEntityFullName((string)contextEntityParameter.Value);
            // The element is the default result, kept when the final .NET type branch matches.
            contextObject = contextElement;

            // The checks are exclusive: once an element is one of these kinds, a subtype mismatch
            // returns false without trying the later kinds.
            if (contextObject is IDomainElement)
            {
                var domainElementContext = contextObject as IDomainElement;
                if (domainElementContext.SubtypeName != contextEntityFullName)
                {
                    return false;
                }

                // The wrapper is obtained from the element and the stored name, so later
                // navigation works on the wrapper type that the parameter list was built from.
                var instance = EntityService.GetWrapperInstance(session, contextEntityFullName, domainElementContext);
                contextObject = instance;
            }
            else if (contextObject is IDomainDependency)
            {
                var domainDependencyContext = contextObject as IDomainDependency;
                if (domainDependencyContext.SubtypeName != contextEntityFullName)
                {
                    return false;
                }

                var instance = EntityService.GetWrapperInstance(session, contextEntityFullName, domainDependencyContext);
                contextObject = instance;
            }
            else if (contextObject is IDiagramElement)
            {
                var ielementContext = contextObject as IDiagramElement;
                if (ielementContext.SubtypeName != contextEntityFullName)
                {
                    return false;
                }

                var instance = EntityService.GetWrapperInstance(session, contextEntityFullName, ielementContext);
                contextObject = instance;
            }
            /// Final option, just use .Net type name
            else if (contextObject.GetType().FullName != contextEntityFullName)
            {
                // Elements of none of the three kinds match only when their runtime type's full
                // name equals the stored name.
                return false;
            }

            // All successful branches reach this return with contextObject set to either a wrapper
            // or the element.
            return true;
        }

        /// <summary>
        /// Boolean-only variant for a single ContextEntity parameter. It produces no wrapper, and
        /// each kind check falls through to the next on a mismatch instead of returning false.
        /// </summary>
        public static bool ConfigurationContextCorrespondsToCurrentElement(RiaSession session, Parameter contextEntityParameter, IElement contextElement)
        {
            if (contextEntityParameter == null)
            {
                return false;
            }

            var contextEntityFullName = GetContextElementEntityFullName((string)contextEntityParameter.Value);

            // An element that is both a domain element and one of the other kinds gets a match if
            // any of its subtype checks succeeds.
            var domainElementContext = contextElement as IDomainElement;
            if (domainElementContext != null && domainElementContext.SubtypeName == contextEntityFullName)
            {
                return true;
            }

            var domainDependencyContext = contextElement as IDomainDependency;
            if (domainDependencyContext != null && domainDependencyContext.SubtypeName == contextEntityFullName)
            {
                return true;
            }

            var ielementContext = contextElement as IDiagramElement;
            if (ielementContext != null && ielementContext.SubtypeName == contextEntityFullName)
            {
                return true;
            }

            // This final check also applies to elements of the three kinds whose SubtypeName did
            // not match.
            if (contextElement.GetType().FullName == contextEntityFullName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first sub-parameter of the ContextEntity parameter as the selected
        /// navigation path. It fails only when either is missing, and it does not split or validate
        /// the path.
        /// </summary>
        internal static bool GetConfigurationContextNavigationInfo(RiaSession session, IElement elementContext, ConfigurationType configuration, out Parameter navigationPathParameter)
        {
            navigationPathParameter = null;
            var contextParameter = configuration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_CONTEXTENTITY);
            if (contextParameter == null)
            {
                return false;
            }
            // The NavigationPath list is the only sub-list of a ContextEntity value, so its first
            // sub-parameter holds the chosen path.
            navigationPathParameter = contextParameter.SubParameter.FirstOrDefault();
            if (navigationPathParameter == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits the chosen path on '.' and resolves the first step and, when there are exactly
        /// two, the second. With three or more steps only the first is resolved and true can still
        /// be returned.
        /// </summary>
        internal static bool GetConfigurationContextNavigationInfo(RiaSession session, IElement elementContext, ConfigurationType configuration,
            ref string firstNavigationProperty, ref IStereoType firstNavigationStereoType, ref string secondNavigationProperty, ref IStereoType secondNavigationStereoType, out Parameter navigationPathParameter)
        {
            // Cleared first, so the caller's ref values never leak through on failure.
            firstNavigationStereoType = null;
            firstNavigationProperty = string.Empty;
            secondNavigationStereoType = null;
            secondNavigationProperty = string.Empty;
            navigationPathParameter = null;

            var contextParameter = configuration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_CONTEXTENTITY);
            if (contextParameter == null)
            {
                return false;
            }
            navigationPathParameter = contextParameter.SubParameter.FirstOrDefault();
            if (navigationPathParameter == null)
            {
                return false;
            }
            // A non-string Value makes this cast throw, and a null one makes Split throw; callers
            // receive no false for these.
            var navigationPaths = ((string)navigationPathParameter.Value).Split('.');

            // The first step is required. For example, "ArtifactParent|Req.Artifacts" resolves
            // "ArtifactParent" with stereotype "Req" first.
            if (!TryGetNavigationPathAndStereoType(session, elementContext, navigationPaths[0], out firstNavigationProperty, out firstNavigationStereoType))
            {
                return false;
            }

            // The second step is optional, and on failure here the first-step outs keep their
            // resolved values even though false is returned.
            if (navigationPaths.Count() == 2)
            {
                if (!TryGetNavigationPathAndStereoType(session, elementContext, navigationPaths[1], out secondNavigationProperty, out secondNavigationStereoType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits one step into a property name and an optional stereotype name. A stereotype part
        /// makes the step an artifact step, which succeeds only if that stereotype resolves in the
        /// element context or globally.
        /// </summary>
        private static bool TryGetNavigationPathAndStereoType(RiaSession session, IElement elementContext, string inputPath, out string navigationPath, out IStereoType navigationStereoType)
        {
            navigationStereoType = null;

            /// The path is seperated in two parts: "[NavigationPath|StereoType]"
            var isArtifactNavigationProperty = false;
            // For example, "ArtifactParent|Req" gives ["ArtifactParent", "Req"] and "Name" gives
            // ["Name"]; a step with two or more '|' is not treated as an artifact step.
            var companyPart = inputPath.Split(new char[] { '|' });

            navigationPath = companyPart[0];
            // Only exactly two parts make an artifact step; otherwise only the first part is used
            // as the path.
            if (companyPart.Count() == 2)
            {
                isArtifactNavigationProperty = true;
                // A failed stereotype lookup fails the whole step, even when the property name is
                // valid.
                if (!IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, companyPart[1], elementContext, out navigationStereoType))
                {
                    return false;
                }
            }

            // Succeeds for a nonblank property name, with a resolved stereotype required only for
            // artifact steps.
            return !string.IsNullOrWhiteSpace(navigationPath) && (!isArtifactNavigationProperty || navigationStereoType != null);
        }
        
        /// This should be extended if other types of Artifacts are created which are not extended from <see cref="Artifact"/> or <see cref="ArtifactRelationship"/>.
        private static bool IsArtifactType(Type entityOrWrapperType)
        {
            // Type-based check used while walking real types; derived artifact types count too.
            return typeof(Artifact).IsAssignableFrom(entityOrWrapperType) || typeof(ArtifactRelationship).IsAssignableFrom(entityOrWrapperType);
        }

        /// <summary>
        /// Name-based check used when only a target name is known; only the two exact base type
        /// names match, not derived types.
        /// </summary>
        private static bool IsArtifactType(string entityOrWrapperFullTypeName)
        {
            return typeof(Artifact).FullName == entityOrWrapperFullTypeName || typeof(ArtifactRelationship).FullName == entityOrWrapperFullTypeName;
        }
        
        /// <summary>
        /// Returns the type part of a ContextEntity value. Null or empty gives an empty string,
        /// which matches no SubtypeName except an empty one.
        /// </summary>
        private static string GetContextElementEntityFullName(string entityParameter)
        {
            if (string.IsNullOrEmpty(entityParameter))
            {
                return string.Empty;
            }

            // Split always yields at least one part, so index 0 is present even without a '|'.
            return entityParameter.Split(new char[] { '|' })[0];
        }

        /// <summary>
        /// Extension that returns the parameter's string value with a surrounding CDATA wrapper
        /// removed. Non-string values give null, and strings without both markers are returned
        /// unchanged.
        /// </summary>
        internal static string RemoveCData(this Parameter parameter)
        {
            var result = parameter.Value as string;
            if (!string.IsNullOrEmpty(result))
            {
                // Both markers must be present; a value with only the opening marker is kept as
                // is.
                if (result.StartsWith("<![CDATA[") && result.EndsWith("]]>"))
                {
                    // The opening marker has 9 characters and the closing one 3, so
                    // "<![CDATA[abc]]>" (15 characters) gives Substring(9, 3) = "abc".
                    result = result.Substring(9, result.Length - 12);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the localization key for a property, adding the stereotype name in the third slot
        /// only when one is given; artifact paths pass their stereotype here.
        /// </summary>
        private static LocalizationKeyInfo GetLocalizationKeyInfo(PropertyInfo propertyInfo, IStereoType contextStereoType = null)
        {
            // The property name in the second slot is kept alongside the derived key.
            return new LocalizationKeyInfo(propertyInfo.ToLocalizationKey(), propertyInfo.Name, contextStereoType != null ? contextStereoType.Name : null);
        }

        /// <summary>
        /// Method variant for wrapper extensions. The parameter info is not used, and no stereotype
        /// is set.
        /// </summary>
        private static LocalizationKeyInfo GetLocalizationKeyInfo(MethodInfo methodInfo, ParameterInfo parameterInfo)
        {
            return new LocalizationKeyInfo(methodInfo.ToLocalizationKey(), methodInfo.Name, null);
        }
    }
}
