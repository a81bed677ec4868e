/*
 * Builds the view data behind hierarchical query editing: GetQueryConfiguration turns a stored
 * HierarchicalQuery into a HierarchicalQueryConfigurationViewData and recurses into its
 * sub-queries. The dialog methods build trees of SelectQueryHierarchyEntityViewData nodes for
 * picking entities, result properties and filter properties. Each tree is filled through
 * LoadEntityPropertiesAndRelations or its filter variant. These fetch property metadata from
 * EntityPropertyInfoUtil, let SetQueryPropertiesAndRelations create a node's properties and child
 * relations, then recurse along existing joins, navigation infos or condition paths to restore
 * checked state. Instance dictionaries cache stereotype colours, wrapper attributes, split
 * composite type names and global stereotypes, so later calls on the same instance reuse earlier
 * results.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Constants;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
	internal class HierarchicalQueryConfigurationService
	{
		/// <summary>
		/// Navigation paths that IsHiddenReferenceProperty removes from the tree, but only in the
		/// hierarchy selection dialog. The match is on the path alone, so a listed name is hidden
		/// whatever type declares it. Other dialogs still show these references.
		/// </summary>
		private static readonly HashSet<string> HiddenQueryHierarchyReferenceProperties = new HashSet<string>()
		{
			nameof(IElement.CurrentState),
			nameof(IElement.DescribingDocument),
			nameof(IElement.Code),
			"DefaultAppliedStage",
			nameof(IElement.ElementPosition),
			nameof(IElement.ElementRank),
			"Stages",
			nameof(IElement.StereoType),
			"ModelActivityPartitionElement",
			"DashBoardViews",
			"ElementKanbanBoards",
			"AssociatedCustomizedViewTypes",
			"ClientQueryCommandItems",
			"ClientQueryPatternItems",
			"ClientViewGroupCommandItems",
			"ClientViewGroupPatternItems",
			"GuidelineReferenceItems",
			"ChildSatisfiesReqRships",
			"ChildRefinesReqRships"
		};
		/// <summary>
		/// Full type names for which InitDefaultPropertiesForSelectHierarchyDialog adds no default
		/// Name column. PreventSuggestionOfNameProperty also matches types that derive from one of
		/// these, or that wrap one through DomainEntityWrapperAttribute.
		/// </summary>
		private static readonly HashSet<string> TypesToPreventSuggestionOfNameProperty = new HashSet<string>()
		{
			typeof(DatabaseUser).FullName,
			typeof(User).FullName,
			typeof(ProjectUser).FullName,
			typeof(IDependsRelationship).FullName
		};

		private readonly RiaSession _riaSession;
		/// <summary>
		/// Built once in the constructor. GetDerivedEntityTypes uses it to turn type names into
		/// Type objects so it can test assignability.
		/// </summary>
		private readonly Dictionary<string, Type> _knownEntityAndEntityWrapperTypesByFullName;
		/// <summary>
		/// Keys may be composite names that carry both a type and a stereotype name.
		/// InitCompositeEntityTypeName splits them before they are compared or displayed.
		/// </summary>
		private readonly Dictionary<string, string> _availableEntityTypes;
		/// <summary>
		/// Passed to every GetQueryPropertyInfoCollector call, so each property collector built
		/// here works against the same forbidden list.
		/// </summary>
		private readonly IList<string> _forbiddenEntityTypes;
		/// <summary>
		/// Shared by every collector lookup except the root one in GetQueryConfiguration.
		/// GetDefaultStereoTypeCustomColor also stores global stereotype lookups here, so results
		/// persist across calls on this instance.
		/// </summary>
		private readonly EntityPropertyInfoCollectorStereoTypeCache _stereoTypeCache = new EntityPropertyInfoCollectorStereoTypeCache();
		/// <summary>
		/// Colour per stereotype Id, with null colours stored as well so a stereotype without a
		/// colour is not resolved again. The key has no element context, so the first context's
		/// result is reused for every later context.
		/// </summary>
		private readonly Dictionary<long, long?> _stereoTypeColorByStereoTypeId = new Dictionary<long, long?>();
		/// <summary>
		/// Keyed by type full name. A null value records that a type has no attribute, so
		/// reflection is not repeated for it.
		/// </summary>
		private readonly Dictionary<string, DomainEntityWrapperAttribute> _domainEntityWrapperAttribute = new Dictionary<string, DomainEntityWrapperAttribute>();
		/// <summary>
		/// Maps a composite type name to its type part and stereotype part, filled lazily by
		/// InitCompositeEntityTypeName.
		/// </summary>
		private readonly Dictionary<string, CompositeType> _compositeTypeByType = new Dictionary<string, CompositeType>();

		public HierarchicalQueryConfigurationService(RiaSession session)
		{
			_riaSession = session;
			// ToDictionary throws ArgumentException if two known types share a full name, so the
			// constructor fails in that case.
			_knownEntityAndEntityWrapperTypesByFullName = EntityService.GetKnownEntityAndEntityWrapperTypes().ToDictionary(t => t.FullName, t => t);
			_availableEntityTypes = EntityTypeService.GetAvailableEntityTypes(session, true);
			_forbiddenEntityTypes = EntityTypeService.GetForbiddenEntityTypes(session).ToList();
		}

		public HierarchicalQueryConfigurationViewData GetQueryConfiguration(HierarchicalQuery hierarchicalQuery, IElement elementContext)
		{
			// A fresh cache used only for the root collector and the join and property steps that
			// receive it. Later helpers still go through the shared _stereoTypeCache.
			var queryStereoTypeCache = new EntityPropertyInfoCollectorStereoTypeCache();

			var queryConfigurationViewData = new HierarchicalQueryConfigurationViewData();
			queryConfigurationViewData.EntityId = _riaSession.GetEntityId(hierarchicalQuery);
			queryConfigurationViewData.Name = hierarchicalQuery.Name;
			queryConfigurationViewData.Icon = hierarchicalQuery.Icon;
			queryConfigurationViewData.ContextMenuConfiguration = hierarchicalQuery.ContextMenuConfiguration;
			queryConfigurationViewData.IsRow = hierarchicalQuery.IsRow;
			queryConfigurationViewData.WorkloadUnit = hierarchicalQuery.WorkloadUnit;
			queryConfigurationViewData.TimeUnit = hierarchicalQuery.TimeUnit;
			queryConfigurationViewData.ShowMultiLineRTF = hierarchicalQuery.ShowMultiLineRTF;
			queryConfigurationViewData.ShowRTFAsPlainText = hierarchicalQuery.ShowRTFAsPlainText;
			queryConfigurationViewData.GridPagingIsEnabled = hierarchicalQuery.GridPagingIsEnabled;
			queryConfigurationViewData.GridPagingDefaultSize = hierarchicalQuery.GridPagingDefaultSize;
			queryConfigurationViewData.EntityOrWrapperTypeFullName = hierarchicalQuery.EntityOrWrapperTypeFullName;
			// Id and name are set together: both stay null without a context stereotype, otherwise
			// both come from it.
			if (hierarchicalQuery.ContextStereoType == null)
			{
				queryConfigurationViewData.ContextStereoTypeId = null;
				queryConfigurationViewData.ContextStereoTypeName = null;
			}
			else
			{
				queryConfigurationViewData.ContextStereoTypeId = _riaSession.GetEntityId(hierarchicalQuery.ContextStereoType);
				queryConfigurationViewData.ContextStereoTypeName = hierarchicalQuery.ContextStereoType.Name;
			}
			// With a stereotype its colour is read directly, without the
			// _stereoTypeColorByStereoTypeId cache. Without one, the global default stereotype of
			// the entity type supplies the colour through the cached path.
			if (hierarchicalQuery.ContextStereoType != null)
			{
				queryConfigurationViewData.StereoTypeCustomColor = hierarchicalQuery.ContextStereoType.GetStereoTypeCustomColor(elementContext);
			}
			else
			{
				queryConfigurationViewData.StereoTypeCustomColor = GetDefaultStereoTypeCustomColor(queryConfigurationViewData.EntityOrWrapperTypeFullName, elementContext);
			}

			queryConfigurationViewData.DerivedEntityOrWrapperTypeFullName = hierarchicalQuery.DerivedEntityOrWrapperTypeFullName;
			if (hierarchicalQuery.DerivedContextStereoType == null)
			{
				queryConfigurationViewData.DerivedContextStereoTypeId = null;
				queryConfigurationViewData.DerivedContextStereoTypeName = null;
			}
			else
			{
				queryConfigurationViewData.DerivedContextStereoTypeId = _riaSession.GetEntityId(hierarchicalQuery.DerivedContextStereoType);
				queryConfigurationViewData.DerivedContextStereoTypeName = hierarchicalQuery.DerivedContextStereoType.Name;
			}
			// Unlike the base case, no colour is looked up when neither a derived stereotype nor a
			// derived type name is set, so DerivedContextStereoTypeCustomColor keeps its default.
			if (hierarchicalQuery.DerivedContextStereoType != null)
			{
				queryConfigurationViewData.DerivedContextStereoTypeCustomColor = hierarchicalQuery.DerivedContextStereoType.GetStereoTypeCustomColor(elementContext);
			}
			else if (!string.IsNullOrWhiteSpace(queryConfigurationViewData.DerivedEntityOrWrapperTypeFullName))
			{
				queryConfigurationViewData.DerivedContextStereoTypeCustomColor = GetDefaultStereoTypeCustomColor(queryConfigurationViewData.DerivedEntityOrWrapperTypeFullName, elementContext);
			}

			var dataService = new HierarchicalQueryDataService(_riaSession, hierarchicalQuery);
			// Where conditions are passed through the data service so their enum values are
			// refreshed against this query and the element context before they reach the client.
			queryConfigurationViewData.WhereConditions = dataService.UpdateWhereConditionEnumValues(hierarchicalQuery.WhereConditions, hierarchicalQuery, elementContext);
			// This identifier is the key that navigation infos use to point at their target query
			// (GetNavigationInfo writes TargetQuery.Id the same way).
			// LoadEntityPropertiesAndRelations matches the two strings.
			queryConfigurationViewData.QueryIdentifier = hierarchicalQuery.Id.ToString();
			queryConfigurationViewData.ExecutionKind = hierarchicalQuery.ExecutionKind;
			queryConfigurationViewData.Color = hierarchicalQuery.Color;
			Pattern owningPattern = hierarchicalQuery.GetOwningPattern();
			// A query without an owning pattern gets null for both the pattern id and its
			// hierarchical owner id.
			queryConfigurationViewData.OwningPatternId = owningPattern != null ? _riaSession.GetEntityId(owningPattern) : null;
			queryConfigurationViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;


			// Metadata is collected for the type and stereotype returned by the query's
			// GetEntityOrDerived helpers, so the root property list follows the derived type when
			// one is configured.
			string entityTypeFullName = hierarchicalQuery.GetEntityOrDerivedTypeFullName();
			IStereoType stereoType = hierarchicalQuery.GetEntityOrDerivedStereoType();
			string stereoTypeName = stereoType?.Name;
			var queryPropertyInfoCollector = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(_riaSession, elementContext, entityTypeFullName, stereoType, queryStereoTypeCache, _forbiddenEntityTypes);
			var publicGetters = queryPropertyInfoCollector.PublicGetters;
			var publicCollections = queryPropertyInfoCollector.PublicCollections;
			// Entries restricted with QueryAccessRestrictionKind.NoAccess are dropped from every lookup
			// that follows.
			IEnumerable<EntityPropertyInfo> accessableProperties = publicGetters.Values.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
			IEnumerable<EntityPropertyInfo> accessableRelations = publicCollections.Values.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
			// Holds the localization chain per join identifier. The root chain, keyed by the empty
			// string, has one entry for the query's own type; GetQueryJoin appends one entry per
			// join level.
			var localizationKeyInfosByJoinIdentifier = new Dictionary<string, List<LocalizationKeyInfo>>();
			var localizationKeyInfos = new List<LocalizationKeyInfo>();
			localizationKeyInfos.Add(new LocalizationKeyInfo(entityTypeFullName, null, stereoTypeName));
			localizationKeyInfosByJoinIdentifier.Add(string.Empty, localizationKeyInfos);
			var queryJoinViewDatas = new List<HierarchicalQueryJoinViewData>();
			// Joins must be built before properties. InitQueryJoins fills queryJoinViewDatas with
			// every join at every depth and registers each join's chain, and GetQueryProperty
			// throws "Join could not be found" when a property's join is missing from that list.
			InitQueryJoins(hierarchicalQuery, elementContext, queryStereoTypeCache, queryConfigurationViewData, accessableProperties, localizationKeyInfosByJoinIdentifier, localizationKeyInfos, queryJoinViewDatas);
			InitQueryProperties(hierarchicalQuery, elementContext, queryConfigurationViewData, queryPropertyInfoCollector, accessableProperties, localizationKeyInfosByJoinIdentifier, queryJoinViewDatas);

			InitQueryNavigationInfos(hierarchicalQuery, elementContext, queryConfigurationViewData, accessableProperties, accessableRelations);
			// Each sub-query goes through GetQueryConfiguration again, so the whole sub-query tree
			// is converted in one call and each level builds its own fresh root stereotype cache.
			InitSubQueries(elementContext, hierarchicalQuery, queryConfigurationViewData);
			InitQueryContextElements(elementContext, hierarchicalQuery, queryConfigurationViewData);
			InitQueryCommandItems(elementContext, hierarchicalQuery, queryConfigurationViewData);
			InitQueryPatternItems(elementContext, hierarchicalQuery, queryConfigurationViewData);
			return queryConfigurationViewData;
		}

		public List<DerivedEntityTypeViewData> GetDerivedEntityTypes(string baseEntityOrWrapperTypeFullName, string baseArtifactStereoTypeName)
		{
			// Public form lists every derived type. InitEntityCanBeDerived uses the private
			// overload with breakOnFirstDerivedType set, because it only needs to know whether one
			// exists.
			return GetDerivedEntityTypes(baseEntityOrWrapperTypeFullName, baseArtifactStereoTypeName, false);
		}

		private List<DerivedEntityTypeViewData> GetDerivedEntityTypes(string baseEntityOrWrapperTypeFullName, string baseArtifactStereoTypeName, bool breakOnFirstDerivedType)
		{
			var derivedEntityTypes = new List<DerivedEntityTypeViewData>();
			// Derived types are offered only for a plain base type. A base that already carries a
			// stereotype name yields an empty list, and so CanBeDerived is false for such nodes.
			if (!string.IsNullOrWhiteSpace(baseArtifactStereoTypeName))
			{
				return derivedEntityTypes;
			}
			Dictionary<string, Type> knownEntityAndEntityWrapperTypesByFullName = _knownEntityAndEntityWrapperTypesByFullName;
			Type baseType;
			// An unknown base type name also gives an empty list, with no exception.
			if (!knownEntityAndEntityWrapperTypesByFullName.TryGetValue(baseEntityOrWrapperTypeFullName, out baseType))
			{
				return derivedEntityTypes;
			}
			foreach (var availableEntityType in _availableEntityTypes)
			{
				string entityOrWrapperTypeFullName = availableEntityType.Key;
				string artifactStereoTypeName = null;
				// Each available entry is split into type name and stereotype name before
				// matching, so one type can appear several times, once per stereotype variant.
				InitCompositeEntityTypeName(entityOrWrapperTypeFullName, out entityOrWrapperTypeFullName, out artifactStereoTypeName);
				// Skips the entry that names the base itself, with the same type and stereotype
				// name. A stereotype variant of the base type has a different stereotype name and
				// is still listed.
				if (baseEntityOrWrapperTypeFullName == entityOrWrapperTypeFullName && baseArtifactStereoTypeName == artifactStereoTypeName)
				{
					//Use provided entityOrWrapperTypeFullName and artifactStereoTypeName
				}
				else if (knownEntityAndEntityWrapperTypesByFullName.TryGetValue(entityOrWrapperTypeFullName, out Type type))
				{
					// Wrappers are compared through the entity type named in their
					// DomainEntityWrapperAttribute. A wrapper without that attribute maps to null,
					// and Type.IsAssignableFrom(null) returns false, so it is never listed.
					if (typeof(IDomainEntityWrapper).IsAssignableFrom(type))
					{
						if (TryGetDomainEntityWrapperAttribute(type, out DomainEntityWrapperAttribute domainEntityWrapperAttribute))
						{
							type = domainEntityWrapperAttribute.EntityType;
						}
						else
						{
							type = null;
						}
					}
					if (baseType.IsAssignableFrom(type))
					{
						var entityTypeViewData = new DerivedEntityTypeViewData();
						entityTypeViewData.EntityOrWrapperTypeFullName = entityOrWrapperTypeFullName;
						entityTypeViewData.StereoTypeName = artifactStereoTypeName;
						// When the stereotype name cannot be resolved in the session, both the id
						// and the name are cleared, and the entry is listed as the plain type.
						if (!string.IsNullOrWhiteSpace(artifactStereoTypeName))
						{
							IStereoType stereoType = EntityPropertyInfoUtil.GetStereoTypeByName(_riaSession, artifactStereoTypeName);
							if (stereoType != null)
							{
								entityTypeViewData.StereoTypeId = _riaSession.GetEntityId(stereoType);
								entityTypeViewData.StereoTypeName = stereoType.Name;
							}
							else
							{
								entityTypeViewData.StereoTypeId = null;
								entityTypeViewData.StereoTypeName = null;
							}
						}
						derivedEntityTypes.Add(entityTypeViewData);
						if (breakOnFirstDerivedType) break;
					}
				}
			}
			return derivedEntityTypes;
		}

		public void LoadEntityPropertiesAndRelations(IElement elementContext, SelectQueryHierarchyPropertiesDialogKind dialogKind, SelectQueryHierarchyEntityViewData entityViewData,
		                                             HierarchicalQueryConfigurationViewData hierarchicalQuery, HierarchicalQueryJoinViewData parentQueryJoin,
		                                             List<HierarchicalQueryPropertyViewData> queryPropertiesForJoins, Dictionary<string, SelectQueryHierarchyEntityViewData> entitiesByQueryIdentfier)
		{
			// Uses the derived type and stereotype when the node has a derived type name,
			// otherwise the base ones, so a derived node lists the properties of its derived type.
			string entityTypeFullName = GetEntityOrDerivedTypeFullName(entityViewData);
			EntityId stereoTypeId = GetEntityOrDerivedStereoTypeId(entityViewData);
			IStereoType stereoType = null;
			if (stereoTypeId != null)
			{
				stereoType = _riaSession.QueryEntity<IStereoType>(stereoTypeId);
			}
			var entityPropertyInfoCollector = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(_riaSession, elementContext, entityTypeFullName, stereoType,
				 _stereoTypeCache, _forbiddenEntityTypes);
			// A resolved stereotype id is written back to the field that matches its source:
			// DerivedStereoTypeId for derived nodes, StereoTypeId for the others.
			if (stereoType != null)
			{
				if (string.IsNullOrWhiteSpace(entityViewData.DerivedEntityOrWrapperTypeFullName))
				{
					entityViewData.StereoTypeId = _riaSession.GetEntityId(stereoType);
				}
				else
				{
					entityViewData.DerivedStereoTypeId = _riaSession.GetEntityId(stereoType);
				}
			}
			Dictionary<string, EntityPropertyInfo> publicGetters = entityPropertyInfoCollector.PublicGetters;
			Dictionary<string, EntityPropertyInfo> publicCollections = entityPropertyInfoCollector.PublicCollections;
			SetQueryPropertiesAndRelations(elementContext, entityViewData, dialogKind, entityPropertyInfoCollector, publicGetters.Values, publicCollections.Values);
			// Marks the node as loaded and expanded, so its children built above are shown as they
			// are.
			entityViewData.AreLazyChildrenLoaded = true;
			entityViewData.IsExpanded = true;
			// In property dialogs a node becomes null (neither checked nor unchecked) when the
			// query has any selected properties, and false when it has none.
			if (dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
			{
				if (queryPropertiesForJoins != null
				    && queryPropertiesForJoins.Any())
				{
					entityViewData.IsChecked = null;
				}
				else
				{
					entityViewData.IsChecked = false;
				}
			}
			else if (hierarchicalQuery != null)
			{
				// In the hierarchy dialog a node stands for a query, which is checked when the
				// query is a row query and null otherwise.
				entityViewData.IsChecked = hierarchicalQuery.IsRow ? true : null;

				if (entitiesByQueryIdentfier != null)
				{
					// The node is registered before navigation infos are walked. A navigation that
					// leads back to a query already registered (itself or an ancestor) is then
					// linked instead of loaded again. Dictionary.Add throws if the same query
					// identifier is registered twice.
					entitiesByQueryIdentfier.Add(hierarchicalQuery.QueryIdentifier, entityViewData);
				}
			}

			if (dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog
			    && queryPropertiesForJoins != null)
			{
				// Root properties carry a null QueryJoinIdentifier (see GetQueryProperty), so at
				// the top level only properties without a join match. Under a join, only that
				// join's properties match. Name and kind must both be equal.
				string queryJoinIdentifier = parentQueryJoin?.QueryJoinIdentifier;
				foreach (SelectQueryHierarchyPropertyViewData property in entityViewData.Properties.Items)
				{
					property.IsChecked = queryPropertiesForJoins.Any(p => p.QueryJoinIdentifier == queryJoinIdentifier
					                                                      && p.PropertyName == property.PropertyName
					                                                      && p.PropertyKind == property.PropertyKind);
				}
			}

			// Hierarchy mode: with no property list but a query, each navigation info of the query
			// is mapped onto a child node, either by linking to a query already shown or by
			// loading its target sub-query.
			if (queryPropertiesForJoins == null && hierarchicalQuery != null)
			{
				foreach (var subQueryNavigationInfo in hierarchicalQuery.QueryNavigationInfos.Items)
				{
					string queryIdentifier = subQueryNavigationInfo.QueryIdentifier;
					if (!string.IsNullOrWhiteSpace(queryIdentifier))
					{
						SelectQueryHierarchyEntityViewData checkedEntity = null;
						SelectQueryHierarchyEntityViewData referencedParentEntity = null;
						if (entitiesByQueryIdentfier != null && entitiesByQueryIdentfier.TryGetValue(queryIdentifier, out referencedParentEntity))
						{
							// The base node must match on navigation path and on the target's base
							// type, and must not be derived itself. Derived variants are then
							// created next to it.
							SelectQueryHierarchyEntityViewData checkedBaseEntity = entityViewData.SubEntities.Items.FirstOrDefault(e =>
																												e.NavigationPath == subQueryNavigationInfo.NavigationPath
																												&& e.EntityOrWrapperTypeFullName == referencedParentEntity.EntityOrWrapperTypeFullName
																												&& e.DerivedEntityOrWrapperTypeFullName == null && e.DerivedStereoTypeName == null);
							if (string.IsNullOrWhiteSpace(referencedParentEntity.DerivedEntityOrWrapperTypeFullName))
							{
								checkedEntity = checkedBaseEntity;
							}
							else if (checkedBaseEntity != null)
							{
								// CreateDerivedEntity reads fields from checkedBaseEntity, so a
								// derived target is built only on a base node on the same
								// navigation path.
								checkedEntity = CreateDerivedEntity(elementContext, dialogKind, checkedBaseEntity, referencedParentEntity.DerivedEntityOrWrapperTypeFullName,
														referencedParentEntity.DerivedStereoTypeId, referencedParentEntity.DerivedStereoTypeName);
								entityViewData.SubEntities.Items.Add(checkedEntity);
							}
							if (checkedEntity != null)
							{
								// Linked nodes are only checked and pointed at the node that
								// already shows the target query. They are not loaded further,
								// which keeps cyclic navigations finite.
								checkedEntity.IsChecked = true;
								checkedEntity.ReferencedParentEntityIdentifier = referencedParentEntity.EntityIdentifier;
							}
						}
						else
						{
							// Targets not yet shown must be direct sub-queries of this query. A
							// navigation whose identifier matches neither leaves the tree
							// unchanged.
							HierarchicalQueryConfigurationViewData targetQuery = hierarchicalQuery.SubQueries.Items.FirstOrDefault(q => q.QueryIdentifier == queryIdentifier);
							if (targetQuery != null)
							{
								SelectQueryHierarchyEntityViewData checkedBaseEntity = entityViewData.SubEntities.Items.FirstOrDefault(e =>
																														e.NavigationPath == subQueryNavigationInfo.NavigationPath
																														&& e.EntityOrWrapperTypeFullName == targetQuery.EntityOrWrapperTypeFullName
																														&& e.DerivedEntityOrWrapperTypeFullName == null && e.DerivedStereoTypeName == null);
								if (string.IsNullOrWhiteSpace(targetQuery.DerivedEntityOrWrapperTypeFullName))
								{
									checkedEntity = checkedBaseEntity;
								}
								else if (checkedBaseEntity != null)
								{
									checkedEntity = CreateDerivedEntity(elementContext, dialogKind, checkedBaseEntity, targetQuery.DerivedEntityOrWrapperTypeFullName,
															targetQuery.DerivedContextStereoTypeId, targetQuery.DerivedContextStereoTypeName);
									entityViewData.SubEntities.Items.Add(checkedEntity);
								}
								if (checkedEntity != null)
								{
									// Recursing with the target query marks the child by its IsRow
									// flag and registers it, then continues with the target's own
									// navigation infos.
									LoadEntityPropertiesAndRelations(elementContext, dialogKind, checkedEntity, targetQuery, null, null, entitiesByQueryIdentfier);
								}
							}
						}
					}
				}
			}
			else if(queryPropertiesForJoins != null)
			{
				List<HierarchicalQueryJoinViewData> queryJoins = null;
				// At the top, the query's root joins are used, or none when no query is given.
				// Below, the parent join's child joins are used.
				if (parentQueryJoin == null)
				{
					if (hierarchicalQuery != null)
					{
						queryJoins = hierarchicalQuery.QueryJoins.Items.ToList();
					}
					else
					{
						queryJoins = new List<HierarchicalQueryJoinViewData>();
					}
				}
				else
				{
					queryJoins = parentQueryJoin.QueryJoins.Items.ToList();
				}

				foreach (HierarchicalQueryJoinViewData queryJoin in queryJoins)
				{
					SelectQueryHierarchyEntityViewData checkedEntity = null;
					SelectQueryHierarchyEntityViewData checkedBaseEntity = entityViewData.SubEntities.Items.FirstOrDefault(e => e.NavigationPath == queryJoin.NavigationProperty
																																&& e.DerivedEntityOrWrapperTypeFullName == null && e.DerivedStereoTypeName == null);
					if (string.IsNullOrWhiteSpace(queryJoin.DerivedEntityOrWrapperTypeFullName))
					{
						checkedEntity = checkedBaseEntity;
					}
					else if (checkedBaseEntity != null)
					{
						// A join with a derived type gets a new derived node beside the base node.
						// The base node must exist because CreateDerivedEntity copies fields from
						// it.
						checkedEntity = CreateDerivedEntity(elementContext, dialogKind, checkedBaseEntity, queryJoin.DerivedEntityOrWrapperTypeFullName,
																				queryJoin.DerivedContextStereoTypeId, queryJoin.DerivedContextStereoTypeName);
						entityViewData.SubEntities.Items.Add(checkedEntity);
					}
					if (checkedEntity != null)
					{
						LoadEntityPropertiesAndRelations(elementContext, dialogKind, checkedEntity, null, queryJoin, queryPropertiesForJoins, entitiesByQueryIdentfier);
					}
				}
			}
		}

		public void InitSelectHierarchyDialog(HierarchicalQueryDialogData inputViewData, SelectQueryHierarchyDialogData dialogData,
		                                      SelectQueryHierarchyPropertiesDialogKind dialogKind, IElement elementContext)
		{
			// A new query, or one without an entity type, starts from IPackage when that type is
			// available. Otherwise it starts from the first available entry, and First throws when
			// there are none.
			if (inputViewData.QueryConfiguration == null || string.IsNullOrWhiteSpace(inputViewData.QueryConfiguration.EntityOrWrapperTypeFullName))
			{
				string selectedEntityOrWrapperType = null;
				if (dialogData.AvailableEntityTypes.ContainsKey(typeof(IPackage).FullName))
				{
					selectedEntityOrWrapperType = typeof(IPackage).FullName;
				}
				else
				{
					selectedEntityOrWrapperType = dialogData.AvailableEntityTypes.First().Key;
				}
				string artifactStereoTypeName = null;
				// The chosen entry may be a composite name, so it is split into type and
				// stereotype before the top node is set up.
				InitCompositeEntityTypeName(selectedEntityOrWrapperType, out selectedEntityOrWrapperType, out artifactStereoTypeName);
				dialogData.TopMostEntity = new SelectQueryHierarchyEntityViewData();
				InitTopMostEntityView(elementContext, dialogData.TopMostEntity, selectedEntityOrWrapperType, artifactStereoTypeName);
				dialogData.EntityOrWrapperTypeFullName = dialogData.TopMostEntity.EntityOrWrapperTypeFullName;
				dialogData.StereoTypeName = dialogData.TopMostEntity.StereoTypeName;
				dialogData.StereoTypeId = dialogData.TopMostEntity.StereoTypeId;
				dialogData.TopMostEntity.IsChecked = true;
				// The fresh top node is loaded with no query and no property list, so only its
				// direct properties and relations are built.
				LoadEntityPropertiesAndRelations(elementContext, dialogKind, dialogData.TopMostEntity, null, null, null, null);
			}
			else
			{
				dialogData.EntityOrWrapperTypeFullName = inputViewData.QueryConfiguration.EntityOrWrapperTypeFullName;
				dialogData.StereoTypeName = inputViewData.QueryConfiguration.ContextStereoTypeName;
				dialogData.StereoTypeId = inputViewData.QueryConfiguration.ContextStereoTypeId;
				dialogData.TopMostEntity = new SelectQueryHierarchyEntityViewData();
				InitTopMostEntityView(elementContext, dialogData.TopMostEntity, dialogData.EntityOrWrapperTypeFullName, dialogData.StereoTypeName);
				// An existing query's top node is checked only when it is a row query. Loading it
				// with the query rebuilds the navigation and sub-query part of the tree.
				dialogData.TopMostEntity.IsChecked = inputViewData.QueryConfiguration.IsRow ? true : null;

				var entitiesByQueryIdentfier = new Dictionary<string, SelectQueryHierarchyEntityViewData>();

				LoadEntityPropertiesAndRelations(elementContext, dialogKind, dialogData.TopMostEntity, inputViewData.QueryConfiguration, null, null, entitiesByQueryIdentfier);
			}
		}

		public ViewData SelectFilterPropertiesDialog(object contextEntity, HierarchicalQueryConfigurationViewData queryViewData, HierarchicalQueryCondition queryCondition)
		{
			SelectQueryHierarchyPropertiesDialogKind dialogKind = SelectQueryHierarchyPropertiesDialogKind.FilterPropertySelectionDialog;
			var queryHierarchyDialogData = new SelectQueryHierarchyPropertiesDialogData
			{
				EntityId = queryViewData.EntityId,
				OwnerEntityId = queryViewData.OwnerEntityId,
				TopMostEntity = new SelectQueryHierarchyEntityViewData()
			};
			queryHierarchyDialogData.IsSelectFilterPropertyDialog = true;
			// The filter dialog works on the derived type and stereotype when the query defines
			// one, otherwise on the base ones.
			if (string.IsNullOrWhiteSpace(queryViewData.DerivedEntityOrWrapperTypeFullName))
			{
				queryHierarchyDialogData.EntityOrWrapperTypeFullName = queryViewData.EntityOrWrapperTypeFullName;
				queryHierarchyDialogData.StereoTypeName = queryViewData.ContextStereoTypeName;
				queryHierarchyDialogData.StereoTypeId = queryViewData.ContextStereoTypeId;
			}
			else
			{
				queryHierarchyDialogData.EntityOrWrapperTypeFullName = queryViewData.DerivedEntityOrWrapperTypeFullName;
				queryHierarchyDialogData.StereoTypeName = queryViewData.DerivedContextStereoTypeName;
				queryHierarchyDialogData.StereoTypeId = queryViewData.DerivedContextStereoTypeId;
			}

			// Only IElement context entities are accepted. Anything else, including null, throws
			// before any metadata is read.
			if (contextEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement == false)
			{
				throw new Exception("contextEntity must be IElement");
			}
			IElement contextElement = ((IElement)contextEntity).GetElementContext(_riaSession);

			InitTopMostEntityView(contextElement, queryHierarchyDialogData.TopMostEntity, queryHierarchyDialogData.EntityOrWrapperTypeFullName, queryHierarchyDialogData.StereoTypeName);
			// Walks the condition's navigation path through the tree so the condition's property
			// is checked at the end of that path.
			LoadEntityPropertiesAndRelationsForSelectFilterProperty(contextElement, queryHierarchyDialogData.TopMostEntity, queryCondition, null, dialogKind);
			return queryHierarchyDialogData;
		}

		public Ixtevo.RiaFramework.RiaViewData.ViewData QueryRelationsAndProperties(SelectQueryHierarchyDialogData selectHierarchyDialog, SelectQueryHierarchyPropertiesDialogData selectPropertiesDialog,
		                                                                               SelectQueryHierarchyEntityViewData entityViewData, SelectQueryHierarchyPropertiesDialogKind dialogKind, IElement elementContext)
		{
			// Only the first non-null argument is used, in the order node, hierarchy dialog,
			// properties dialog. The object that was filled is returned, and if all three are null
			// the method throws.
			if (entityViewData != null)
			{
				LoadEntityPropertiesAndRelations(elementContext, dialogKind, entityViewData, null, null, null, null);
				return entityViewData;
			}
			else if (selectHierarchyDialog != null)
			{
				if (selectHierarchyDialog.TopMostEntity == null)
				{
					selectHierarchyDialog.TopMostEntity = new SelectQueryHierarchyEntityViewData();
				}
				InitTopMostEntityView(elementContext, selectHierarchyDialog.TopMostEntity, selectHierarchyDialog.EntityOrWrapperTypeFullName, selectHierarchyDialog.StereoTypeName);
				LoadEntityPropertiesAndRelations(elementContext, dialogKind, selectHierarchyDialog.TopMostEntity, null, null, null, null);
				// The hierarchy dialog's top node is checked after loading. The properties
				// dialog's top node keeps the unchecked state set by
				// LoadEntityPropertiesAndRelations.
				selectHierarchyDialog.TopMostEntity.IsChecked = true;
				return selectHierarchyDialog;
			}
			else if (selectPropertiesDialog != null)
			{
				if (selectPropertiesDialog.TopMostEntity == null)
				{
					selectPropertiesDialog.TopMostEntity = new SelectQueryHierarchyEntityViewData();
				}
				InitTopMostEntityView(elementContext, selectPropertiesDialog.TopMostEntity, selectPropertiesDialog.EntityOrWrapperTypeFullName, selectPropertiesDialog.StereoTypeName);
				LoadEntityPropertiesAndRelations(elementContext, dialogKind, selectPropertiesDialog.TopMostEntity, null, null, null, null);
				return selectPropertiesDialog;
			}
			throw new Exception("invalid inputViewDatas");
		}

		public void InitTopMostViewAndLoadEntityRelations(HierarchicalQueryConfigurationViewData queryViewData, SelectQueryHierarchyPropertiesDialogData dialogData,
		                                             SelectQueryHierarchyPropertiesDialogKind dialogKind, IElement elementContext)
		{
			InitTopMostEntityView(elementContext, dialogData.TopMostEntity, dialogData.EntityOrWrapperTypeFullName, dialogData.StereoTypeName);
			// Passing the query's properties switches LoadEntityPropertiesAndRelations into
			// property mode. queryViewData must not be null, because its QueryProperties are read
			// here.
			LoadEntityPropertiesAndRelations(elementContext, dialogKind, dialogData.TopMostEntity, queryViewData, null, queryViewData.QueryProperties.Items.ToList(), null);
		}

		private void InitTopMostEntityView(IElement elementContext, SelectQueryHierarchyEntityViewData entityViewData, string selectedEntityOrWrapperType, string artifactStereoTypeName)
		{
			// Each call gives the node a new GUID identifier, so identifiers from an earlier load
			// of the same node are not kept.
			entityViewData.EntityIdentifier = Guid.NewGuid().ToString();
			entityViewData.NavigationPath = selectedEntityOrWrapperType;
			entityViewData.IsMultiple = false;
			entityViewData.IsChecked = false;
			entityViewData.IsDerived = false;
			entityViewData.CanBeDerived = false;
			entityViewData.EntityOrWrapperTypeFullName = selectedEntityOrWrapperType;
			IStereoType stereoType = null;

			if (!string.IsNullOrWhiteSpace(artifactStereoTypeName))
			{
				stereoType = EntityPropertyInfoUtil.GetStereoTypeByName(_riaSession, artifactStereoTypeName);
			}

			// A stereotype that resolves by name replaces the navigation path with its name and
			// uses an empty localization key. An unknown or empty name falls back to the plain
			// type name for both.
			if (stereoType != null)
			{
				entityViewData.StereoTypeId = _riaSession.GetEntityId(stereoType);
				entityViewData.StereoTypeName = stereoType.Name;
				entityViewData.NavigationPath = stereoType.Name;
				entityViewData.LocalizationKey = "";
				entityViewData.StereoTypeCustomColor = GetEntityCustomColor(elementContext, entityViewData.EntityOrWrapperTypeFullName, stereoType);
			}
			else
			{
				entityViewData.StereoTypeId = null;
				entityViewData.StereoTypeName = null;
				entityViewData.NavigationPath = selectedEntityOrWrapperType;
				entityViewData.LocalizationKey = selectedEntityOrWrapperType;
				entityViewData.StereoTypeCustomColor = GetEntityCustomColor(elementContext, entityViewData.EntityOrWrapperTypeFullName, null);
			}
		}

		/// <summary>
		/// Derived nodes copy the base node's path, multiplicity, type and stereotype data, and
		/// keep their derived type and stereotype in separate fields.
		/// GetEntityOrDerivedTypeFullName and GetEntityOrDerivedStereoTypeId later prefer those
		/// fields.
		/// </summary>
		private SelectQueryHierarchyEntityViewData CreateDerivedEntity(IElement elementContext, SelectQueryHierarchyPropertiesDialogKind dialogKind, SelectQueryHierarchyEntityViewData baseEntityViewData, string derivedEntityOrWrapperTypeFullName, EntityId derivedDerivedStereoTypeId, string derivedDerivedStereoTypeName)
		{
			var entityViewData = new SelectQueryHierarchyEntityViewData();
			entityViewData.EntityIdentifier = Guid.NewGuid().ToString();
			entityViewData.IsMultiple = baseEntityViewData.IsMultiple;
			entityViewData.NavigationPath = baseEntityViewData.NavigationPath;
			// Collections get the same count arguments as relation nodes in
			// SetQueryPropertiesAndRelations: properties 1 except in the hierarchy dialog, where
			// they get 0; sub-entities always 1.
			entityViewData.Properties = new LazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog ? 1 : 0);
			entityViewData.SubEntities = new LazyViewDataCollection<SelectQueryHierarchyEntityViewData>(1);
			entityViewData.IsChecked = false;
			entityViewData.SourceArtifactPropertyName = baseEntityViewData.SourceArtifactPropertyName;
			entityViewData.LocalizationKey = baseEntityViewData.LocalizationKey;
			entityViewData.EntityOrWrapperTypeFullName = baseEntityViewData.EntityOrWrapperTypeFullName;
			entityViewData.StereoTypeId = baseEntityViewData.StereoTypeId;
			entityViewData.StereoTypeName = baseEntityViewData.StereoTypeName;
			entityViewData.StereoTypeCustomColor = baseEntityViewData.StereoTypeCustomColor;
			entityViewData.EntityDescription = baseEntityViewData.EntityDescription;
			entityViewData.DerivedEntityOrWrapperTypeFullName = derivedEntityOrWrapperTypeFullName;
			entityViewData.IsDerived = true;
			entityViewData.CanBeDerived = false;//Derived entities cannot be derived
			if (derivedDerivedStereoTypeId != null)
			{
				// The stereotype is read by id and its Name is used directly, so the id is
				// expected to resolve in the session.
				IStereoType derivedDerivedStereoType = _riaSession.QueryEntity<IStereoType>(derivedDerivedStereoTypeId);
				entityViewData.DerivedStereoTypeName = derivedDerivedStereoType.Name;
				entityViewData.DerivedStereoTypeId = derivedDerivedStereoTypeId;
				entityViewData.DerivedStereoTypeCustomColor = GetEntityCustomColor(elementContext, derivedEntityOrWrapperTypeFullName, derivedDerivedStereoType);
			}
			else
			{
				entityViewData.DerivedStereoTypeId = null;
				entityViewData.DerivedStereoTypeName = null;
				entityViewData.DerivedStereoTypeCustomColor = GetEntityCustomColor(elementContext, derivedEntityOrWrapperTypeFullName, null);
			}

			// In the hierarchy dialog the derived node gets its default Name column right away, as
			// the relation nodes built in SetQueryPropertiesAndRelations do.
			if (dialogKind == SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
			{
				InitDefaultPropertiesForSelectHierarchyDialog(elementContext, entityViewData, null);
			}
			return entityViewData;
		}

		/// <summary>
		/// Adds only the Name property as a default column. Nothing is added when the node already
		/// has properties, its type is unknown, or the type is excluded through
		/// PreventSuggestionOfNameProperty. When no collector is passed, one is built for the
		/// node's effective type.
		/// </summary>
		private void InitDefaultPropertiesForSelectHierarchyDialog(IElement elementContext, SelectQueryHierarchyEntityViewData entityViewData, EntityPropertyInfoCollector entityPropertyInfoCollector)
		{
			if (entityViewData.Properties.Items != null && entityViewData.Properties.Items.Count > 0)
			{
				return;
			}
			if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(GetEntityOrDerivedTypeFullName(entityViewData), out Type type))
			{
				return;
			}
			if (PreventSuggestionOfNameProperty(type))
			{
				return;
			}
			EntityId stereoTypeId = GetEntityOrDerivedStereoTypeId(entityViewData);
			IStereoType stereoType = null;
			if (stereoTypeId != null)
			{
				stereoType = _riaSession.QueryEntity<IStereoType>(stereoTypeId);
			}
			if (entityPropertyInfoCollector == null)
			{
				entityPropertyInfoCollector = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(_riaSession, elementContext, GetEntityOrDerivedTypeFullName(entityViewData), stereoType, _stereoTypeCache, _forbiddenEntityTypes);
			}

			var propertyViewDatas = new List<SelectQueryHierarchyPropertyViewData>();
			// Name must be a plain, readable property: entity references and properties with
			// NoAccess are skipped, and Properties stays untouched when no such property exists.
			EntityPropertyInfo namePropertyInfo = entityPropertyInfoCollector.PublicGetters.Values.FirstOrDefault(
				p => p.NavigationPath == "Name" && !p.IsEntityOrWrapperType && p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess);
			if (namePropertyInfo != null)
			{
				propertyViewDatas.Add(CreateResultSelectProperty(entityPropertyInfoCollector, GetEntityOrDerivedTypeFullName(entityViewData), namePropertyInfo));
			}
			if (propertyViewDatas.Any())
			{
				entityViewData.Properties = new LazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(propertyViewDatas);
			}
		}

		/// <summary>
		/// Loads one node of the filter tree and follows the condition's navigation path one step
		/// per call. For example, a condition with path Owner then Manager and property Name: the
		/// root loads and recurses into its Owner child, that child recurses into its Manager
		/// child, and there the path ends and Name is checked.
		/// </summary>
		private void LoadEntityPropertiesAndRelationsForSelectFilterProperty(IElement elementContext, SelectQueryHierarchyEntityViewData entityViewData, HierarchicalQueryCondition queryCondition, HierarchicalQueryConditionNavigationPath parentNavigationPath, SelectQueryHierarchyPropertiesDialogKind dialogKind)
		{
			IStereoType stereoType = null;
			if (entityViewData.StereoTypeId != null)
			{
				stereoType = _riaSession.QueryEntity<IStereoType>(entityViewData.StereoTypeId);
			}
			var entityPropertyInfoCollector = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(_riaSession, elementContext, entityViewData.EntityOrWrapperTypeFullName, stereoType,
				 _stereoTypeCache, _forbiddenEntityTypes);
			if (stereoType != null)
			{
				entityViewData.StereoTypeId = _riaSession.GetEntityId(stereoType);
			}
			Dictionary<string, EntityPropertyInfo> publicGetters = entityPropertyInfoCollector.PublicGetters;
			Dictionary<string, EntityPropertyInfo> publicCollections = entityPropertyInfoCollector.PublicCollections;
			SetQueryPropertiesAndRelations(elementContext, entityViewData, dialogKind, entityPropertyInfoCollector, publicGetters.Values, publicCollections.Values);
			entityViewData.AreLazyChildrenLoaded = true;
			entityViewData.IsExpanded = true;
			// Without a condition the node is simply unchecked. With one, every node on the path
			// becomes null (neither checked nor unchecked), and only the final property is
			// checked.
			if (queryCondition == null)
			{
				entityViewData.IsChecked = false;
				return;
			}
			else
			{
				entityViewData.IsChecked = null;
				HierarchicalQueryConditionNavigationPath subNavigationPath = null;
				if (parentNavigationPath != null)
				{
					subNavigationPath = parentNavigationPath.ConditionNavigationPath;
				}
				else
				{
					subNavigationPath = queryCondition.ConditionNavigationPath;
				}
				// A null sub-path means this node is the end of the path. The property must match
				// on name and on the kind's text, and only the first match is checked.
				if (subNavigationPath == null)
				{
					foreach (SelectQueryHierarchyPropertyViewData property in entityViewData.Properties.Items)
					{
						if (property.PropertyName == queryCondition.PropertyName)
						{
							if (property.PropertyKind.ToString() == queryCondition.PropertyKind)
							{
								property.IsChecked = true;
								break;
							}
						}
					}
				}
				else
				{
					// If no child node has the next navigation property, the walk stops and no
					// property is checked.
					SelectQueryHierarchyEntityViewData subEntityViewData = entityViewData.SubEntities.Items.FirstOrDefault(e => e.NavigationPath == subNavigationPath.NavigationProperty);
					if (subEntityViewData != null)
					{
						LoadEntityPropertiesAndRelationsForSelectFilterProperty(elementContext, subEntityViewData, queryCondition, subNavigationPath, dialogKind);
					}
				}
			}
		}

		/// <summary>
		/// Builds a node's properties and child nodes from the collector data, dropping NoAccess
		/// entries. Plain properties and calculated properties are listed only outside the
		/// hierarchy dialog. Single references are always listed. Collections are listed only in
		/// the hierarchy and filter dialogs. Hidden references are filtered through
		/// IsHiddenReferenceProperty.
		/// </summary>
		private void SetQueryPropertiesAndRelations(IElement elementContext, SelectQueryHierarchyEntityViewData entityViewData, SelectQueryHierarchyPropertiesDialogKind dialogKind, EntityPropertyInfoCollector entityPropertyInfoCollector, ICollection<EntityPropertyInfo> properties, IEnumerable<EntityPropertyInfo> relations)
		{
			string entityOrWrapperTypeFullName = GetEntityOrDerivedTypeFullName(entityViewData);
			IEnumerable<EntityPropertyInfo> accessableProperties = properties.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
			IEnumerable<EntityPropertyInfo> accessableRelations = relations.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
			List<SelectQueryHierarchyPropertyViewData> queryEntityProperties = null;
			if (dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
			{
				queryEntityProperties = new List<SelectQueryHierarchyPropertyViewData>();
				foreach (EntityPropertyInfo property in accessableProperties.Where(p => !p.IsEntityOrWrapperType))
				{
					queryEntityProperties.Add(CreateResultSelectProperty(entityPropertyInfoCollector, entityOrWrapperTypeFullName, property));
				}
				// Calculated properties are appended after the plain ones, for the effective type
				// of the node.
				AddCalculatedProperties(queryEntityProperties, entityOrWrapperTypeFullName);
			}
			List<SelectQueryHierarchyEntityViewData> entityRelations = new List<SelectQueryHierarchyEntityViewData>();
			foreach (var relation in accessableProperties.Where(p => p.IsEntityOrWrapperType && !IsHiddenReferenceProperty(entityOrWrapperTypeFullName, p, dialogKind)))
			{
				var childEntityRelation = new SelectQueryHierarchyEntityViewData
				{
					EntityIdentifier = Guid.NewGuid().ToString(),
					IsMultiple = false,
					NavigationPath = relation.NavigationPath,
					Properties = new LazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog ? 1 : 0),
					SubEntities = new LazyViewDataCollection<SelectQueryHierarchyEntityViewData>(1),
					IsChecked = false,
					SourceArtifactPropertyName = relation.SourceArtifactPropertyName,
					LocalizationKey = GetLocalizationKey(relation, relation.NavigationPath),
					EntityOrWrapperTypeFullName = EntityPropertyInfoUtil.GetTypeFullName(relation.TypeAsString),
					EntityDescription = relation.PropertyDescription
				};
				// In the hierarchy dialog each child gets its default Name column as it is
				// created, before its stereotype fields are set.
				if (dialogKind == SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
				{
					InitDefaultPropertiesForSelectHierarchyDialog(elementContext, childEntityRelation, null);
				}
				if (relation.StereoTypeId != null)
				{
					IStereoType stereoType = _riaSession.QueryEntity<IStereoType>(relation.StereoTypeId);
					childEntityRelation.StereoTypeName = stereoType.Name;
					childEntityRelation.StereoTypeId = relation.StereoTypeId;
					childEntityRelation.StereoTypeCustomColor = GetEntityCustomColor(elementContext, childEntityRelation.EntityOrWrapperTypeFullName, stereoType);
				}
				else
				{
					childEntityRelation.StereoTypeId = null;
					childEntityRelation.StereoTypeName = null;
					childEntityRelation.StereoTypeCustomColor = GetEntityCustomColor(elementContext, childEntityRelation.EntityOrWrapperTypeFullName, null);
				}
				// CanBeDerived may run a derived-type search, so it is computed per child node
				// here, after the stereotype name is known.
				InitEntityCanBeDerived(dialogKind, childEntityRelation);
				entityRelations.Add(childEntityRelation);
			}
			List<SelectQueryHierarchyEntityViewData> queryEntityCollections = new List<SelectQueryHierarchyEntityViewData>();
			if (dialogKind == SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog || dialogKind == SelectQueryHierarchyPropertiesDialogKind.FilterPropertySelectionDialog)
			{
				foreach (var relation in accessableRelations.Where(p => !IsHiddenReferenceProperty(entityOrWrapperTypeFullName, p, dialogKind)))
				{
					var queryEntityCollection = new SelectQueryHierarchyEntityViewData
					{
						EntityIdentifier = Guid.NewGuid().ToString(),
						IsMultiple = true,
						NavigationPath = relation.NavigationPath,
						Properties = new LazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog ? 1 : 0),
						SubEntities = new LazyViewDataCollection<SelectQueryHierarchyEntityViewData>(1),
						IsChecked = false,
						SourceArtifactPropertyName = relation.SourceArtifactPropertyName,
						LocalizationKey = GetLocalizationKey(relation, relation.NavigationPath),
						EntityOrWrapperTypeFullName = EntityPropertyInfoUtil.GetTypeFullName(relation.TypeAsString),
						EntityDescription = relation.PropertyDescription
					};
					if (dialogKind == SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
					{
						InitDefaultPropertiesForSelectHierarchyDialog(elementContext, queryEntityCollection, null);
					}
					if (relation.StereoTypeId != null)
					{
						IStereoType relationStereoType = _riaSession.QueryEntity<IStereoType>(relation.StereoTypeId);
						queryEntityCollection.StereoTypeName = relationStereoType.Name;
						queryEntityCollection.StereoTypeId = relation.StereoTypeId;
						queryEntityCollection.StereoTypeCustomColor = GetEntityCustomColor(elementContext, queryEntityCollection.EntityOrWrapperTypeFullName, relationStereoType);
					}
					else
					{
						queryEntityCollection.StereoTypeId = null;
						queryEntityCollection.StereoTypeName = null;
						queryEntityCollection.StereoTypeCustomColor = GetEntityCustomColor(elementContext, queryEntityCollection.EntityOrWrapperTypeFullName, null);
					}
					InitEntityCanBeDerived(dialogKind, queryEntityCollection);
					queryEntityCollections.Add(queryEntityCollection);
				}
			}
			// In the hierarchy dialog the node's own property list starts empty and then receives
			// only the default Name column. The collector already loaded for this node is passed
			// on so it is not built again.
			if (queryEntityProperties == null)
			{
				entityViewData.Properties = new LazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(0);
				if (dialogKind == SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
				{
					InitDefaultPropertiesForSelectHierarchyDialog(elementContext, entityViewData, entityPropertyInfoCollector);
				}
			}
			else
			{
				entityViewData.Properties = new LazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(queryEntityProperties);
			}
			// Single references come first, then collections, in the order the collector returned
			// them.
			var relationsAndRelations = new List<SelectQueryHierarchyEntityViewData>();
			if (entityRelations != null)
			{
				relationsAndRelations.AddRange(entityRelations);
			}
			if (queryEntityCollections != null)
			{
				relationsAndRelations.AddRange(queryEntityCollections);
			}
			entityViewData.SubEntities = new LazyViewDataCollection<SelectQueryHierarchyEntityViewData>(relationsAndRelations);
		}

		private void InitQueryJoins(HierarchicalQuery hierarchicalQuery, IElement elementContext, EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache, HierarchicalQueryConfigurationViewData queryConfigurationViewData, 
								IEnumerable<EntityPropertyInfo> accessableProperties,
							   Dictionary<string, List<LocalizationKeyInfo>> localizationKeyInfosByJoinIdentifier, 
							   List<LocalizationKeyInfo> localizationKeyInfos,
							   List<HierarchicalQueryJoinViewData> allJoins)
		{
			// Only the root joins go into QueryJoins. GetQueryJoin adds every join, nested ones
			// too, to allJoins as a flat list for GetQueryProperty to search.
			var queryJoinsViewDatas = new List<HierarchicalQueryJoinViewData>();
			foreach (var queryJoin in hierarchicalQuery.QueryJoins)
			{
				var joinViewData = GetQueryJoin(elementContext, queryJoin, accessableProperties, allJoins, localizationKeyInfos, localizationKeyInfosByJoinIdentifier);
				queryJoinsViewDatas.Add(joinViewData);
			}
			queryConfigurationViewData.QueryJoins = new ViewDataCollection<HierarchicalQueryJoinViewData>(queryJoinsViewDatas);
		}

		private HierarchicalQueryJoinViewData GetQueryJoin(IElement elementContext, HierarchicalQueryJoin hierarchicalQueryJoin, 
			IEnumerable<EntityPropertyInfo> accessableSourceProperties, 
			List<HierarchicalQueryJoinViewData> allJoins, 
			List<LocalizationKeyInfo> parentLocalizationKeyInfos, 
			Dictionary<string, List<LocalizationKeyInfo>> localizationKeyInfosByJoinIdentifier)
		{
			var joinViewData = new HierarchicalQueryJoinViewData();
			joinViewData.EntityId = _riaSession.GetEntityId(hierarchicalQueryJoin);
			joinViewData.NavigationProperty = hierarchicalQueryJoin.NavigationProperty;
			joinViewData.EntityOrWrapperTypeFullName = hierarchicalQueryJoin.EntityOrWrapperTypeFullName;
			if (hierarchicalQueryJoin.ContextStereoType == null)
			{
				joinViewData.ContextStereoTypeId = null;
				joinViewData.ContextStereoTypeName = null;
			}
			else
			{
				joinViewData.ContextStereoTypeId = _riaSession.GetEntityId(hierarchicalQueryJoin.ContextStereoType);
				joinViewData.ContextStereoTypeName = hierarchicalQueryJoin.ContextStereoType.Name;
			}

			joinViewData.DerivedEntityOrWrapperTypeFullName = hierarchicalQueryJoin.DerivedEntityOrWrapperTypeFullName;
			if (hierarchicalQueryJoin.DerivedContextStereoType == null)
			{
				joinViewData.DerivedContextStereoTypeId = null;
				joinViewData.DerivedContextStereoTypeName = null;
			}
			else
			{
				joinViewData.DerivedContextStereoTypeId = _riaSession.GetEntityId(hierarchicalQueryJoin.DerivedContextStereoType);
				joinViewData.DerivedContextStereoTypeName = hierarchicalQueryJoin.DerivedContextStereoType.Name;
			}
			joinViewData.SourceArtifactPropertyName = hierarchicalQueryJoin.SourceArtifactPropertyName;
			// The join identifier is the entity id string. GetQueryProperty later finds joins by
			// parsing this string as a long, so it has to hold the numeric Id.
			joinViewData.QueryJoinIdentifier = joinViewData.EntityId.Id;

			allJoins.Add(joinViewData);
			string entityOrWrapperTypeFullName = hierarchicalQueryJoin.GetEntityOrDerivedTypeFullName();
			IStereoType stereoType = hierarchicalQueryJoin.GetEntityOrDerivedStereoType();
			string stereoTypeName = stereoType?.Name;
			// Looks up the reference that this join navigates on the source type to get its
			// localization key. When it is missing or not accessible, the raw navigation property
			// name is used as the key.
			EntityPropertyInfo accessableProperty = accessableSourceProperties.FirstOrDefault(p => p.IsEntityOrWrapperType && p.NavigationPath == hierarchicalQueryJoin.NavigationProperty);
			// Each join copies its parent's chain and appends itself. For a query on A with join B
			// and nested join C, the chains are [A], [A, B] and [A, B, C], and properties on C
			// receive [A, B, C].
			List<LocalizationKeyInfo> localizationKeyInfos = new List<LocalizationKeyInfo>(parentLocalizationKeyInfos);
			localizationKeyInfos.Add(new LocalizationKeyInfo(accessableProperty != null ? GetLocalizationKey(accessableProperty, accessableProperty.NavigationPath) : hierarchicalQueryJoin.NavigationProperty,
				hierarchicalQueryJoin.NavigationProperty, stereoTypeName));
			localizationKeyInfosByJoinIdentifier.Add(joinViewData.QueryJoinIdentifier, localizationKeyInfos);
			var queryJoinViewDatas = new List<HierarchicalQueryJoinViewData>();
			// A join without children gets an empty collection, and no collector is built for it.
			if (hierarchicalQueryJoin.QueryJoins.Count == 0)
			{
				joinViewData.QueryJoins = new ViewDataCollection<HierarchicalQueryJoinViewData>(queryJoinViewDatas);
				return joinViewData;
			}
			else
			{
				// Child joins are resolved against the accessible properties of this join's
				// effective type, not the source type.
				IEnumerable<EntityPropertyInfo> accessableProperties = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(_riaSession, elementContext, entityOrWrapperTypeFullName, stereoType,
				 _stereoTypeCache, _forbiddenEntityTypes).PublicGetters.Values.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
				foreach (var queryJoin in hierarchicalQueryJoin.QueryJoins)
				{
					var joinViewDataChild = GetQueryJoin(elementContext, queryJoin, accessableProperties, allJoins, localizationKeyInfos, localizationKeyInfosByJoinIdentifier);
					queryJoinViewDatas.Add(joinViewDataChild);
				}

				joinViewData.QueryJoins = new ViewDataCollection<HierarchicalQueryJoinViewData>(queryJoinViewDatas);
				return joinViewData;
			}
		}

		private void InitQueryProperties(HierarchicalQuery hierarchicalQuery, IElement elementContext, HierarchicalQueryConfigurationViewData queryConfigurationViewData,
		                                 EntityPropertyInfoCollector propertyInfoCollector,
		                                 IEnumerable<EntityPropertyInfo> accessableProperties, Dictionary<string, List<LocalizationKeyInfo>> localizationKeyInfosByJoinIdentifier,
		                                 List<HierarchicalQueryJoinViewData> allJoins)
		{
			var queryPropertyViewDatas = new List<HierarchicalQueryPropertyViewData>();
			var propertyInfoCollectorsByJoinId = new Dictionary<long, EntityPropertyInfoCollector>();
			foreach (HierarchicalQueryProperty queryProperty in hierarchicalQuery.QueryProperties)
			{
				HierarchicalQueryPropertyViewData queryPropertyViewData = GetQueryProperty(elementContext, queryProperty, allJoins, localizationKeyInfosByJoinIdentifier,
					 accessableProperties, propertyInfoCollector, propertyInfoCollectorsByJoinId);
				queryPropertyViewDatas.Add(queryPropertyViewData);
			}
			queryConfigurationViewData.QueryProperties = new ViewDataCollection<HierarchicalQueryPropertyViewData>(queryPropertyViewDatas);
		}

		private void InitQueryNavigationInfos(HierarchicalQuery hierarchicalQuery, IElement elementContext, HierarchicalQueryConfigurationViewData queryConfigurationViewData,
		                                      IEnumerable<EntityPropertyInfo> accessableProperties, IEnumerable<EntityPropertyInfo> accessableRelations)
		{
			var queryNavigationInfoViewDatas = new List<HierarchicalQueryNavigationInfoViewData>();
			foreach (HierarchicalQueryNavigationInfo queryNavigationInfo in hierarchicalQuery.QueryNavigationInfos)
			{
				queryNavigationInfoViewDatas.Add(GetNavigationInfo(queryNavigationInfo, accessableProperties, accessableRelations, elementContext));
			}
			queryConfigurationViewData.QueryNavigationInfos = new ViewDataCollection<HierarchicalQueryNavigationInfoViewData>(queryNavigationInfoViewDatas);
		}

		private void InitSubQueries(IElement elementContext, HierarchicalQuery hierarchicalQuery, HierarchicalQueryConfigurationViewData queryConfigurationViewData)
		{
			var subQueryViewDatas = new List<HierarchicalQueryConfigurationViewData>();
			foreach (var subQuery in hierarchicalQuery.SubQueries)
			{
				var subQueryViewData = GetQueryConfiguration(subQuery, elementContext);
				subQueryViewDatas.Add(subQueryViewData);
			}
			queryConfigurationViewData.SubQueries = new ViewDataCollection<HierarchicalQueryConfigurationViewData>(subQueryViewDatas);
		}

		private void InitQueryContextElements(IElement elementContext, HierarchicalQuery hierarchicalQuery, HierarchicalQueryConfigurationViewData queryConfigurationViewData)
		{
			var queryContextElementViewDatas = new List<HierarchicalQueryContextElementViewData>();
			foreach (var queryContextElement in hierarchicalQuery.ContextElements)
			{
				var queryContextElementViewData = InitQueryContextElement(elementContext, queryContextElement);
				queryContextElementViewDatas.Add(queryContextElementViewData);
			}
			queryConfigurationViewData.ContextElements = new ViewDataCollection<HierarchicalQueryContextElementViewData>(queryContextElementViewDatas);
		}

		private HierarchicalQueryContextElementViewData InitQueryContextElement(IElement elementContext, HierarchicalQueryContextElement hierarchicalQueryContextElement)
		{
			var queryContextElementViewData = new HierarchicalQueryContextElementViewData();
			queryContextElementViewData.EntityId = _riaSession.GetEntityId(hierarchicalQueryContextElement);
			queryContextElementViewData.ContextElementName = hierarchicalQueryContextElement.ContextElement.Name;
			queryContextElementViewData.ContextElementId = _riaSession.GetEntityId(hierarchicalQueryContextElement.ContextElement);
			queryContextElementViewData.ContextName = hierarchicalQueryContextElement.ContextElement.GetElementContext(_riaSession, elementContext).Name;
			return queryContextElementViewData;
		}

		private void InitQueryCommandItems(IElement elementContext, HierarchicalQuery hierarchicalQuery, HierarchicalQueryConfigurationViewData queryConfigurationViewData)
		{
			var queryCommandItemViewDatas = new List<QueryCommandItemViewData>();
			foreach (var queryCommandItem in hierarchicalQuery.GetChildQueryCommandItems(_riaSession))
			{
				var queryContextElementViewData = InitQueryCommandItem(elementContext, queryCommandItem);
				queryCommandItemViewDatas.Add(queryContextElementViewData);
			}
			queryConfigurationViewData.CommandItems = new ViewDataCollection<QueryCommandItemViewData>(queryCommandItemViewDatas);
		}

		private QueryCommandItemViewData InitQueryCommandItem(IElement elementContext, QueryCommandItem hierarchicalQueryCommandItem)
		{
			var queryCommandItemViewData = new QueryCommandItemViewData();
			queryCommandItemViewData.EntityId = _riaSession.GetEntityId(hierarchicalQueryCommandItem);
			queryCommandItemViewData.CommandContextElementId = _riaSession.GetEntityId(hierarchicalQueryCommandItem.CommandContextElement);
			queryCommandItemViewData.CommandContextElementName = hierarchicalQueryCommandItem.CommandContextElement.Name;
			queryCommandItemViewData.CommandTypeFullName = hierarchicalQueryCommandItem.CommandTypeFullName;
			queryCommandItemViewData.Name = hierarchicalQueryCommandItem.Name;
			queryCommandItemViewData.StereotypeOfDynamicHierarchicalQuery = hierarchicalQueryCommandItem.StereotypeOfDynamicHierarchicalQuery;

			if(hierarchicalQueryCommandItem.ReferencedForm != null)
			{
				queryCommandItemViewData.ReferencedFormId = hierarchicalQueryCommandItem.ReferencedForm.GetEntityId(_riaSession);
			}

			if (hierarchicalQueryCommandItem.DynamicHierarchicalQuery != null)
			{
				queryCommandItemViewData.DynamicHierarchicalQueryName = hierarchicalQueryCommandItem.Name;

				queryCommandItemViewData.DynamicHierarchicalQueryId = hierarchicalQueryCommandItem.DynamicHierarchicalQuery.GetEntityId(_riaSession);
			}
			
			return queryCommandItemViewData;
		}

		private void InitQueryPatternItems(IElement elementContext, HierarchicalQuery hierarchicalQuery, HierarchicalQueryConfigurationViewData queryConfigurationViewData)
		{
			var queryPatternItemViewDatas = new List<QueryPatternItemViewData>();
			foreach (var queryPatternItem in hierarchicalQuery.GetChildQueryPatternItems(_riaSession))
			{
				var queryPatternItemViewData = InitQueryPatternItem(queryPatternItem);
				queryPatternItemViewDatas.Add(queryPatternItemViewData);
			}
			queryConfigurationViewData.PatternItems = new ViewDataCollection<QueryPatternItemViewData>(queryPatternItemViewDatas);
		}

		private QueryPatternItemViewData InitQueryPatternItem(QueryPatternItem hierarchicalQueryPatternItem)
		{
			return new QueryPatternItemViewData()
			{
				EntityId = _riaSession.GetEntityId(hierarchicalQueryPatternItem),
				PatternContextElementId = _riaSession.GetEntityId(hierarchicalQueryPatternItem.PatternContextElement),
				PatternContextElementName = hierarchicalQueryPatternItem.PatternContextElement.Name,
				ReferencedPatternId = _riaSession.GetEntityId(hierarchicalQueryPatternItem.ReferencedPattern),
				Name = hierarchicalQueryPatternItem.Name
			};
		}

		private HierarchicalQueryNavigationInfoViewData GetNavigationInfo(HierarchicalQueryNavigationInfo hierarchicalQueryNavigationInfo, IEnumerable<EntityPropertyInfo> accessableProperties, IEnumerable<EntityPropertyInfo> accessableRelations, IElement elementContext)
		{
			var queryNavigationInfoViewData = new HierarchicalQueryNavigationInfoViewData
			{
				EntityId = _riaSession.GetEntityId(hierarchicalQueryNavigationInfo),
				NavigationPath = hierarchicalQueryNavigationInfo.NavigationPath,
				SourceArtifactPropertyName = hierarchicalQueryNavigationInfo.SourceArtifactPropertyName,
				QueryIdentifier = hierarchicalQueryNavigationInfo.TargetQuery.Id.ToString(),
				Color = hierarchicalQueryNavigationInfo.Color,
			};

			// Enum values of the navigation's where conditions are refreshed against the target
			// query, not the query that owns the navigation.
			var dataService = new HierarchicalQueryDataService(_riaSession, hierarchicalQueryNavigationInfo.TargetQuery);
			queryNavigationInfoViewData.WhereConditions = dataService.UpdateWhereConditionEnumValues(hierarchicalQueryNavigationInfo.WhereConditions, hierarchicalQueryNavigationInfo.TargetQuery, elementContext);
			
			// Single references are tried first, then collections. Without a match,
			// LocalizationKey stays unset.
			EntityPropertyInfo accessableProperty = accessableProperties.FirstOrDefault(p => p.IsEntityOrWrapperType && p.NavigationPath == hierarchicalQueryNavigationInfo.NavigationPath);
			if (accessableProperty == null)
			{
				accessableProperty = accessableRelations.FirstOrDefault(p => p.NavigationPath == hierarchicalQueryNavigationInfo.NavigationPath);
			}
			if (accessableProperty != null)
			{
				queryNavigationInfoViewData.LocalizationKey = GetLocalizationKey(accessableProperty, accessableProperty.NavigationPath);
			}
			return queryNavigationInfoViewData;
		}

		private SelectQueryHierarchyPropertyViewData CreateResultSelectProperty(
			EntityPropertyInfoCollector entityPropertyInfoCollector, 
			string entityOrWrapperTypeFullName, 
			EntityPropertyInfo property)
		{
			var queryEntityProperty = new SelectQueryHierarchyPropertyViewData();
			queryEntityProperty.PropertyName = property.NavigationPath;
			queryEntityProperty.IsChecked = false;
			queryEntityProperty.PropertyTypeKind = EntityPropertyInfoUtil.GetPropertyTypeKind(entityOrWrapperTypeFullName, property);
			// A property can have an icon when EntityPropertyInfoUtil allows a stereotype icon for
			// it, or when it holds binary or picture data.
			if (EntityPropertyInfoUtil.CanPropertyHaveStereoTypeIcon(entityOrWrapperTypeFullName, property, queryEntityProperty.PropertyTypeKind, entityPropertyInfoCollector))
			{
				queryEntityProperty.CanHaveIcon = true;
			}
			if (queryEntityProperty.PropertyTypeKind == PropertyTypeKind.Binary
			    || queryEntityProperty.PropertyTypeKind == PropertyTypeKind.Picture)
			{
				queryEntityProperty.CanHaveIcon = true;
			}
			queryEntityProperty.LocalizationKey = GetLocalizationKey(property, property.NavigationPath);
			queryEntityProperty.PropertyKind = property.IsUserDefinedProperty ? QueryPropertyKind.USER_DEFINED_PROPERTY : QueryPropertyKind.BUILD_IN_PROPERTY;
			// GetEnumValues also reports the enum type name through its out parameter, and that
			// name is stored next to the values.
			queryEntityProperty.EnumValues = HierarchicalQueryDataService.GetEnumValues(property, out string enumTypeName);
			queryEntityProperty.EnumTypeName = enumTypeName;
			queryEntityProperty.PropertyDescription = property.PropertyDescription;
			return queryEntityProperty;
		}

		private void AddCalculatedProperties(List<SelectQueryHierarchyPropertyViewData> queryEntityProperties, string entityOrWrapperTypeFullName)
		{
			// Types that EntityService does not know get no calculated properties.
			if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityOrWrapperTypeFullName, out Type artifactBaseType))
			{
				return;
			}
#pragma warning disable CS0618
			foreach (ICalculatedQueryProperty calculatedQueryProperty in CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(artifactBaseType))
			{
				//only calculated properties that are available for hierarchical queries
				if (calculatedQueryProperty.IsAvailableInHierarchicalQueries)
				{
					SelectQueryHierarchyPropertyViewData queryEntityProperty = new SelectQueryHierarchyPropertyViewData();

					queryEntityProperty.PropertyName = calculatedQueryProperty.PropertyName;
					queryEntityProperty.CalculatedPropertyFullTypeName = calculatedQueryProperty.GetType().FullName;
					if (calculatedQueryProperty.GenericPropertyTargetType != null)
					{
						queryEntityProperty.CalculatedPropertyGenericPropertyTargetTypeFullTypeName = calculatedQueryProperty.GenericPropertyTargetType.FullName;
					}
					queryEntityProperty.IsChecked = false;
					queryEntityProperty.PropertyTypeKind = calculatedQueryProperty.PropertyTypeKind;
					queryEntityProperty.CanHaveIcon = false;
					queryEntityProperty.LocalizationKey = calculatedQueryProperty.ContextType.FullName.ToLocalizationKey(calculatedQueryProperty.PropertyName);
					queryEntityProperty.PropertyKind = QueryPropertyKind.CALCULATED_PROPERTY;

					// Enum keys are converted from long to their string form, so a source entry 1
					// becomes "1" with the same label.
					Dictionary<long, string> enumValues = calculatedQueryProperty.EnumValues;
					if (enumValues != null)
					{
						queryEntityProperty.EnumValues = new Dictionary<string, string>();
						foreach (var valuePair in enumValues)
						{
							queryEntityProperty.EnumValues.Add(valuePair.Key.ToString(), valuePair.Value);
						}
					}
					queryEntityProperties.Add(queryEntityProperty);
				}
			}
#pragma warning restore CS0618
		}

		private HierarchicalQueryPropertyViewData GetQueryProperty(IElement elementContext, HierarchicalQueryProperty hierarchicalQueryProperty,
			List<HierarchicalQueryJoinViewData> queryJoins, 
			Dictionary<string, List<LocalizationKeyInfo>> localizationKeyInfosByJoinIdentifier, 
			IEnumerable<EntityPropertyInfo> accessableProperties, 
			EntityPropertyInfoCollector queryPropertyInfoCollector, 
			Dictionary<long, EntityPropertyInfoCollector> propertyInfoCollectorsByJoinId)
		{
			var queryPropertyViewData = new HierarchicalQueryPropertyViewData();
			queryPropertyViewData.EntityId = _riaSession.GetEntityId(hierarchicalQueryProperty);
			queryPropertyViewData.PropertyName = hierarchicalQueryProperty.PropertyName;
			queryPropertyViewData.DisplayName = hierarchicalQueryProperty.DisplayName;
			queryPropertyViewData.PropertyKind = hierarchicalQueryProperty.PropertyKind;
			queryPropertyViewData.SortIndex = hierarchicalQueryProperty.SortIndex;
			queryPropertyViewData.SortOrder = hierarchicalQueryProperty.SortOrder;
			queryPropertyViewData.Position = hierarchicalQueryProperty.Position;
			queryPropertyViewData.DateTimeFormat = hierarchicalQueryProperty.DateTimeFormat;
			queryPropertyViewData.CalculatedPropertyFullTypeName = hierarchicalQueryProperty.CalculatedPropertyFullTypeName;
			queryPropertyViewData.LayoutSettings = EntityPropertyInfoUtil.GetLayoutSettingsForProperty(hierarchicalQueryProperty);

			// The type kind and icon check resolve the property through the root collector or
			// through per-join collectors kept in propertyInfoCollectorsByJoinId, which
			// GetQueryProperty calls for this query share.
			queryPropertyViewData.PropertyTypeKind = EntityPropertyInfoUtil.GetPropertyTypeKindForQueryProperty(_riaSession, elementContext, hierarchicalQueryProperty,
				 queryPropertyInfoCollector, propertyInfoCollectorsByJoinId, _stereoTypeCache, _forbiddenEntityTypes);
			// The stereotype-icon check runs only when the property is neither binary nor picture.
			queryPropertyViewData.CanHaveIcon = queryPropertyViewData.PropertyTypeKind == PropertyTypeKind.Binary
				 || queryPropertyViewData.PropertyTypeKind == PropertyTypeKind.Picture
				 || EntityPropertyInfoUtil.CanPropertyHaveStereoTypeIcon(_riaSession, elementContext, hierarchicalQueryProperty, queryPropertyInfoCollector, propertyInfoCollectorsByJoinId, _stereoTypeCache, _forbiddenEntityTypes);
			
			List<LocalizationKeyInfo> localizationKeyInfos = null;
			if (hierarchicalQueryProperty.QueryJoin == null)
			{
				queryPropertyViewData.DeclaringTypeFullName = hierarchicalQueryProperty.HierarchicalQuery.GetEntityOrDerivedTypeFullName();
				queryPropertyViewData.QueryJoinIdentifier = null;
				// Properties without a join use the root chain stored under the empty-string key
				// and are resolved against the root type's accessible properties.
				localizationKeyInfos = localizationKeyInfosByJoinIdentifier[string.Empty];
				EntityPropertyInfo accessableProperty = accessableProperties.FirstOrDefault(p => !p.IsEntityOrWrapperType && p.NavigationPath == hierarchicalQueryProperty.PropertyName);
				if (accessableProperty != null)
				{
					queryPropertyViewData.PropertyLocalizationKey = GetLocalizationKey(accessableProperty, accessableProperty.NavigationPath);
				}
			}
			else
			{
				// Searches the flat list of all joins, at any depth, by parsed numeric id. A
				// property whose join was not converted throws.
				HierarchicalQueryJoinViewData joinViewData = queryJoins.Find(join => long.Parse(join.EntityId.Id) == hierarchicalQueryProperty.QueryJoin.Id);
				if (joinViewData == null)
				{
					throw new Exception("Join could not be found");
				}
				queryPropertyViewData.DeclaringTypeFullName = hierarchicalQueryProperty.QueryJoin.GetEntityOrDerivedTypeFullName();
				queryPropertyViewData.QueryJoinIdentifier = joinViewData.QueryJoinIdentifier;
				localizationKeyInfos = localizationKeyInfosByJoinIdentifier[joinViewData.QueryJoinIdentifier];
				string entityOrWrapperTypeFullName = hierarchicalQueryProperty.QueryJoin.GetEntityOrDerivedTypeFullName();
				IStereoType stereoType = hierarchicalQueryProperty.QueryJoin.GetEntityOrDerivedStereoType();
				// Accessible properties of the join's effective type are fetched again for each
				// property, so the property's localization key comes from the type that declares
				// it.
				IEnumerable<EntityPropertyInfo> childProperties = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(_riaSession, elementContext, entityOrWrapperTypeFullName, stereoType,
				 _stereoTypeCache, _forbiddenEntityTypes).PublicGetters.Values.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();

				EntityPropertyInfo accessableProperty = childProperties.FirstOrDefault(p => !p.IsEntityOrWrapperType && p.NavigationPath == hierarchicalQueryProperty.PropertyName);
				if (accessableProperty != null)
				{
					queryPropertyViewData.PropertyLocalizationKey = GetLocalizationKey(accessableProperty, accessableProperty.NavigationPath);
				}
			}
			queryPropertyViewData.NavigationLocalizationKeys = localizationKeyInfos;

			// For calculated properties, the key from the calculated property type replaces any
			// key found above. If that type cannot be resolved, the earlier value stays.
			if (hierarchicalQueryProperty.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY
			    && !string.IsNullOrWhiteSpace(hierarchicalQueryProperty.CalculatedPropertyFullTypeName))
			{
#pragma warning disable CS0618
				ICalculatedQueryProperty calculatedProperty = EntityPropertyInfoUtil.GetCalculatedColumnProperty(queryPropertyViewData.DeclaringTypeFullName, hierarchicalQueryProperty.CalculatedPropertyFullTypeName);
				if (calculatedProperty != null)
				{
					queryPropertyViewData.PropertyLocalizationKey = calculatedProperty.ContextType.FullName.ToLocalizationKey(calculatedProperty.PropertyName);
				}
#pragma warning restore CS0618
			}
			return queryPropertyViewData;
		}

		private void InitEntityCanBeDerived(SelectQueryHierarchyPropertiesDialogKind dialogKind, SelectQueryHierarchyEntityViewData entityViewData)
		{
			// Three cases: derived nodes never can; dialogs other than the hierarchy, property and
			// filter dialogs never can; otherwise the node can when GetDerivedEntityTypes finds at
			// least one derived type, stopping at the first.
			if (entityViewData.IsDerived)
			{
				//Derived entities cannot be derived
				entityViewData.CanBeDerived = false;
			}
			else if (dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog
				 && dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryPropertySelectionDialog
				 && dialogKind != SelectQueryHierarchyPropertiesDialogKind.FilterPropertySelectionDialog)
			{
				entityViewData.CanBeDerived = false;
			}
			else
			{
				//only query if dialog is displayed
				entityViewData.CanBeDerived = GetDerivedEntityTypes(entityViewData.EntityOrWrapperTypeFullName, entityViewData.StereoTypeName, true).Count > 0;
			}
		}

		/// <summary>
		/// Returns the key of the localization whose property name equals the given one, or an
		/// empty string when there are no localizations or none matches.
		/// </summary>
		private static string GetLocalizationKey(EntityPropertyInfo entityPropertyInfo, string propertyName)
		{
			if (entityPropertyInfo.Localizations == null || entityPropertyInfo.Localizations.Count == 0)
			{
				return string.Empty;
			}
			LocalizationKeyInfo targetInfo = entityPropertyInfo.Localizations.Find(l => l.PropertyName.Equals(propertyName));
			if (targetInfo == null)
			{
				return string.Empty;
			}
			return targetInfo.LocalizationKey;
		}

		/// <summary>
		/// Uses the stereotype's colour when a stereotype is given, or the global default
		/// stereotype of the type when only a type name is given. With neither, it returns null.
		/// Results are cached per stereotype Id.
		/// </summary>
		private long? GetEntityCustomColor(IElement elementContext, string entityOrWrapperTypeFullName, IStereoType contextStereoType)
		{
			if (contextStereoType != null)
			{
				if (_stereoTypeColorByStereoTypeId.TryGetValue(contextStereoType.Id, out long? stereoTypeColor))
				{
					return stereoTypeColor;
				}
				long? customColor = contextStereoType.GetStereoTypeCustomColor(elementContext);
				_stereoTypeColorByStereoTypeId[contextStereoType.Id] = customColor;
				return customColor;
			}
			else if (!string.IsNullOrWhiteSpace(entityOrWrapperTypeFullName))
			{
				return GetDefaultStereoTypeCustomColor(entityOrWrapperTypeFullName, elementContext);
			}
			return null;
		}

		private long? GetDefaultStereoTypeCustomColor(string entityOrWrapperTypeFullName, IElement elementContext)
		{
			IStereoType defaultStereoType = null;
			// The global stereotype lookup is added to the shared cache even when it is null, so a
			// type without a default stereotype is not queried again.
			if (!_stereoTypeCache.TryGetGlobalStereoTypeByTypeFullName(entityOrWrapperTypeFullName, out defaultStereoType))
			{
				defaultStereoType = _riaSession.TryGetGlobalStereoTypeByFullTypeName(entityOrWrapperTypeFullName);
				_stereoTypeCache.AddGlobalStereoTypeByTypeFullName(entityOrWrapperTypeFullName, defaultStereoType);
			}
			if (defaultStereoType == null)
			{
				return null;
			}
			if (_stereoTypeColorByStereoTypeId.TryGetValue(defaultStereoType.Id, out long? defaultStereotypeColor))
			{
				return defaultStereotypeColor;
			}
			long? customColor = defaultStereoType.GetStereoTypeCustomColor(elementContext);
			_stereoTypeColorByStereoTypeId[defaultStereoType.Id] = customColor;
			return customColor;
		}

		private string GetEntityOrDerivedTypeFullName(SelectQueryHierarchyEntityViewData entityViewData)
		{
			if (string.IsNullOrWhiteSpace(entityViewData.DerivedEntityOrWrapperTypeFullName))
			{
				return entityViewData.EntityOrWrapperTypeFullName;
			}
			else
			{
				return entityViewData.DerivedEntityOrWrapperTypeFullName;
			}
		}

		private static bool IsHiddenReferenceProperty(string sourceEntityOrWrapperTypeFullName, EntityPropertyInfo property, SelectQueryHierarchyPropertiesDialogKind dialogKind)
		{
			// Outside the hierarchy dialog nothing is hidden.
			if (dialogKind != SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog)
			{
				return false;
			}
			if (HiddenQueryHierarchyReferenceProperties.Contains(property.NavigationPath))
			{
				return true;
			}
			// StakeholderReqInterestRelationships is shown only for the requirement wrapper type
			// named here, and hidden for every other source type.
			if (property.NavigationPath == "StakeholderReqInterestRelationships"
				 && sourceEntityOrWrapperTypeFullName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Walks up the type chain: the wrapped entity type when a DomainEntityWrapperAttribute
		/// exists, otherwise the base type. It stops with true at the first excluded name, or with
		/// false when the chain ends at a null base.
		/// </summary>
		private bool PreventSuggestionOfNameProperty(Type contextType)
		{
			if (TypesToPreventSuggestionOfNameProperty.Contains(contextType.FullName))
			{
				return true;
			}
			Type baseType;
			if (TryGetDomainEntityWrapperAttribute(contextType, out DomainEntityWrapperAttribute domainEntityWrapperAttribute))
			{
				baseType = domainEntityWrapperAttribute.EntityType;
			}
			else
			{
				baseType = contextType.BaseType;
			}
			if (baseType != null)
			{
				return PreventSuggestionOfNameProperty(baseType);
			}
			return false;
		}

		private EntityId GetEntityOrDerivedStereoTypeId(SelectQueryHierarchyEntityViewData entityViewData)
		{
			if (string.IsNullOrWhiteSpace(entityViewData.DerivedEntityOrWrapperTypeFullName))
			{
				return entityViewData.StereoTypeId;
			}
			else
			{
				return entityViewData.DerivedStereoTypeId;
			}
		}

		/// <summary>
		/// Reads the attribute once per type full name and caches the result, null included. The
		/// return value tells whether an attribute exists.
		/// </summary>
		private bool TryGetDomainEntityWrapperAttribute(Type contextType, out DomainEntityWrapperAttribute domainEntityWrapperAttribute)
		{
			if (_domainEntityWrapperAttribute.TryGetValue(contextType.FullName, out domainEntityWrapperAttribute))
			{
				return domainEntityWrapperAttribute != null;
			}
			domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
			_domainEntityWrapperAttribute[contextType.FullName] = domainEntityWrapperAttribute;
			return domainEntityWrapperAttribute != null;
		}

		private void InitCompositeEntityTypeName(string compositeEntityOrWrapperType, out string entitOrWrapperTypeName, out string stereoTypeName)
		{
			if (!_compositeTypeByType.TryGetValue(compositeEntityOrWrapperType, out CompositeType compositeType))
			{
				// The split parts are used whatever the check returns, and cached under the
				// composite name, so each distinct name is parsed once per instance.
				EntityPropertyInfoUtil.IsCompositeEntityTypeName(compositeEntityOrWrapperType, out string t, out string s);
				compositeType = new CompositeType(t, s);
				_compositeTypeByType[compositeEntityOrWrapperType] = compositeType;

			}
			entitOrWrapperTypeName = compositeType.EntityOrWrapperTypeFullName;
			stereoTypeName = compositeType.StereoTypeName;
		}
	}
}
