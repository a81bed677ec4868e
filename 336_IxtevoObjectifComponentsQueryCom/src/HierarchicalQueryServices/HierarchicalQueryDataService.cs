/*
 * Builds the view data for a hierarchical query as a grid of rows, or as a single row subtree. It
 * loads the root objects either from the query's context elements or from an NHibernate criteria
 * query. It then filters them by pattern, where conditions and hidden state, sorts them, and
 * derives columns, rows and grid flags. Every constructor ends in the one taking the bool flag,
 * which sets the session, query, element context and property resolvers. That constructor also
 * creates empty lookup caches that later steps fill while this instance is in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate;
using NHibernate.Transform;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
	internal partial class HierarchicalQueryDataService
	{
		/// <summary>
		/// Reads the plain-text RTF flag from the query itself and keeps the given context entity,
		/// which the grid later reports as its DynamicQueryContextEntityId when it is not null.
		/// </summary>
		internal HierarchicalQueryDataService(RiaSession session, HierarchicalQuery query, IElement dynamicQueryContextEntity)
			: this(session, query, dynamicQueryContextEntity, query.IsShowRtfAsPlainTextSet())
		{
			DynamicQueryContextEntity = dynamicQueryContextEntity;
		}

		/// <summary>
		/// Lets the caller override the query's plain-text RTF setting while still keeping a
		/// dynamic context entity.
		/// </summary>
		internal HierarchicalQueryDataService(RiaSession session, HierarchicalQuery query, IElement dynamicQueryContextEntity, bool showRtfAsPlainText)
			: this(session, query, showRtfAsPlainText)
		{
			DynamicQueryContextEntity = dynamicQueryContextEntity;
		}

		/// <summary>
		/// Reads the plain-text RTF flag from the query and leaves DynamicQueryContextEntity null,
		/// so the grid reports no dynamic context id.
		/// </summary>
		internal HierarchicalQueryDataService(RiaSession session, HierarchicalQuery query)
			: this(session, query, query.IsShowRtfAsPlainTextSet())
		{
			Session = session;
			HierarchicalQuery = query;

			HierarchicalQueryElementContext = HierarchicalQuery.GetElementContext(session);

			AvailablePropertyResolvers = GetAvailablePropertyResolvers(session);
			ConvertersByUnitType = new Dictionary<Type, IUnitConverter>();

			PropertyInfoCollectorsByQueryId = new Dictionary<long, EntityPropertyInfoCollector>();
			PropertyInfoCollectorsByQueryJoinId = new Dictionary<long, EntityPropertyInfoCollector>();
			PropertyInfosByQueryPropertyId = new Dictionary<long, EntityPropertyInfo>();
			PropertyInfoCollectorCache = new Dictionary<string, EntityPropertyInfoCollector>();
		}

		/// <summary>
		/// Every other constructor ends here. It resolves the query's element context and the
		/// property resolvers once, and starts the converter and property-info caches empty.
		/// </summary>
		internal HierarchicalQueryDataService(RiaSession session, HierarchicalQuery query, bool showRtfAsPlainText)
		{
			Session = session;
			HierarchicalQuery = query;
			ShowRTFAsPlainText = showRtfAsPlainText;

			HierarchicalQueryElementContext = HierarchicalQuery.GetElementContext(session);

			AvailablePropertyResolvers = GetAvailablePropertyResolvers(session);
			ConvertersByUnitType = new Dictionary<Type, IUnitConverter>();

			PropertyInfoCollectorsByQueryId = new Dictionary<long, EntityPropertyInfoCollector>();
			PropertyInfoCollectorsByQueryJoinId = new Dictionary<long, EntityPropertyInfoCollector>();
			PropertyInfosByQueryPropertyId = new Dictionary<long, EntityPropertyInfo>();
			PropertyInfoCollectorCache = new Dictionary<string, EntityPropertyInfoCollector>();
		}

		/// <summary>
		/// Chooses the subtree by comparing ViewDataTypeId with a view data type's full name. A
		/// grid id rebuilds the whole grid for the request. A row id starts an empty row carrying
		/// the requested EntityId, and QueryRowData fills it at depth 0. Any other type id returns
		/// null.
		/// </summary>
		internal ViewData LoadSubTree(SubTreeRequest subTreeRequest, HierarchicalQueryNavigationInfo parentNavigationInfo)
		{
			if (subTreeRequest.ViewDataId.ViewDataTypeId == typeof(HierarchicalQueryGridViewData).FullName)
			{
				return QueryGrid(subTreeRequest);
			}

			if (subTreeRequest.ViewDataId.ViewDataTypeId == typeof(HierarchicalQueryRowViewData).FullName)
			{
				var hierarchicalQueryRowViewData = new HierarchicalQueryRowViewData()
				{
					EntityId = subTreeRequest.ViewDataId.EntityId,
					CellValues = new ViewDataCollection<CellValueViewData>()
				};

				return QueryRowData(hierarchicalQueryRowViewData, parentNavigationInfo, subTreeRequest, 0);
			}

			return null;
		}

		/// <summary>
		/// Works like the request-based overload but passes a depth instead of a request. A grid id
		/// is therefore queried with no SubTreeRequest, and a row is filled up to the given depth.
		/// </summary>
		internal ViewData LoadSubTree(ViewDataId contextViewDataId, int depth, HierarchicalQueryNavigationInfo parentNavigationInfo)
		{
			if (contextViewDataId.ViewDataTypeId == typeof(HierarchicalQueryGridViewData).FullName)
			{
				return QueryGrid(null, depth: depth);
			}

			if (contextViewDataId.ViewDataTypeId == typeof(HierarchicalQueryRowViewData).FullName)
			{
				var hierarchicalQueryRowViewData = new HierarchicalQueryRowViewData()
				{
					EntityId = contextViewDataId.EntityId,
					CellValues = new ViewDataCollection<CellValueViewData>()
				};

				return QueryRowData(hierarchicalQueryRowViewData, parentNavigationInfo, null, depth);
			}

			return null;
		}

		/// <summary>
		/// Each step narrows or orders the previous one's list: root objects, unproxy,
		/// where-condition filter, hidden-element filter, sort. Columns and rows are then built
		/// from the final list, so reordering these steps changes what the grid shows.
		/// </summary>
		internal HierarchicalQueryGridViewData QueryGrid(SubTreeRequest subTreeRequest = null, int depth = 0)
		{
			// Computed once here because the property walks up to the top-level query and checks
			// every context element on each read.
			var isMultiProjectQuery = IsMultiProjectQuery;

			var hierarchicalQueryGridViewData = new HierarchicalQueryGridViewData()
			{
				EntityId = Session.GetEntityId(HierarchicalQuery),
				QueryId = Session.GetEntityId(HierarchicalQuery),
				DynamicQueryContextEntityId = DynamicQueryContextEntity != null ? Session.GetEntityId(DynamicQueryContextEntity) : null,
				Name = HierarchicalQuery.Name,
				ShowMultiLineRTF = HierarchicalQuery.ShowMultiLineRTF,
				ShowRTFAsPlainText = this.ShowRTFAsPlainText,
				DataServiceKind = DataServiceKind.QueryDataService,
				Columns = new ViewDataCollection<ColumnViewData>()
			};

			SetGridSettings(hierarchicalQueryGridViewData, HierarchicalQuery);

			var contextEntityOrWrapperType = GetContextEntityOrWrapperType(HierarchicalQuery.GetEntityOrDerivedTypeFullName());
			var entityOrWrapperTypeIsWrapped = IsEntityWrapperType(contextEntityOrWrapperType);

			var entityStereoType = HierarchicalQuery.GetEntityOrDerivedStereoType();

			List<object> rootObjects;

			// Context elements, when they supply the roots, bypass the criteria query and the
			// pattern filter. The unproxy, filter and sort steps below still apply to them.
			if (!TryGetRootObjectsFromContextElements(HierarchicalQuery, contextEntityOrWrapperType, entityStereoType, out rootObjects))
			{
				var criteria = CreateQueryCriteria(HierarchicalQuery, contextEntityOrWrapperType, entityOrWrapperTypeIsWrapped, entityStereoType);


				// A null criteria yields an empty grid rather than an error.
				if (criteria == null)
				{
					rootObjects = new List<object>();
				}
				else
				{
					// DistinctRootEntityResultTransformer collapses the duplicate root rows that
					// joined criteria can return, so each entity appears once.
					rootObjects = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<object>().ToList();

					if (DoFilterPatternElements(HierarchicalQuery))
					{
						rootObjects = FilterPatternElements(rootObjects);
					}
				}
			}
			rootObjects = rootObjects.Select(o => UnproxyEntity(o, entityOrWrapperTypeIsWrapped, HierarchicalQuery.GetEntityOrDerivedTypeFullName())).ToList();

			var filter = GetFilter(HierarchicalQuery.WhereConditions);
			if (filter != null)
			{
				rootObjects = FilterResultObjects(HierarchicalQuery, rootObjects, filter, new HashSet<string>());
			}

			rootObjects = FilterHiddenElements(rootObjects, true);

			rootObjects = GetSortedResultObjects(HierarchicalQuery, rootObjects);

			var rootObjectContextElements = GetContextElementsOfRootObjects(rootObjects);

			CreateColumns(hierarchicalQueryGridViewData, HierarchicalQuery, false, isMultiProjectQuery, rootObjectContextElements);

			var additionalObservedEntityIds = GetAdditionalObservedEntityIds(HierarchicalQuery);

			// Only a plain full-grid load is parentless. For example, LoadSubTree with a grid id
			// and depth 2 passes no request but depth 2, so isParentLess is false.
			bool isParentLess = subTreeRequest == null && depth <= 0;
			var hierarchicalQueryRowViewDataCollection = QueryRowViewDatas(rootObjects, null, additionalObservedEntityIds, isMultiProjectQuery, isParentLess, subTreeRequest, depth);
			hierarchicalQueryGridViewData.Rows = new ViewDataCollection<HierarchicalQueryRowViewData>(hierarchicalQueryRowViewDataCollection);
			hierarchicalQueryGridViewData.ObservedContextIds = additionalObservedEntityIds.ToList();

			// Collects element types from the whole subquery tree, not just the root query, so a
			// type that only a nested subquery uses still enables calendar export or preview.
			var elementTypesInHierarchy = new HashSet<string>();
			AddElementTypesInHierarchy(elementTypesInHierarchy, HierarchicalQuery);

			hierarchicalQueryGridViewData.IsCalendarExportPossible = GetIsCalendarExportPossible(Session, HierarchicalQuery, elementTypesInHierarchy);
			hierarchicalQueryGridViewData.IsPreviewAllowed = ContainsPreviewRows(elementTypesInHierarchy);

			// With paging off, the default page size is reported as 0.
			if (HierarchicalQuery.IsGridPagingEnabled(out long defaultGridPageSize))
			{
				hierarchicalQueryGridViewData.GridPagingIsEnabled = true;
				hierarchicalQueryGridViewData.GridPagingDefaultSize = defaultGridPageSize;
			}
			else
			{
				hierarchicalQueryGridViewData.GridPagingIsEnabled = false;
				hierarchicalQueryGridViewData.GridPagingDefaultSize = 0;
			}

			return hierarchicalQueryGridViewData;
		}

		/// <summary>
		/// Requires the query's context to be a Project that has ICS file settings with a directory
		/// product set. Only the first settings entry is considered. Activity is checked before
		/// Requirement, so a hierarchy that contains activities returns true whatever the
		/// requirement start-date setting is.
		/// </summary>
		private bool GetIsCalendarExportPossible(RiaSession session, HierarchicalQuery sourceEntity, HashSet<string> elementTypesInHierarchy)
		{
			if (!(sourceEntity?.GetElementContext() is Project project))
			{
				return false;
			}

			var icsFileSettings = project.GetProjectIcsFileSettings(session).FirstOrDefault();

			if (icsFileSettings == null)
			{
				return false;
			}

			if (icsFileSettings.IcsDirectoryProduct == null)
			{
				return false;
			}

			if (elementTypesInHierarchy.Contains("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"))
			{
				return true;
			}

			// Requirements can be exported only when the configured start-date property names a
			// date or date-time property of the requirement stereotype in this project; an empty
			// name disables export.
			if (elementTypesInHierarchy.Contains("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
			{
				// This is a lazy sequence. Because of the && below, it is only enumerated when a
				// start-date property name is configured.
				var validRequirementStartDateProperties =
					session.TryGetGlobalStereoTypeByFullTypeName("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
						.GetContextPropertyTypes(project)
						.Where(pt =>
							pt.Type == PropertyTypeType.PTT_DATEPROPERTY ||
							pt.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
						.Select(pt => pt.Name);

				return !string.IsNullOrEmpty(icsFileSettings.RequirementStartDateProperty) &&
					validRequirementStartDateProperties.Contains(icsFileSettings.RequirementStartDateProperty);
			}

			return false;
		}

		/// <summary>
		/// Preview is allowed when the hierarchy includes file products, documents or the generic
		/// IElement type.
		/// </summary>
		private bool ContainsPreviewRows(HashSet<string> elementTypesInHierarchy)
		{
			if (elementTypesInHierarchy.Contains("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct") ||
				elementTypesInHierarchy.Contains("Ixtevo.Objectif.Components.EntityComponent.Entities.Document"))
			{
				return true;
			}
			
			if (elementTypesInHierarchy.Contains("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A non-blank derived type name replaces the base type name for that query. The method
		/// then recurses into every subquery, and the HashSet drops repeated types.
		/// </summary>
		private void AddElementTypesInHierarchy(HashSet<string> elementsInHierarchy, HierarchicalQuery query)
		{
			if (!string.IsNullOrWhiteSpace(query.DerivedEntityOrWrapperTypeFullName))
			{
				elementsInHierarchy.Add(query.DerivedEntityOrWrapperTypeFullName);
			}
			else
			{
				elementsInHierarchy.Add(query.EntityOrWrapperTypeFullName);
			}

			foreach (var subQuery in query.SubQueries)
			{
				AddElementTypesInHierarchy(elementsInHierarchy, subQuery);
			}
		}

		/// <summary>
		/// Returns each distinct context element once, in order of first appearance. Objects that
		/// are not IElement and elements with no context are skipped. The duplicate check is a
		/// linear List.Contains per object.
		/// </summary>
		private List<IElement> GetContextElementsOfRootObjects(List<object> rootObjects)
		{
			var rootContextElements = new List<IElement>();

			foreach (var resultObject in rootObjects)
			{
				if (!resultObject.TryCastToIElement(out var resultElement))
				{
					continue;
				}

				var contextElement = resultElement.GetElementContext();
				if (contextElement == null)
				{
					continue;
				}

				if (rootContextElements.Contains(contextElement))
				{
					continue;
				}

				rootContextElements.Add(contextElement);
			}

			return rootContextElements;
		}

		/// <summary> Multi project query if query has more than one project in its context chain. </summary>
		private bool IsMultiProjectQuery
		{
			get
			{
				// Only the top-level query's execution kind and context elements decide this, even
				// when the service runs for a subquery.
				var topLevelQuery = HierarchicalQuery;
				while (topLevelQuery.ParentQuery != null)
				{
					topLevelQuery = topLevelQuery.ParentQuery;
				}

				if (topLevelQuery.ExecutionKind == ExecutionKind.LatestProjectBaseline)
				{
					return true;
				}

				var queryProject = topLevelQuery.GetElementContext(Session);

				// A single context element whose context differs from the top-level query's
				// project is enough to make the query multi-project.
				if (topLevelQuery.ContextElements.Any(ce => Session.GetContextOrDefault(ce.ContextElement) != queryProject))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Gathers the entity ids of the query's context elements, command context elements and
		/// pattern context elements. Null entries are skipped and the set removes duplicates.
		/// </summary>
		private HashSet<EntityId> GetAdditionalObservedEntityIds(HierarchicalQuery hierarchicalQuery)
		{
			var observedEntityIds = new HashSet<EntityId>();

			foreach (var hierarchicalQueryContextElement in hierarchicalQuery.ContextElements)
			{
				if (hierarchicalQueryContextElement.ContextElement != null)
				{
					observedEntityIds.Add(hierarchicalQueryContextElement.ContextElement.GetEntityId(Session));
				}
			}
			foreach (var queryCommandItem in hierarchicalQuery.GetQueryCommandItems(Session))
			{
				if (queryCommandItem.CommandContextElement != null)
				{
					observedEntityIds.Add(queryCommandItem.CommandContextElement.GetEntityId(Session));
				}
			}
			foreach (var queryPatternItem in hierarchicalQuery.GetQueryPatternItems(Session))
			{
				if (queryPatternItem.PatternContextElement != null)
				{
					observedEntityIds.Add(queryPatternItem.PatternContextElement.GetEntityId(Session));
				}
			}

			return observedEntityIds;
		}

		/// <summary>
		/// A type-specific sort is used only when the query's entity type matches and every object
		/// has that type. For example, an Activity query whose results include one Project falls
		/// through to the name sort. Null or empty input returns a new empty list.
		/// </summary>
		private List<object> GetSortedResultObjects(HierarchicalQuery query, List<object> resultObjects)
		{
			if (resultObjects == null || resultObjects.Count == 0)
			{
				return new List<object>();
			}

			var entityTypeFullName = query.GetEntityOrDerivedTypeFullName();

			if (entityTypeFullName == typeof(Activity).FullName)
			{
				if (resultObjects.All(o => o is Activity))
				{
					return SortResultActivities(resultObjects.Cast<Activity>());
				}
			}
			if (entityTypeFullName == typeof(Project).FullName)
			{
				if (resultObjects.All(o => o is Project))
				{
					return SortResultProjects(resultObjects.Cast<Project>());
				}
			}
			if (entityTypeFullName == typeof(Organization).FullName)
			{
				if (resultObjects.All(o => o is Organization))
				{
					return SortResultOrganizations(resultObjects.Cast<Organization>());
				}
			}
			if (entityTypeFullName == typeof(ArtifactRelationship).FullName)
			{
				if (resultObjects.All(o => (o as ArtifactRelationship).StereoType.Name == "Test"))
				{
					return SortResultTests(resultObjects.Cast<ArtifactRelationship>());
				}
			}
			if (entityTypeFullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
			{
				// Matching is by runtime type name, so any class named TestCase qualifies.
				if (resultObjects.All(o => o.GetType().Name == "TestCase"))
				{
					return SortResultTests(resultObjects.Cast<AbstractDomainEntityWrapper>());
				}
			}

			return TrySortResultElementsByName(resultObjects);
		}

		/// <summary>
		/// If even one object is not an IElement, the original order is kept and returned as a new
		/// list. Otherwise the objects are ordered by Name.
		/// </summary>
		private List<object> TrySortResultElementsByName(IList<object> resultObjects)
		{
			if (!resultObjects.All(o => o.TryCastToIElement(out var _)))
			{
				return resultObjects.ToList();
			}

			return resultObjects.OrderBy(o => o.CastToIElement().Name).ToList();
		}

		/// <summary>
		/// Orders by the Position domain property, treating a missing element or property as 0, and
		/// then by Name. For example, positions 2, missing and 1 come out in the order missing, 1,
		/// 2.
		/// </summary>
		private List<object> SortResultTests(IEnumerable<AbstractDomainEntityWrapper> resultTestCases)
		{
			return resultTestCases
				.OrderBy(t => (t.GetInstance() as IDomainElement)?.GetDomainProperty("Position")?.ValueAsLong ?? 0)
				.ThenBy(t => (t.GetInstance() as IDomainElement)?.Name)
				.Cast<object>()
				.ToList();
		}

		/// <summary> This is the HierarchicalQuery to start execution from. Subqueries that call the query at the time to load are created from this one. </summary>
		private HierarchicalQuery HierarchicalQuery { get; set; }

		/// <summary> Source of this hierarchical query as context entity. Sometimes required (see Trace Query) </summary>
		private IElement DynamicQueryContextEntity { get; set; }
		
		/// <summary>
		/// Resolved once from the query at construction and not changed afterwards.
		/// </summary>
		private IElement HierarchicalQueryElementContext { get; set; }

		private bool ShowRTFAsPlainText { get; set; }
		private RiaSession Session { get; set; }
		/// <summary>
		/// Filled once at construction from the session.
		/// </summary>
		private IPropertyResolver[] AvailablePropertyResolvers { get; set; }

		/// <summary>
		/// Starts empty, one entry per unit type.
		/// </summary>
		private Dictionary<Type, IUnitConverter> ConvertersByUnitType { get; set; }

		/// <summary>
		/// These start empty and are keyed by query id, query join id, query property id and a
		/// string key. They live as long as this service instance and are not shared with other
		/// instances.
		/// </summary>
		private Dictionary<long, EntityPropertyInfoCollector> PropertyInfoCollectorsByQueryId { get; set; }
		private Dictionary<long, EntityPropertyInfoCollector> PropertyInfoCollectorsByQueryJoinId { get; set; }
		private Dictionary<long, EntityPropertyInfo> PropertyInfosByQueryPropertyId { get; set; }
		private Dictionary<string, EntityPropertyInfoCollector> PropertyInfoCollectorCache { get; set; }

		/// <summary>
		/// This list is static, so all instances share the same four execution kinds.
		/// </summary>
		private static IList<ExecutionKind> AcceptedRootObjectExecutionKinds = new List<ExecutionKind>()
		{
			ExecutionKind.SubQuery,
			ExecutionKind.ClassScope,
			ExecutionKind.DefineFilter,
			ExecutionKind.DefineSortOrder,
		};
	}
}
