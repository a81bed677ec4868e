/*
 * Deletes selected model entities after per-entity permission and type checks, and answers whether
 * elements are referenced from outside their own hierarchy. ExecuteCommand picks one of the two
 * operations by its id. The reference check turns element ids into HierarchicalOwnerId prefixes
 * with a SQL query. It then fills a UNION query, built once at type initialization from the
 * AddReferenceTableQuery calls, whose {0} selects elements under those prefixes and whose {1}
 * keeps only referencing elements outside all of them. Each result row is resolved to an entity
 * type name and filtered through ShouldAddAsReference, which records rejected types in a blacklist
 * owned by the current collection run.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	public class DeleteElementsService : IModelService
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(DeleteElementsService));

		private ILog Logger { get { return _logger; } }

		/// <summary>
		/// Dispatches on an exact, case-sensitive match of operationId; any other id throws, so
		/// callers must use one of the two literal ids.
		/// </summary>
		public ViewData ExecuteCommand(string operationId,
			RiaSession session,
			object contextEntity,
			IEnumerable<ViewData> inputViewDatas,
			IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if (operationId == "DeleteElements")
			{
				result = DeleteElements(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CheckExternalElementReferences")
			{
				result = CheckExternalElementReferences(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return result;
		}

		/// <summary>
		/// All loaded entities are validated before any is deleted, so one entity that fails the
		/// check aborts the whole batch with nothing deleted. Always returns null.
		/// </summary>
		public ViewData DeleteElements(RiaSession session,
			object contextEntity,
			IEnumerable<ViewData> inputViewDatas,
			IEnumerable<Filter> filter)
		{
			var databaseUser = session.GetDatabaseUser();
			// The list is materialized once so that the permission check and the delete loop see
			// the same entity instances. Entries that come back null are treated as already
			// deleted.
			var elementsToDelete = inputViewDatas.Select(cur => session.QueryEntity(cur.EntityId)).ToList();

			string error;
			// The thrown message is the pipe-separated message key built by CanDeleteElements, not
			// readable text.
			if (!CanDeleteElements(session, elementsToDelete, databaseUser, out error))
			{
				throw new Exception(error);
			}

			var hasNulls = false;
			foreach (var entityToDelete in elementsToDelete)
			{
				if (entityToDelete != null)
				{
					session.Delete(entityToDelete);
				}
				else
				{
					hasNulls = true;
				}
			}
			if (hasNulls)
			{
				_logger.Info("One or more selected items have already been deleted.");
			}

			return null;
		}

		/// <summary>
		/// Returns BooleanResult false when no input is an element, when no owner ids are found, or
		/// when either query throws. It returns true only if the collection step found at least one
		/// outside reference.
		/// </summary>
		public ViewData CheckExternalElementReferences(RiaSession session,
	object contextEntity,
	IEnumerable<ViewData> inputViewDatas,
	IEnumerable<Filter> filter)
		{
			var result = new ResultViewData { BooleanResult = false };

			// The {0} slot receives a comma-separated id list. For ids "12", "x" and "40", only
			// ids that parse as long are kept, giving "IN (12,40)", so only digits are inlined
			// into the SQL.
			string hierarchicalIdQuery = "SELECT DISTINCT e.HierarchicalOwnerId FROM " + ElementTableName + " e WHERE e." + ElementTableName + "ID IN ({0})";

			var elementIds = inputViewDatas
				.Where(vd => vd.EntityId?.EntitySuperTypeId == typeof(IElement).FullName)
				.Select(e => e.EntityId.Id).ToList();

			if (elementIds.Count == 0)
			{
				return result;
			}

			var nhSession = session.GetNHibernateSession();

			IList<string> hierarchicalOwnerIds = new List<string>();
			try
			{
				_logger.Info("check external references: query hierarchical ids...");
				hierarchicalOwnerIds = nhSession.CreateSQLQuery(
						string.Format(hierarchicalIdQuery, string.Join(",", elementIds.Where(id => long.TryParse(id, out _))))).List<string>();
				_logger.Info("check external references: query hierarchical ids finished.");

				if (hierarchicalOwnerIds.Count == 0)
				{
					return result;
				}
			}
			catch (Exception e)
			{
				_logger.Error("check external references: query hierarchical ids failed.", e);
				return result;
			}

			try
			{
				_logger.Info("check external references: collect references...");

				IDictionary<long, ReferencingEntityInfo> references = new Dictionary<long, ReferencingEntityInfo>();

				// A limit of 1 suffices for a yes/no answer: the loop stops once more than one
				// reference is collected, so at most two are gathered.
				CollectReferencingEntities(session, references, hierarchicalOwnerIds, 1);

				_logger.Info("check external references: collect references finished.");

				if (references.Count > 0)
				{
					result.BooleanResult = true;
				}
			}
			catch (Exception e)
			{
				_logger.Error("check external references: collect references failed.", e);
			}

			return result;
		}

		/// <summary>
		/// Checks each non-null entity in order and returns false at the first one that produces an
		/// error. Several rules can match the same entity, and each later match overwrites the
		/// message, so the last matching rule's message is reported. An empty list or a list of
		/// only nulls returns true.
		/// </summary>
		private bool CanDeleteElements(RiaSession session, IEnumerable<object> elementsToDelete, DatabaseUser databaseUser, out string error)
		{
			error = string.Empty;

			foreach (var entity in elementsToDelete)
			{
				if (entity != null)
				{
					var entityId = session.GetEntityId(entity);

					if (entityId != null && !entityId.HasDeleteAccessKind())
					{
						error = "_MESSAGE_|InsufficientAccessRightsException";
					}

					if (entity is Project)
					{
						error = "_MESSAGE_|DeleteElementsService_Exception_ProjectCannotBeDeleted";
					}

					if (entity is Organization)
					{
						error = "_MESSAGE_|DeleteElementsService_Exception_OrganizationCannotBeDeleted";
					}

					if (entity is ResourceRequest)
					{
						error = "_MESSAGE_|DeleteElementsService_Exception_ResourceRequestCannotBeDeleted";
					}

					if (entity is ProjectGroup)
					{
						var projectGroup = (ProjectGroup)entity;
						// A ProjectGroup without a project passes this rule. ProjectUser below has
						// no such null guard.
						if (projectGroup.Project != null && !databaseUser.CanEditProjectUsers(projectGroup.Project))
						{
							// Permission failures append the current user's login as an extra
							// pipe-separated argument to the message key.
							error = "_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + databaseUser.Login;
						}
					}

					if (entity is ProjectUser)
					{
						var projectUser = (ProjectUser)entity;
						if (!databaseUser.CanEditProjectUsers(projectUser.Project))
						{
							error = "_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + databaseUser.Login;
						}
					}

					if (entity is User)
					{
						var user = (User)entity;
						if (!databaseUser.CanEditUsers(user.ParentOrganization))
						{
							error = "_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + databaseUser.Login;
						}
					}

					if (entity is DatabaseUser)
					{
						if (!databaseUser.CanEditDatabaseUsers())
						{
							error = "_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + databaseUser.Login;
						}
					}

					if (entity is Profile || entity is FunctionalScope)
					{
						// Profile and FunctionalScope are passed as IElement so admin rights are
						// judged in the context of that element.
						if (!databaseUser.IsAdminInContextOfElement(session,
						  entity as IElement
						  )) { error = "_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + databaseUser.Login; }
					}

					if (!string.IsNullOrEmpty(error))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Public entry point that uses the default limit of 10, so collection stops after 11
		/// distinct references. If the cast to IElement fails, an empty sequence is returned
		/// without querying.
		/// </summary>
		public static IEnumerable<ReferencingEntityInfo> GetReferencingElements(RiaSession session, IElement sourceEntity)
		{
			IDictionary<long, ReferencingEntityInfo> references = new Dictionary<long, ReferencingEntityInfo>();

			if (!sourceEntity.TryCastToIElement(out var source)) return references.Values;

			CollectReferencingEntities(session, references, new List<string>() { source.HierarchicalOwnerId });

			return references.Values;
		}

		/// <summary>
		/// For owner ids "A.1" and "B.2", {0} becomes "e.HierarchicalOwnerId LIKE 'A.1%' OR
		/// e.HierarchicalOwnerId LIKE 'B.2%'". {1} becomes "r.HierarchicalOwnerId NOT LIKE 'A.1%'
		/// AND r.HierarchicalOwnerId NOT LIKE 'B.2%'". Every UNION branch contains its own {1}, and
		/// string.Format fills them all with the same text. Results are added to the caller's
		/// dictionary, keyed by element id.
		/// </summary>
		private static void CollectReferencingEntities(RiaSession session, IDictionary<long, ReferencingEntityInfo> references, IList<string> hierarchicalOwnerIds, long referencesLimit = 10)
		{
			// Lives only for this call. Types rejected once are skipped for later rows without
			// another type lookup.
			var blackListReferenceTypes = new List<string>();
			var nhSession = session.GetNHibernateSession();

			IList<string> condElementsList =
				hierarchicalOwnerIds.Select(s => "e.HierarchicalOwnerId LIKE '" + EscapeSqlLiteral(s) + "%'").ToList();
			IList<string> condReferencesList =
				hierarchicalOwnerIds.Select(s => "r.HierarchicalOwnerId NOT LIKE '" + EscapeSqlLiteral(s) + "%'").ToList();

			var query = string.Format(ReferencesQueryString, string.Join(" OR ", condElementsList),
				string.Join(" AND ", condReferencesList));

			_logger.Info("collecting external references: executing query...");
			var rList = nhSession.CreateSQLQuery(query).List();
			_logger.Info($"collecting external references: executing query finished (results count: {rList.Count}).");

			_logger.Info($"collecting external references: processing results ...");
			// OfType skips any row that is not an object array.
			var results = rList.OfType<object[]>();
			foreach (var result in results)
			{
				try
				{
					// Column order follows c1..c10 from AddReferenceTableQuery: id, name,
					// stereotype name, EntityTypeName, three subtype names from outer joins, then
					// context type name, an always-NULL c9, and the context dependency subtype.
					var refId = (long)result[0];         // refId, Long
					var refName = result[1] as string;   // refName, Text
					var refStereo = result[2] as string; // refStereo, Text
					var refColClass = result[3] as string; // refCollClass, Text
					var c5 = result[4] as string;
					var c6 = result[5] as string;
					var c7 = result[6] as string;

					var c8 = result[7] as string;
					var c9 = result[8] as string;
					var c10 = result[9] as string;

					// The domain element subtype is preferred, then the domain dependency subtype,
					// then the diagram element subtype. Otherwise the entity namespace is
					// prefixed, so EntityTypeName "Foo" becomes EntitiesNamespace + ".Foo".
					if (c5 == null)
						c5 = c6 ?? c7 ?? EntitiesNamespace + "." + refColClass;

					var refEntityTypeFullName = c5;

					// A context type is resolved only when c8 is filled. Because c9 is always NULL
					// in the query, the result is c10 or the namespace plus c8.
					string ctxEntityFullName = !string.IsNullOrWhiteSpace(c8)
						? c9 ?? c10 ?? EntitiesNamespace + "." + c8
						: null;

					TryAddReferencingElement(refId, refName, refStereo,
						refEntityTypeFullName, ctxEntityFullName, references, blackListReferenceTypes);
				}
				catch (Exception e)
				{
					_logger.Error("collecting external references: processing results finished.", e);
				}


				// Checked after every row, including failed ones. Because the test is strictly
				// greater, up to referencesLimit + 1 entries are collected.
				if (references.Count > referencesLimit)
				{
					break;
				}
			}

			_logger.Info($"collecting external references: processing results finished.");
		}

		/// <summary>
		/// Doubles single quotes so a hierarchical id cannot end the SQL string literal it is
		/// placed in.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			return value?.Replace("'", "''");
		}

		/// <summary>
		/// Duplicate ids are ignored first. A context type, when present, is checked only against
		/// the reference-of-element rule. The referencing type itself must be non-null and also
		/// pass the query-access rule.
		/// </summary>
		private static void TryAddReferencingElement(long refId, string refName, string refStereo, string refEntityTypeFullName, string ctxEntityFullName,
			IDictionary<long, ReferencingEntityInfo> references, IList<string> blackListTypes)
		{
			if (references.ContainsKey(refId))
			{
				return;
			}

			if (ctxEntityFullName != null && !ShouldAddAsReference(ctxEntityFullName, false, true, blackListTypes))
			{
				return;
			}

			if (refEntityTypeFullName == null || !ShouldAddAsReference(refEntityTypeFullName, true, true, blackListTypes))
			{
				return;
			}

			references.Add(refId, new ReferencingEntityInfo
			{
				Identifier = refId,
				Name = refName,
				StereoTypeName = refStereo
			});
		}

		/// <summary>
		/// Blank names throw. A blacklisted or unknown type returns false, but an unknown name is
		/// not blacklisted. A type marked IsReferenceOfElement, or one with NoAccess query
		/// restriction when requested, is blacklisted and rejected.
		/// </summary>
		private static bool ShouldAddAsReference(string fullTypeName, bool checkQueryAccessKind, bool checkIsReferenceOfElement, IList<string> blackListTypes)
		{
			if (string.IsNullOrWhiteSpace(fullTypeName))
			{
				throw new ArgumentNullException(nameof(fullTypeName));
			}

			if (blackListTypes.Contains(fullTypeName))
			{
				return false;
			}

			if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(fullTypeName, out var type))
			{
				return false;
			}

			if (checkIsReferenceOfElement && (IsReferenceOfElementAttribute.GetFromType(type) != null))
			{
				blackListTypes.Add(type.FullName);
				return false;
			}

			if (checkQueryAccessKind)
			{
				var queryAccessRestrictionAttribute = QueryAccessRestrictionAttribute.GetFromType(type);
				if (queryAccessRestrictionAttribute != null &&
					queryAccessRestrictionAttribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.NoAccess)
				{
					blackListTypes.Add(type.FullName);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Static initializers run in textual order, so these fields and TempTableName must stay
		/// above ReferencesQueryString. Otherwise they would still be null while the query is
		/// generated.
		/// </summary>
		private static readonly string ElementTableName = nameof(IElement);
		private static readonly string TempTableName = "entitiesToDelete";
		private static readonly string DependsTableName = nameof(IDependsRelationship);
		private static readonly string EntitiesNamespace = typeof(IElement).Namespace;

		#region References query

		/// <summary>
		/// Built once per type. The string still holds the {0} and {1} placeholders that
		/// CollectReferencingEntities fills.
		/// </summary>
		private static readonly string ReferencesQueryString = GenerateReferencesQueryString();

		/// <summary>
		/// Produces a CTE named by TempTableName with the ids of elements matching {0}, followed by
		/// one SELECT per reference table joined with UNION. UNION drops duplicate rows, and every
		/// branch yields the same ten columns.
		/// </summary>
		private static string GenerateReferencesQueryString()
		{
			IList<string> refTableQueryList = new List<string>();
			AddReferenceTableQuery(refTableQueryList, DependsTableName, "IDependsRelationshipID", "ServerElementID", "ClientElementID", false, true);
			// For the element table itself, r is the table row, so an element whose
			// ReferencedElementID points into the set is reported directly.
			AddReferenceTableQuery(refTableQueryList, ElementTableName, ElementTableName + "ID", "ReferencedElementID", null, false, true);
			AddReferenceTableQuery(refTableQueryList, "IProperty", "IPropertyID", "ValueAsReferenceID", "ParentID", false, true);
			AddReferenceTableQuery(refTableQueryList, "IDomainElementProperty", "IDomainElementPropertyID", "ValueAsReferenceID", "DomainElementID", false, true);
			// Owner reference without outer joins: the control flow row's element is found by its
			// ID, and its owner is reported.
			AddReferenceTableQuery(refTableQueryList, "CONTROLFLOW", "ID", "SOURCEACTIVITY", null, true, false);
			AddReferenceTableQuery(refTableQueryList, "QueryInstance", "QueryInstanceID", "QueryTypeID");
			AddReferenceTableQuery(refTableQueryList, "QueryType", "QueryTypeID", "DetailQueryTypeID");
			AddReferenceTableQuery(refTableQueryList, "IMethod", "IMethodID", "ReturnTypeID");
			AddReferenceTableQuery(refTableQueryList, "IParameter", "IParameterID", "TypeID", null, true);
			AddReferenceTableQuery(refTableQueryList, "IAttribute", "IAttributeID", "TypeID");
			AddReferenceTableQuery(refTableQueryList, "IAggregation", "IAggregationID", "PartID", "ContainerID");
			// Associations are registered in both directions, so a reference through either end is
			// reported with the class on the other end.
			AddReferenceTableQuery(refTableQueryList, "IAssociation", "IAssociationID", "SecondClassID", "FirstClassID");
			AddReferenceTableQuery(refTableQueryList, "IAssociation", "IAssociationID", "FirstClassID", "SecondClassID");
			AddReferenceTableQuery(refTableQueryList, "IGeneralisation", "IGeneralisationID", "SuperClassID", null, true);
			AddReferenceTableQuery(refTableQueryList, "IActorGeneralization", "IActorGeneralizationID", "GeneralizedActorID", null, true);
			AddReferenceTableQuery(refTableQueryList, "ICommunicatesRelationship", "ICommunicatesRelationshipID", "UseCaseID", null, true);
			AddReferenceTableQuery(refTableQueryList, "IUsesRelationship", "IUsesRelationshipID", "IncludedUseCaseID", null, true);
			AddReferenceTableQuery(refTableQueryList, "IUseCaseGeneralization", "IUseCaseGeneralizationID", "GeneralizedUseCaseID", null, true);
			AddReferenceTableQuery(refTableQueryList, "IExtendsRelationship", "IExtendsRelationshipID", "ExtendedUseCaseID", null, true);

			var sb = new StringBuilder();
			sb.AppendLine("WITH " + TempTableName + " (id) AS");
			sb.AppendLine("(");
			sb.AppendLine("SELECT e.[IElementID] FROM [IElement] e WHERE");
			sb.AppendLine("{0}");
			sb.AppendLine(")");
			sb.AppendLine(string.Join(Environment.NewLine + "UNION" + Environment.NewLine, refTableQueryList));
			return sb.ToString();
		}

		/// <summary>
		/// Builds one of three SELECT shapes. The element table is read directly as r. An owner
		/// reference takes the row's own element e and reports e's owner as r. Any other table
		/// joins r on elementTableJoinKey, or on the primary key when that is null. For example, an
		/// IProperty row whose ValueAsReferenceID is in the set reports the element with id
		/// ParentID.
		/// </summary>
		private static void AddReferenceTableQuery(IList<string> referenceTableQueries, string tableName, string primaryKeyName, string foreignKeyName, string elementTableJoinKey = null, bool isOwnerReference = false, bool appendReferenceDomainOuterJoin = false)
		{
			var isElement = (tableName == ElementTableName);
			var isDependsOwner = (tableName == DependsTableName && isOwnerReference);
			var sb = new StringBuilder();

			var sourceTableAlias = isElement ? "r" : "ctx";

			// When no outer join is added, NULL placeholders keep the column count equal to the
			// other UNION branches.
			var appendReferenceDomainQueryPart = appendReferenceDomainOuterJoin ? "de.[SubtypeName] AS c5, dd.[SubtypeName] AS c6, diag_e.[SubtypeName] AS c7" : "NULL AS c5, NULL AS c6, null AS c7";
			// Context columns are filled only for the depends table used as an owner reference.
			// The context type name comes from e.EntityTypeName.
			var appendOwnerContextQueryPart = isDependsOwner ? "e.EntityTypeName as c8, NULL AS c9, cdd.[SubtypeName] AS c10" : "NULL AS c8, NULL AS c9, NULL AS c10";

			sb.AppendLine("SELECT r.[" + ElementTableName + "ID] AS c1, r.[Name] AS c2, s.[Name] AS c3, r.[EntityTypeName] AS c4, " + appendReferenceDomainQueryPart + ", " + appendOwnerContextQueryPart);
			sb.AppendLine("FROM [" + tableName + "] " + sourceTableAlias);

			// The inner join keeps only rows whose foreign key points at an element in the CTE
			// set.
			sb.AppendLine("JOIN " + TempTableName + " etd ON etd.id = " + sourceTableAlias + ".[" + foreignKeyName + "]");

			if (isElement)
			{
				sb.AppendLine("JOIN [IStereoType] s ON " + sourceTableAlias + ".[StereoTypeID] = s.[IStereoTypeID]");
			}
			else if (isOwnerReference)
			{
				sb.AppendLine("JOIN [IElement] e ON e.[" + ElementTableName + "ID] = ctx.[" + primaryKeyName + "]");
				sb.AppendLine("JOIN [IElement] r ON r.[" + ElementTableName + "ID] = e.[OwnerID]");
				sb.AppendLine("JOIN [IStereoType] s ON r.[StereoTypeID] = s.[IStereoTypeID]");
			}
			else
			{
				sb.AppendLine("JOIN [IElement] r ON r.[" + ElementTableName + "ID] = ctx.[" + (elementTableJoinKey ?? primaryKeyName) + "]");
				sb.AppendLine("JOIN [IStereoType] s ON r.[StereoTypeID] = s.[IStereoTypeID]");
			}

			if (appendReferenceDomainOuterJoin)
			{
				sb.AppendLine("LEFT OUTER JOIN IDomainElement de ON r.[" + ElementTableName + "ID] = de.IDomainElementID");
				sb.AppendLine("LEFT OUTER JOIN IDomainDependency dd ON r.[" + ElementTableName + "ID] = dd.IDomainDependencyID");
				sb.AppendLine("LEFT OUTER JOIN IAbstractDiagram ad ON r.[" + ElementTableName + "ID] = ad.IAbstractDiagramID");
				sb.AppendLine("LEFT OUTER JOIN IDiagramElement diag_e ON diag_e.[IDiagramElementID] = ad.IAbstractDiagramID");
			}

			if (isDependsOwner)
			{
				sb.AppendLine("LEFT OUTER JOIN IDomainDependency cdd ON e.[" + ElementTableName + "ID] = cdd.IDomainDependencyID");
			}

			sb.AppendLine("WHERE");
			// The {1} slot is filled with the NOT LIKE conditions on r, which drop references
			// coming from inside the selected hierarchies.
			sb.AppendLine("{1}");

			referenceTableQueries.Add(sb.ToString());
		}
		#endregion References query
	}
}
