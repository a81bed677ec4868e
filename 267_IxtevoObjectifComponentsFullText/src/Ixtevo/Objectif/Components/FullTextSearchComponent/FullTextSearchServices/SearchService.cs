using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.Query;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices
{
	/// <summary>
	/// Service class to execute full text search
	/// </summary>
	public class SearchService : IModelService
	{
		#region Private fields

		/// <summary>
		/// Separator placed between the parts of each hit's qualified technical name.
		/// </summary>
		private const string QualifiedPathSeparator = "/";

		/// <summary>
		/// Element property read for every search hit to fill its Identifier; hits without this
		/// property keep no identifier.
		/// </summary>
		private const string IdentifierPropertyName = "Identifier";

		/// <summary>
		/// Localization keys used as the ValidationFailure message when the selected query or
		/// stereotype cannot be loaded.
		/// </summary>
		private const string FullTextSearchError_NoContextQuery = "FulltextSearch_Query_Empty";
		private const string FullTextSearchError_NoContextStereoType = "FulltextSearch_StereoType_Empty";

		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SearchService));

		/// <summary>
		/// Guards the one-time build of _indexableTables in InitServiceData so concurrent first
		/// searches do not parse the index definitions twice.
		/// </summary>
		private static readonly object InitLock = new object();

		/// <summary>
		/// SQL text built once by the static constructor; it still holds a {0} placeholder that
		/// GetContextNames fills with the active project id.
		/// </summary>
		private static readonly string ContextsQuery;

		/// <summary>
		/// static field to store initialized table indeces
		/// </summary>
		private static Dictionary<Type, IndexableTable> _indexableTables;

		#endregion

		#region Static Constructor

		/// <summary>
		/// Builds a UNION of every organization and every project other than the active one, each
		/// paired with the Name of its IElement row, so search hits can be labelled with the
		/// context they come from.
		/// </summary>
		static SearchService()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(@"SELECT e.[IElementID], e.[Name] FROM [Organization] o JOIN [IElement] e ON e.[IElementID] = o.[OrganizationID]");
			sb.AppendLine(@"UNION");
			sb.AppendLine(@"SELECT e.[IElementID], e.[Name] FROM [PROJECT] p JOIN [IElement] e ON e.[IElementID] = p.[ID] WHERE p.[ID] <> {0}");

			ContextsQuery = sb.ToString();
		}

		#endregion

		#region Service operations

		/// <summary>
		/// Only "ExecuteSearch" is dispatched; any other operation id throws, so the null initial
		/// result is never returned.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if (operationId == "ExecuteSearch")
				result = this.ExecuteSearch(session, contextEntity, inputViewDatas, filter);
			else
				throw new Exception(String.Format("Unknown operation id: {0}", operationId));

			return result;
		}

		/// <summary>
		/// Validation runs in a fixed order: the first input view data must be a
		/// ProjectSearchViewData, the context entity must be a Project and the term must not be
		/// blank. The query instance is resolved before the stereotype because, in query mode, the
		/// stereotype is read from that query's type.
		/// </summary>
		public ViewData ExecuteSearch(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var model = inputViewDatas.FirstOrDefault() as ProjectSearchViewData;
			if (model == null)
				throw new ArgumentException("Search model is not valid.");

			Project activeProject = contextEntity as Project;
			if (activeProject == null)
				throw new Exception("FulltextSearch_OperationOnlyAvailableInProjectContext");

			string searchTerm = model.SearchString;
			if (string.IsNullOrWhiteSpace(searchTerm))
				throw new ArgumentException("FulltextSearch_SearchTerm_Empty");

			// Yields null when no query was selected; GetContextStereoType only reads it in query
			// mode.
			QueryInstance contextQueryInstance = this.GetContextQueryInstance(session, model);
			IStereoType contextStereoType = this.GetContextStereoType(session, model, contextQueryInstance);

			ISession nhibernateSession = session.GetNHibernateSession();
			if (nhibernateSession == null)
				throw new NHibernate.Classic.ValidationFailure("Invalid session state");

			FullTextSearchRequestInfo requestInfo = new FullTextSearchRequestInfo(searchTerm, contextStereoType, contextQueryInstance, model.IsSearchWithQuery, model.CrossProjectSearch);

			// Must run before the private ExecuteSearch, which hands IndexableTables to the
			// executor and, for use cases, checks it in AddUseCaseChildType.
			this.InitServiceData();
			return ExecuteSearch(session, nhibernateSession, activeProject, requestInfo);
		}

		/// <summary>
		/// Without a query, the stereotype is loaded by SelectedStereoTypeId. With a query, the
		/// query type's own ContextStereoType wins, and the global stereotype named by
		/// ContextElementFullName is the fallback. A missing result raises a ValidationFailure with
		/// the stereotype key.
		/// </summary>
		private IStereoType GetContextStereoType(RiaSession session, ProjectSearchViewData projectSearchViewData, QueryInstance contextQueryInstance)
		{
			if (!projectSearchViewData.IsSearchWithQuery)
			{
				return GetContextEntity<IStereoType>(session, projectSearchViewData.SelectedStereoTypeId, FullTextSearchError_NoContextStereoType);
			}

			IStereoType stereoType = contextQueryInstance.QueryType.ContextStereoType != null
				? contextQueryInstance.QueryType.ContextStereoType
				: session.TryGetGlobalStereoTypeByFullTypeName(contextQueryInstance.QueryType.ContextElementFullName);

			if (stereoType == null)
				throw new ValidationFailure(FullTextSearchError_NoContextStereoType);

			return stereoType;
		}

		/// <summary>
		/// A null SelectedQueryId means plain stereotype search and returns null instead of raising
		/// an error.
		/// </summary>
		private QueryInstance GetContextQueryInstance(RiaSession session, ProjectSearchViewData projectSearchViewData)
		{
			if (projectSearchViewData.SelectedQueryId == null)
				return null;

			return GetContextEntity<QueryInstance>(session, projectSearchViewData.SelectedQueryId, FullTextSearchError_NoContextQuery);
		}

		/// <summary>
		/// A null id and an id that loads no entity are treated alike: both raise ValidationFailure
		/// with the given localization key, so callers never receive null.
		/// </summary>
		private TEntityType GetContextEntity<TEntityType>(RiaSession session, EntityId contextEntityId, string errorLocalizationKey) where TEntityType : class
		{
			TEntityType contextEntity = (null != contextEntityId)
				? EntityService.QueryEntity<TEntityType>(session, contextEntityId)
				: null;
			if (contextEntity == null)
				throw new ValidationFailure(errorLocalizationKey);

			return contextEntity;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Classifies the context stereotype by its hierarchy, checking domain elements, then
		/// dependencies, then diagrams. These three search through their base interface and also
		/// resolve a wrapper type. Any other stereotype is mapped straight to an entity class. The
		/// matching executor then runs the query, and the hits are turned into view data, filtered
		/// and enriched.
		/// </summary>
		private SearchResultViewData ExecuteSearch(RiaSession session, ISession nhibernateSession, Project activeProject, FullTextSearchRequestInfo searchRequest)
		{
			Type searchStereotypeClass = null;
			Type searchWrapperClass = null;

			if (IsStereoTypeAssignableFrom<IDomainElement>(session, searchRequest.ContextStereoType))
			{
				searchStereotypeClass = typeof(IDomainElement);
				searchWrapperClass = ResolveWrapperType(searchRequest.ContextStereoType);
			}
			else if (IsStereoTypeAssignableFrom<IDomainDependency>(session, searchRequest.ContextStereoType))
			{
				searchStereotypeClass = typeof(IDomainDependency);
				searchWrapperClass = ResolveWrapperType(searchRequest.ContextStereoType);
			}
			else if (IsStereoTypeAssignableFrom<IAbstractDiagram>(session, searchRequest.ContextStereoType))
			{
				searchStereotypeClass = typeof(IAbstractDiagram);
				searchWrapperClass = ResolveWrapperType(searchRequest.ContextStereoType);
			}
			else
			{
				searchStereotypeClass = ResolveEntityType(searchRequest.ContextStereoType);
			}

			// Only the final else branch can leave this null, when no stereotype up the chain
			// names a known entity type.
			if (searchStereotypeClass == null)
				throw new Exception($"Could not resolve entity type for '{searchRequest.ContextStereoType.Name}' StereoType");

			// The query is scoped by the active project's HierarchicalOwnerId.
			FulltextSearchQuery query = FulltextSearchQuery.Init(nhibernateSession, activeProject.HierarchicalOwnerId, searchRequest);
			Dictionary<string, long> orderData;
			// orderData is filled by the executor and maps entity ids to rank values; it is
			// consulted per hit below.
			IList<IElement> resultItems = GetQueryExecutor(session, searchStereotypeClass, searchWrapperClass, query).ExecuteSearch(nhibernateSession, IndexableTables, query, out orderData);

			var res = new SearchResultViewData
			{
				FoundItems = ViewDataServiceFactory.QueryViewDataCollection<SearchItemViewData>(session, resultItems, QueryStrategy.RecursiveQuery)
			};

			// Lookup from organization or other-project element id to its name; the active project
			// is excluded by ContextsQuery.
			Dictionary<long, string> contextNames = GetContextNames(nhibernateSession, activeProject.Id, resultItems.Count);
			object identifier = null;

			// Iterates a copy of Items so that removing entries from the live collection does not
			// break the loop.
			foreach (SearchItemViewData item in res.FoundItems.Items.ToList())
			{
				// Hits the caller may not read are dropped before any further loading.
				if (!item.EntityId.HasReadAccessKind())
				{
					res.FoundItems.Items.Remove(item);
					continue;
				}

				var element = EntityService.QueryEntity<IElement>(session, item.EntityId);
				// Hits whose element cannot be loaded, or which lie inside a pattern, are removed
				// from the result.
				if(element == null || element.IsInPattern())
				{
					res.FoundItems.Items.Remove(item);
					continue;
				}
				// Rank is only set when the executor reported one for this id; otherwise the view
				// data keeps its default.
				if (orderData.TryGetValue(item.EntityId.Id, out var rank))
				{
					item.Rank = rank;
				}

				// A ContextId matching an organization or another project marks the hit as
				// external and labels it; hits in the active project find no entry and stay
				// internal.
				if (contextNames.TryGetValue(item.EntityId.ContextId, out string contextName))
				{
					item.ContextName = contextName;
					item.IsExternalSearchResult = true;
				}

				if(ElementPropertyValueHelper.TryGetValueFromElementProperty(element, session, IdentifierPropertyName, out identifier))
				{
					item.Identifier = identifier?.ToString();
				}

				item.QualifiedTechnicalName = element.GetQualifiedTechnicalName(QualifiedPathSeparator);
			}

			// Stores the user's last search choices after the search; failures there never affect
			// the returned result.
			TryUpdateProjectSettingsForFullTextSearch(session, activeProject, searchRequest);

			return res;
		}

		/// <summary>
		/// Skips the SQL round trip when there are no hits. Rows whose first value is not a boxed
		/// long, whose second is not a string, or whose id is already present (Add throws) are
		/// silently skipped, so the first row for an id wins.
		/// </summary>
		private Dictionary<long, string> GetContextNames(ISession nhibernateSession, long activeProjectId, long resultCount)
		{
			var res = new Dictionary<long, string>();
			if (resultCount == 0)
				return res;

			string query = string.Format(ContextsQuery, activeProjectId);
			foreach (object[] row in nhibernateSession.CreateSQLQuery(query).List().OfType<object[]>())
			{
				try
				{
					var id = (long)row[0];
					var name = (string)row[1];
					res.Add(id, name);
				}
				catch
				{
					// ignore
				}
			}

			return res;
		}

		/// <summary>
		/// Null until InitServiceData has completed successfully.
		/// </summary>
		internal static Dictionary<Type, IndexableTable> IndexableTables => _indexableTables;

		/// <summary>
		/// Picks the executor from the entity type. Glossary and Mailbox searches target their
		/// GlossaryEntry and Mail items instead, narrowing the query's StereoTypeHierarchyIds to
		/// that item stereotype's hierarchy id. Use cases also pass the hierarchy ids of their
		/// story, flow and step child types. Anything unmatched gets the generic
		/// EntityQueryExecutor.
		/// </summary>
		private EntityQueryExecutor GetQueryExecutor(RiaSession session, Type entityType, Type domainEntityType, FulltextSearchQuery query)
		{
			if (typeof(IDomainElement).IsAssignableFrom(entityType))
			{
				// Domain elements whose resolved wrapper has this exact full name get the
				// test-case executor; every other domain element uses the general one.
				if (domainEntityType.FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
					return new TestCaseQueryExecutor(entityType);
				else
					return new DomainElementQueryExecutor(entityType);
			}
			else if (typeof(IDomainDependency).IsAssignableFrom(entityType))
			{
				return new DomainDependencyQueryExecutor(entityType);
			}
			else if (typeof(IAbstractDiagram).IsAssignableFrom(entityType))
			{
				return new DiagramQueryExecutor(entityType);
			}
			else if (typeof(Glossary).IsAssignableFrom(entityType))
			{
				Type stereoTypeEntryType = typeof(GlossaryEntry);
				IStereoType stereoTypeEntry = session.GetGlobalStereoTypeByType(stereoTypeEntryType);
				query.StereoTypeHierarchyIds = new List<string>() { stereoTypeEntry.HierarchicalSuperStereotypeId };
				return new EntityQueryExecutor(stereoTypeEntryType);
			}
			else if (typeof(Mailbox).IsAssignableFrom(entityType))
			{
				Type stereoTypeMailType = typeof(Mail);
				IStereoType stereoTypeMail = session.GetGlobalStereoTypeByType(stereoTypeMailType);
				query.StereoTypeHierarchyIds = new List<string>() { stereoTypeMail.HierarchicalSuperStereotypeId };
				return new EntityQueryExecutor(stereoTypeMailType);
			}
			else if (typeof(IUseCase).IsAssignableFrom(entityType))
			{
				IDictionary<Type, string> childTypesKeys = new Dictionary<Type, string>();
				AddUseCaseChildType(session, childTypesKeys, typeof(UseCaseStory));
				AddUseCaseChildType(session, childTypesKeys, typeof(UseCaseFlow));
				AddUseCaseChildType(session, childTypesKeys, typeof(UseCaseFlowStep));

				return new UseCaseQueryExecutor(entityType, childTypesKeys);
			}

			return new EntityQueryExecutor(entityType);
		}

		/// <summary>
		/// Appends the hierarchy id of the global stereotype with the given name; an unknown name
		/// adds nothing.
		/// </summary>
		private void AddTestCaseChildType(RiaSession session, IList<string> childStereoTypeRootHierarchies, string childTypeName)
		{
			IStereoType stereoTypeContainer = session.GetGlobalStereoTypeByName(childTypeName);
			if (null == stereoTypeContainer)
				return;

			childStereoTypeRootHierarchies.Add(stereoTypeContainer.HierarchicalSuperStereotypeId);
		}

		/// <summary>
		/// A child type is added only when it has an index table definition and a global
		/// stereotype; adding the same type twice would throw from Dictionary.Add.
		/// </summary>
		private void AddUseCaseChildType(RiaSession session, IDictionary<Type, string> childTypeKeys, Type childTypeName)
		{
			if (!IndexableTables.ContainsKey(childTypeName))
				return;

			IStereoType stereoTypeContainer = session.GetGlobalStereoTypeByType(childTypeName);
			if (null == stereoTypeContainer)
				return;

			childTypeKeys.Add(childTypeName, stereoTypeContainer.HierarchicalSuperStereotypeId);
		}

		/// <summary>
		/// Derivation is tested as a string prefix of the hierarchy ids. For example, a base id
		/// "1.4" matches a checked id "1.4.7", but it would also match "1.40". The method throws
		/// when the base class has no global stereotype.
		/// </summary>
		private bool IsStereoTypeAssignableFrom<TEntityType>(RiaSession session, IStereoType stereoTypeToCheck) where TEntityType: class
		{
			Type baseEntityClassType = typeof(TEntityType);
			IStereoType baseEntityStereoType = session.GetGlobalStereoTypeByType(baseEntityClassType);

			if (baseEntityStereoType == null)
				throw new Exception($"Could not find StereoType for '{baseEntityClassType.FullName}' type.");

			return stereoTypeToCheck.HierarchicalSuperStereotypeId.StartsWith(baseEntityStereoType.HierarchicalSuperStereotypeId);
		}

		/// <summary>
		/// Walks up SuperStereotype until a stereotype names an ObjectiFType and returns null past
		/// the root. Any resolved type implementing IProperty is searched as IClassProperty.
		/// </summary>
		private Type ResolveEntityType(IStereoType contextStereoType)
		{
			if (contextStereoType == null)
			{
				return null;
			}

			if (String.IsNullOrWhiteSpace(contextStereoType.ObjectiFType))
			{
				return ResolveEntityType(contextStereoType.SuperStereotype);
			}

			Type entityType = EntityService.GetKnownEntityTypes().FirstOrDefault(t => t.FullName == contextStereoType.ObjectiFType);

			if (entityType != null && typeof(IProperty).IsAssignableFrom(entityType))
			{
				return typeof(IClassProperty);
			}

			return entityType;
		}

		/// <summary>
		/// Same upward walk as ResolveEntityType, but it matches the name against the known wrapper
		/// types and applies no property mapping.
		/// </summary>
		private Type ResolveWrapperType(IStereoType contextStereoType)
		{
			if (contextStereoType == null)
			{
				return null;
			}

			if (String.IsNullOrWhiteSpace(contextStereoType.ObjectiFType))
			{
				return ResolveWrapperType(contextStereoType.SuperStereotype);
			}

			return EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(t => t.FullName == contextStereoType.ObjectiFType);
		}

		/// <summary>
		/// Double-checked initialization: a lock-free check first, then a re-check under InitLock.
		/// The dictionary is fully built in a local and only then published, so readers never see
		/// it half filled. Any exception leaves the field null, and the next search retries.
		/// </summary>
		private void InitServiceData()
		{
			if (null != IndexableTables)
				return;

			lock (InitLock)
			{
				if (null != _indexableTables)
					return;

				var indexableTables = new Dictionary<Type, IndexableTable>();

				XDocument indexDefinitions = new IndexDefinitionReader().GetIndexDefinitionDocument();
				if (null == indexDefinitions || null == indexDefinitions.Root)
				{
					Logger.ErrorFormat("Index definition file could not be read.");
					throw new Exception("Could not read index definitions");
				}

				IList<Type> entityTypes = EntityService.GetKnownEntityTypes().ToList();
				// Fails when no entity types are known at all, since no definition could then be
				// matched.
				if (!entityTypes.Any())
				{
					Logger.ErrorFormat("Index definition file does not contain any indexes.");
					throw new Exception("Could not resolve index definitions");
				}

				// Each IndexTableElement's entity attribute must equal the full name of a known
				// entity type. An unknown name throws, and a repeated type throws from
				// Dictionary.Add.
				foreach (XElement tableDefinition in indexDefinitions.Root.Elements("IndexTableElement"))
				{
					string entityTypeName = tableDefinition.Attribute("entity").Value;
					Type entityType = entityTypes.FirstOrDefault(t => t.FullName == entityTypeName);
					if (null == entityType)
					{
						Logger.ErrorFormat("Index definition file contains index definition for unknown entity '{0}.", entityTypeName);
						throw new Exception("Could not resolve indexed entity type.");
					}

					indexableTables.Add(entityType, InitTable(tableDefinition));
				}

				_indexableTables = indexableTables;
			}
		}

		/// <summary>
		/// The table attribute must be non-blank, and the element must contain at least one
		/// IndexColumnElement; each column is validated by InitColumn.
		/// </summary>
		private IndexableTable InitTable(XElement tableDefinition)
		{
			string tableName = tableDefinition.Attribute("table").Value;
			if (string.IsNullOrWhiteSpace(tableName))
			{
				Logger.ErrorFormat("Index definition file contains table definition without name.");
				throw new ArgumentException("Table name cannot be empty");
			}

			IList<IndexableColumn> tableColumns = tableDefinition.Elements("IndexColumnElement").Select(c => InitColumn(tableName, c)).ToList();
			if (null == tableColumns || 0 == tableColumns.Count)
			{
				Logger.ErrorFormat("Index definition file contains table '{0}' for which no columns were defined.", tableName);
				throw new ArgumentException("No index column definitions defined");
			}

			var table = new IndexableTable() { TableName = tableName, Columns = tableColumns };
			return table;
		}

		/// <summary>
		/// A column is a file index when a typeColumn attribute is present. That attribute's value
		/// must be non-blank, but only its presence is kept.
		/// </summary>
		private IndexableColumn InitColumn(string parentTable, XElement columnDefinition)
		{
			string columnName = columnDefinition.Attribute("column").Value;
			if (string.IsNullOrWhiteSpace(columnName))
			{
				Logger.ErrorFormat("Index definition file contains empty column definition for table '{0}'.", parentTable);
				throw new ArgumentException("Column name cannot be empty.");
			}

			bool isFileIndex = false;
			XAttribute typeColumn = columnDefinition.Attribute("typeColumn");
			if (typeColumn != null)
			{
				if (string.IsNullOrWhiteSpace(typeColumn.Value))
				{
					Logger.ErrorFormat("Index definition file contains empty type column for column '{0}' in table '{1}'.", columnName, parentTable);
					throw new ArgumentException("Type column name cannot be empty.");
				}

				isFileIndex = true;
			}

			var column = new IndexableColumn() { ColumnName = columnName, IsFileIndex = isFileIndex };
			return column;
		}

		/// <summary>
		/// Loads the user's settings for the active project, creating them if absent, overwrites
		/// the last search choices and saves them. Query mode records only the query uuid.
		/// Stereotype mode records the cross-project flag and the stereotype uuid. Values from the
		/// other mode keep their previous contents. Without a database user nothing is stored, and
		/// any exception is swallowed.
		/// </summary>
		private void TryUpdateProjectSettingsForFullTextSearch(RiaSession session, Project activeProject, FullTextSearchRequestInfo searchRequest)
		{
			var databaseUser = session.GetDatabaseUserOrDefault();

			if (databaseUser == null)
				return;

			try
			{
				var projectSettings = databaseUser.GetProjectSettings(session, activeProject);

				if (projectSettings == null)
				{
					projectSettings = new ProjectSettings(session)
					{
						Name = string.Empty,
						DatabaseUser = databaseUser,
						ProjectUuid = activeProject.Uuid.ToString(),
						StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectSettings))
					};

					// A newly created settings object is saved here and saved again once the
					// search settings are written.
					session.SaveOrUpdate(projectSettings);
				}

				FullTextSearchSettings fullTextSearchSettings = !string.IsNullOrWhiteSpace(projectSettings.FullTextSearchSettings)
					? FullTextSearchSettings.Deserialize(projectSettings.FullTextSearchSettings)
					: null;

				// A blank stored value, or a deserialization that yields null, starts from fresh
				// default settings.
				fullTextSearchSettings = fullTextSearchSettings ?? new FullTextSearchSettings();

				fullTextSearchSettings.IsSearchWithQuery = searchRequest.IsSearchWithQuery;

				if (searchRequest.IsSearchWithQuery)
				{
					fullTextSearchSettings.LastSelectedQueryInstanceUuid = searchRequest.ContextQueryInstance != null
						? searchRequest.ContextQueryInstance.Uuid.ToString()
						: string.Empty;
				}
				else
				{
					fullTextSearchSettings.IsCrossProject = searchRequest.CrossProjectSearch;

					fullTextSearchSettings.LastSelectedStereoTypeUuid = searchRequest.ContextStereoType != null
						? searchRequest.ContextStereoType.Uuid.ToString()
						: string.Empty;
				}

				projectSettings.FullTextSearchSettings = fullTextSearchSettings.Serialize();

				session.SaveOrUpdate(projectSettings);
			}
			catch
			{
				// ignored
			}
		}

		#endregion
	}
}
