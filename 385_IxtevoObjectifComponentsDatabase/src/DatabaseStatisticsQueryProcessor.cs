/*
 * Builds T-SQL statistics queries over the element tables and runs them against SQL Server,
 * returning per-project counts, project lists, stereotype lists and single scalar values. Each
 * public Execute method passes three things to the logging ExecuteQuery: a description, a delegate
 * that builds the SQL text, and a row-mapping function. That method times the run and calls the
 * connection-owning ExecuteQuery, which in turn calls ExecuteReaderQuery to map every row. Most
 * counting queries begin with a batch that fills a table variable with project ids and
 * hierarchical ids, then match entities to projects by prefix on HierarchicalOwnerId and group by
 * the project's hierarchical id. Every call opens and closes its own connection, so the instance
 * keeps nothing but the connection string.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
   internal class DatabaseStatisticsQueryProcessor
   {
      /// <summary>
      /// Set only by the constructor; each query opens a fresh SqlConnection from it and disposes
      /// it when that query finishes.
      /// </summary>
      private string _connectionString;

      /// <summary>
      /// Column of the project table variable that is selected, grouped and ordered by in entity
      /// queries; the readers take it as column 0 and read it as a string into ProjectHid.
      /// </summary>
      private const string SelectProjectColumnForEntity = "Hid";
      /// <summary>
      /// Same column as above, used by the revision queries; both names point at the Hid column
      /// declared in the table variable.
      /// </summary>
      private const string SelectProjectColumnForRevision = "Hid";

      /// <summary>
      /// T-SQL table variable filled by the Append...QueryFunction methods. A table variable lives
      /// only for one batch, so its DECLARE and INSERT must be sent in the same command text as the
      /// SELECT that joins it.
      /// </summary>
      private const string ProjectJoinSourceName = "@projects";

      /// <summary>
      /// Used only by the logging ExecuteQuery, to record when a described query starts and how
      /// many milliseconds it took.
      /// </summary>
      private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DatabaseStatisticsQueryProcessor));

      public DatabaseStatisticsQueryProcessor(string connectionString)
      {
         _connectionString = connectionString;
      }

      /// <summary>
      /// Counts distinct IElement rows per project. With no derived table, every element whose
      /// HierarchicalOwnerId starts with a project's Hid is counted under that project.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteElementEntityCountPerProject()
      {
         string queryDescription = GetEntityCountPerProjectQueryDescription("element");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildElementEntityCountQuery(), GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// No derived table is passed, so the grouping column becomes e.EntityTypeName. Each row is
      /// Hid, type name and a count that is not DISTINCT.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult> ExecuteElementEntityWithTypeCountPerProject()
      {
         string queryDescription = GetEntityCountWithTypePerProjectQueryDescription("element");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult>(queryDescription, () =>
            BuildElementEntityWithTypeCountQuery("EntityTypeName"), GetEntityWithTypePerProjectCountResultFromReader);
      }

      /// <summary>
      /// Counts IProperty rows whose ParentID equals the IElementID of an element that falls under
      /// the project.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecutePropertyCountPerProject()
      {
         string queryDescription = GetPropertyCountPerProjectQueryDescription("user defined");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildPropertyQuery("IProperty", "ParentID"),
            GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Restricts elements to those that also have an IDomainElement row joined on
      /// IDomainElementID. It groups by d.SubtypeName instead of the element's entity type.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult> ExecuteDomainElementEntityWithTypeCountPerProject()
      {
         string queryDescription = GetEntityCountWithTypePerProjectQueryDescription("domain element");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult>(queryDescription, () =>
                  BuildElementEntityWithTypeCountQuery("SubtypeName", "IDomainElement"),
                  GetEntityWithTypePerProjectCountResultFromReader);
      }


      /// <summary>
      /// Counts IDomainElementProperty rows linked by DomainElementID to elements that have an
      /// IDomainElement row.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteDomainElementPropertyCountPerProject()
      {
         string queryDescription = GetPropertyCountPerProjectQueryDescription("domain element");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildPropertyQuery("IDomainElementProperty", "DomainElementID", "IDomainElement"), GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Same shape as the domain element query, but restricted through IDomainDependency and
      /// grouped by its SubtypeName.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult> ExecuteDomainDependencyEntityWithTypeCountPerProject()
      {
         string queryDescription = GetEntityCountWithTypePerProjectQueryDescription("domain dependency");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult>(queryDescription, () =>
                  BuildElementEntityWithTypeCountQuery("SubtypeName", "IDomainDependency"),
                  GetEntityWithTypePerProjectCountResultFromReader);
      }

      /// <summary>
      /// Counts IDomainDependencyProperty rows linked by DomainDependencyId to elements that have
      /// an IDomainDependency row.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteDomainDependencyPropertyCountPerProject()
      {
         string queryDescription = GetPropertyCountPerProjectQueryDescription("domain dependency");
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildPropertyQuery("IDomainDependencyProperty", "DomainDependencyId", "IDomainDependency"),
            GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Revision variant. Projects come from IElementRevision rows with EntityTypeName 'Project',
      /// and the query counts distinct IElementRevisionID values per project Hid.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteElementRevisionEntityCountPerProject()
      {
         string queryDescription = GetEntityCountPerProjectQueryDescription("element", true);
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildElementRevisionEntityCountQuery(),
            GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Counts IPropertyRevision rows per project, built on the revision project batch and the
      /// IElementRevision table.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecutePropertyRevisionCountPerProject()
      {
         string queryDescription = GetPropertyCountPerProjectQueryDescription("user defined", true);
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
             BuildPropertyRevisionQuery("IPropertyRevision", "ParentID"),
            GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Property revisions of domain elements; element revisions are restricted to those with an
      /// IDomainElementRevision row.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteDomainElementPropertyRevisionCountPerProject()
      {
         string queryDescription = GetPropertyCountPerProjectQueryDescription("domain element", true);
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildPropertyRevisionQuery("IDomainElementPropertyRevision", "DomainElementID", "IDomainElementRevision"),
            GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Counts element revisions that also have an IDomainElementRevision row, matched on
      /// IDomainElementRevisionID.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteDomainElementRevisionEntityCountPerProject()
      {
         string queryDescription = GetEntityCountPerProjectQueryDescription("domain element", true);
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
                 BuildElementRevisionEntityCountQuery("IDomainElementRevision"),
                 GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Property revisions of domain dependencies, restricted through IDomainDependencyRevision
      /// and linked by DomainDependencyId.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteDomainDependencyPropertyRevisionCountPerProject()
      {
         string queryDescription = GetPropertyCountPerProjectQueryDescription("domain dependency", true);
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
            BuildPropertyRevisionQuery("IDomainDependencyPropertyRevision", "DomainDependencyId", "IDomainDependencyRevision"),
            GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Counts element revisions that also have an IDomainDependencyRevision row.
      /// </summary>
      public IList<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult> ExecuteDomainDependencyRevisionEntityCountPerProject()
      {
         string queryDescription = GetEntityCountPerProjectQueryDescription("domain dependency", true);
         return ExecuteQuery<DatabaseStatisticsQueryObjects.EntityCountPerProjectResult>(queryDescription, () =>
                  BuildElementRevisionEntityCountQuery("IDomainDependencyRevision"),
                  GetEntityCountPerProjectFromReader);
      }

      /// <summary>
      /// Text used only for logging. For example, ("domain element", true) gives "Count of domain
      /// element property revisions per project in database".
      /// </summary>
      private string GetPropertyCountPerProjectQueryDescription(string propertyKind, bool isRevision = false)
      {
         string entityType = isRevision ? "property revisions" : "properties";
         return $"Count of {propertyKind} {entityType} per project in database";
      }

      /// <summary>
      /// For example, ("element", true) gives "Count of element entity revisions per project in
      /// database", and the default gives "... element entities ...".
      /// </summary>
      private string GetEntityCountPerProjectQueryDescription(string entityType, bool isRevision = false)
      {
         string entitiesMode = isRevision ? "entity revisions" : "entities";
         return $"Count of {entityType} {entitiesMode} per project in database";
      }

      private string GetEntityCountWithTypePerProjectQueryDescription(string entityType)
      {
         return $"Count of {entityType} entities with type per project in database";
      }

      /// <summary>
      /// Executes the project query.
      /// </summary>
      /// <param name="isRevision">If set to <c>true</c> is revision.</param>
      public IList<DatabaseStatisticsQueryObjects.ProjectQueryResult> ExecuteProjectQuery(bool isRevision = false)
      {
         // The same isRevision flag selects both the description and the SQL. The reader is shared
         // because both SQL forms return the same five columns in the same order.
         return ExecuteQuery<DatabaseStatisticsQueryObjects.ProjectQueryResult>(GetProjectQueryDescription(isRevision),
            () => GetProjectQuery(isRevision), GetProjectQueryResultFromReader);
      }

      /// <summary>
      /// Trace for false: FROM PROJECT p JOIN IElement e ON e.IElementID = p.ID. For true: FROM
      /// ProjectRevision p JOIN IElementRevision e ON e.IElementRevisionID = p.ProjectRevisionID.
      /// The select list does not change between the two.
      /// </summary>
      private string GetProjectQuery(bool isRevision = false)
      {
         string revisionWord = isRevision ? "Revision" : string.Empty;
         string projectTable = isRevision ? "Project" : "PROJECT";
         string projectWord = isRevision ? $"{projectTable}{revisionWord}ID" : "ID";

         StringBuilder queryBuilder = new StringBuilder();
         // Column order must match the ordinals read in GetProjectQueryResultFromReader: id 0,
         // name 1, uuid 2, owner id 3, kind 4.
         queryBuilder.AppendLine("SELECT e.IElementID, e.Name, e.Uuid, e.HierarchicalOwnerId, p.ProjectKind");
         queryBuilder.AppendLine($"FROM {projectTable}{revisionWord} p");
         queryBuilder.AppendLine($"JOIN IElement{revisionWord} e");
         queryBuilder.AppendLine($"ON e.IElement{revisionWord}ID = p.{projectWord}");

         return queryBuilder.ToString();
      }

      private string GetProjectQueryDescription(bool isRevision = false)
      {
         string entityType = isRevision ? "revisions" : "entities";
         return $"Collect project {entityType} in database";
      }

      /// <summary>
      /// Maps by ordinal. GetString and GetGuid throw on a NULL column, so Name, Uuid and
      /// HierarchicalOwnerId must be non-null. ProjectKind goes through SafeGetProjectKind, which
      /// tolerates failures.
      /// </summary>
      private DatabaseStatisticsQueryObjects.ProjectQueryResult GetProjectQueryResultFromReader(SqlDataReader sqlDataReader)
      {
         return new DatabaseStatisticsQueryObjects.ProjectQueryResult
         {
            Id = GetKey(sqlDataReader, 0),
            Name = sqlDataReader.GetString(1),
            Uuid = sqlDataReader.GetGuid(2),
            HierarchicalOwnerId = sqlDataReader.GetString(3),
            ProjectKind = SafeGetProjectKind(sqlDataReader, 4)
         };
      }

      /// <summary>
      /// Executes the 'is auto close' query.
      /// </summary>
      /// <param name="databaseName">Name of the database.</param>
      /// <returns></returns>
      public Boolean QueryIsAutoClose(String databaseName)
      {
         // Single quotes in the name are doubled so the name stays inside the string literal. The
         // scalar is unboxed as Int32, and any value above zero means auto close is on.
         return ExecuteScalarQuery<Int32>(
                $"SELECT DATABASEPROPERTY('{databaseName?.Replace("'", "''")}', 'IsAutoClose')") > 0;
      }

      /// <summary>
      /// Executes the query for counting objects in the specified table name.
      /// </summary>
      /// <param name="tableName">Name of the table.</param>
      /// <returns></returns>
      public Int32 QueryCountOfItems(String tableName)
      {
         // The table name is placed directly into the statement, so it must be an identifier that
         // is valid in a FROM clause. COUNT(*) returns int, which matches the Int32 unboxing in
         // ExecuteScalarQuery.
         return ExecuteScalarQuery<Int32>($"SELECT COUNT(*) FROM {tableName}");
      }

      /// <summary>
      /// Executes the query for collecting StereoTypes per project.
      /// </summary>
      /// <returns></returns>
      public IList<DatabaseStatisticsQueryObjects.StereoTypePerProjectResult> ExecuteStereoTypePerProjectQuery()
      {
         // Passes method groups instead of lambdas, because the builder needs no arguments.
         return ExecuteQuery<DatabaseStatisticsQueryObjects.StereoTypePerProjectResult>(GetStereoTypePerProjectQueryDescription(), GetStereoTypePerProjectQuery, GetStereoTypePerProjectFromReader);
      }

      /// <summary>
      /// Returns one row per stereotype and project that can see it, ordered by project Hid and
      /// then by stereotype name.
      /// </summary>
      private string GetStereoTypePerProjectQuery()
      {
         StringBuilder queryBuilder = new StringBuilder();
         AppendProjectQueryFunction(queryBuilder);

         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForEntity}, st.IStereoTypeID StereoTypeId, st.Name StereoTypeName, st.SuperStereotypeID ParentStereoTypeId");
         queryBuilder.AppendLine($"FROM IStereoType st");
         // A stereotype with neither an organization parent nor a project parent matches every
         // project, so it appears once per project. A project-owned stereotype matches only the
         // project whose ProjectId equals ParentAsProjectID.
         queryBuilder.AppendLine($"JOIN {ProjectJoinSourceName} p ON (st.ParentAsOrganizationID IS NULL AND st.ParentAsProjectID IS NULL) OR st.ParentAsProjectID = p.ProjectId");
         queryBuilder.AppendLine($"ORDER BY p.{SelectProjectColumnForEntity}, st.Name");

         return queryBuilder.ToString();
      }

      private string GetStereoTypePerProjectQueryDescription()
      {
         return $"Collect stereotypes per project in database";
      }

      /// <summary>
      /// Column 3 may be NULL when a stereotype has no super stereotype. IsDBNull is checked first
      /// so that SuperStereoTypeId stays null instead of throwing.
      /// </summary>
      private DatabaseStatisticsQueryObjects.StereoTypePerProjectResult GetStereoTypePerProjectFromReader(SqlDataReader sqlDataReader)
      {
         return new DatabaseStatisticsQueryObjects.StereoTypePerProjectResult
         {
            ProjectHid = sqlDataReader.GetString(0),
            Id = GetKey(sqlDataReader, 1),
            Name = sqlDataReader.GetString(2),
            SuperStereoTypeId = sqlDataReader.IsDBNull(3) ? null : GetKey(sqlDataReader, 3)
         };
      }

      /// <summary>
      /// Executes the query for counting property types per stereotype.
      /// </summary>
      /// <returns></returns>
      public IList<DatabaseStatisticsQueryObjects.PropertyTypeCountResult> ExecutePropertyTypeCountQuery()
      {
         return ExecuteQuery<DatabaseStatisticsQueryObjects.PropertyTypeCountResult>(GetPropertyTypeCountQueryDescription(),
                 GetPropertyTypeCountQuery, GetPropertyTypeCountFromReader);
      }

      /// <summary>
      /// Counts the property types visible to each stereotype in each project. A property type
      /// counts when it has no context or its context is that project.
      /// </summary>
      private string GetPropertyTypeCountQuery()
      {
         StringBuilder queryBuilder = new StringBuilder();
         AppendProjectQueryFunction(queryBuilder);

         // COUNT yields int, which GetCount reads as Int32 at ordinal 2. Ordinal 1 is read as a
         // BIGINT key.
         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForEntity}, st.IStereoTypeId, COUNT(pt.IPropertyTypeID) PropertyTypeCount");
         queryBuilder.AppendLine($"FROM IStereoType st");
         queryBuilder.AppendLine($"JOIN {ProjectJoinSourceName} p ON (st.ParentAsOrganizationID IS NULL AND st.ParentAsProjectID IS NULL) OR st.ParentAsProjectID = p.ProjectId");
         // This is an inner join, so a stereotype with no matching property type produces no row
         // at all, not a row with zero.
         queryBuilder.AppendLine($"JOIN IPropertyType pt ON pt.ParentID = st.IStereoTypeID AND ((pt.ContextProjectID IS NULL AND pt.ContextOrganizationID IS NULL) OR pt.ContextProjectID = p.ProjectId)");
         queryBuilder.AppendLine($"GROUP BY p.{SelectProjectColumnForEntity}, st.IStereoTypeID");
         queryBuilder.AppendLine($"ORDER BY p.{SelectProjectColumnForEntity}, st.IStereoTypeID");

         return queryBuilder.ToString();
      }

      private string GetPropertyTypeCountQueryDescription()
      {
         return $"Count of property types per stereotype in database";
      }

      /// <summary>
      /// Column order matches GetPropertyTypeCountQuery: Hid, stereotype id, count.
      /// </summary>
      private DatabaseStatisticsQueryObjects.PropertyTypeCountResult GetPropertyTypeCountFromReader(SqlDataReader sqlDataReader)
      {
         return new DatabaseStatisticsQueryObjects.PropertyTypeCountResult
         {
            ProjectHid = sqlDataReader.GetString(0),
            StereoTypeId = GetKey(sqlDataReader, 1),
            PropertyTypeCount = GetCount(sqlDataReader, 2)
         };
      }

      /// <summary>
      /// Builds the element entity count query.
      /// </summary>
      /// <param name="derivedTableName">Name of the derived table.</param>
      /// <returns></returns>
      private string BuildElementEntityCountQuery(string derivedTableName = null)
      {
         // The table variable batch comes first, so the later project join can refer to it within
         // the same batch.
         StringBuilder queryBuilder = new StringBuilder();

         AppendProjectQueryFunction(queryBuilder);

         // DISTINCT keeps each element counted once per project Hid, even when the joins return it
         // more than once.
         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForEntity}, COUNT(DISTINCT e.IElementID)");

         // A derived table limits the count to elements that have a matching row there. The key
         // column is named after the table, for example "IDomainElement" gives d.IDomainElementID.
         if (!string.IsNullOrWhiteSpace(derivedTableName))
         {
            queryBuilder.AppendLine($"FROM {derivedTableName} d");
            queryBuilder.AppendLine($"JOIN IElement e ON e.IElementID = d.{derivedTableName}ID");
         }
         else
         {
            queryBuilder.AppendLine($"FROM IElement e");
         }

         AppendQueryProjectJoin(queryBuilder);
         AppendQueryGroupBy(queryBuilder);

         return queryBuilder.ToString();
      }

      /// <summary>
      /// Builds the element entity with type count query.
      /// </summary>
      /// <param name="groupByColumnTypeColumn">Name of the type group by column.</param>
      /// <param name="derivedTableName">Name of the derived table.</param>
      /// <exception cref="System.ArgumentNullException">groupByColumnTypeColumn</exception>
      private string BuildElementEntityWithTypeCountQuery(string groupByColumnTypeColumn, string derivedTableName = null)
      {
         // The argument check applies only when a derived table is given; without one, the column
         // name is used as given.
         var hasDerivedTable = !string.IsNullOrWhiteSpace(derivedTableName);

         if (hasDerivedTable && string.IsNullOrWhiteSpace(groupByColumnTypeColumn))
            throw new ArgumentNullException(nameof(groupByColumnTypeColumn));

         StringBuilder queryBuilder = new StringBuilder();


         AppendProjectQueryFunction(queryBuilder);

         // For example, ("SubtypeName", "IDomainElement") gives "d.SubtypeName" and
         // ("EntityTypeName") gives "e.EntityTypeName". The same text goes into SELECT, GROUP BY
         // and ORDER BY, so SQL Server accepts the non-aggregated column.
         var groupyByColumn = $"{(hasDerivedTable ? "d" : "e")}.{groupByColumnTypeColumn}";

         // The type column is output column 1, where
         // GetEntityWithTypePerProjectCountResultFromReader reads it as a string.
         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForEntity}, {groupyByColumn}, COUNT(e.IElementID)");

         if (!string.IsNullOrWhiteSpace(derivedTableName))
         {
            queryBuilder.AppendLine($"FROM {derivedTableName} d");
            queryBuilder.AppendLine($"JOIN IElement e ON e.IElementID = d.{derivedTableName}ID");
         }
         else
         {
            queryBuilder.AppendLine($"FROM IElement e");
         }

         AppendQueryProjectJoin(queryBuilder);
         // Passing the grouping expression adds it after p.Hid, so rows come out ordered by
         // project and then by type.
         AppendQueryGroupBy(queryBuilder, groupyByColumn);

         return queryBuilder.ToString();
      }

      /// <summary>
      /// Builds query for counting properties per entity.
      /// </summary>
      /// <param name="propertyTableName">Name of the property table.</param>
      /// <param name="propertyTableForeignKey">Name of the property table foreign key.</param>
      /// <param name="derivedTableName">Name of the derived table to join entities with.</param>
      /// <returns></returns>
      /// <exception cref="System.ArgumentNullException">propertyTableName</exception>
      private string BuildPropertyQuery(string propertyTableName, string propertyTableForeignKey, string derivedTableName = null)
      {
         // The property table name forms both the counted key column and the join target; for
         // example, "IProperty" gives pr.IPropertyID.
         if (string.IsNullOrWhiteSpace(propertyTableName))
            throw new ArgumentNullException(nameof(propertyTableName));

         StringBuilder queryBuilder = new StringBuilder();

         AppendProjectQueryFunction(queryBuilder);

         // DISTINCT on the property key prevents one property from being counted twice for the
         // same project Hid when the joins repeat it.
         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForEntity}, COUNT(DISTINCT pr.{propertyTableName}ID)");

         if (!string.IsNullOrWhiteSpace(derivedTableName))
         {
            queryBuilder.AppendLine($"FROM {derivedTableName} d");
            queryBuilder.AppendLine($"JOIN IElement e ON e.IElementID = d.{derivedTableName}ID");
         }
         else
         {
            queryBuilder.AppendLine($"FROM IElement e");
         }

         AppendQueryProjectJoin(queryBuilder);

         // The property join comes after the project join, so each property is counted under every
         // project Hid its owning element matches.
         queryBuilder.AppendLine($"JOIN {propertyTableName} pr ON pr.{propertyTableForeignKey} = e.IElementID");

         AppendQueryGroupBy(queryBuilder);

         return queryBuilder.ToString();
      }

      /// <summary>
      /// Builds the revision entity count query.
      /// </summary>
      /// <param name="derivedTableName">Name of the derived table.</param>
      /// <returns></returns>
      private string BuildElementRevisionEntityCountQuery(string derivedTableName = null)
      {
         // Same structure as BuildElementEntityCountQuery, but over IElementRevision with its own
         // project batch, join and grouping helpers.
         StringBuilder queryBuilder = new StringBuilder();

         AppendProjectRevisionQueryFunction(queryBuilder);

         // Counts distinct revision ids, so several revisions of one element each add to the
         // total.
         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForRevision}, COUNT(DISTINCT e.IElementRevisionID)");

         if (!string.IsNullOrWhiteSpace(derivedTableName))
         {
            queryBuilder.AppendLine($"FROM {derivedTableName} d");
            queryBuilder.AppendLine($"JOIN IElementRevision e ON e.IElementRevisionID = d.{derivedTableName}ID");
         }
         else
         {
            queryBuilder.AppendLine($"FROM IElementRevision e");
         }

         AppendRevisionQueryProjectJoin(queryBuilder);
         AppendRevisionQueryGroupBy(queryBuilder);

         return queryBuilder.ToString();
      }

      /// <summary>
      /// Builds query for counting property revisions per element revision.
      /// </summary>
      /// <param name="propertyTableName">Name of the property table.</param>
      /// <param name="propertyTableForeignKey">Name of the property table foreign key.</param>
      /// <param name="derivedTableName">Name of the derived table to join element revisions with.</param>
      /// <returns></returns>
      /// <exception cref="System.ArgumentNullException">propertyTableName</exception>
      private string BuildPropertyRevisionQuery(string propertyTableName, string propertyTableForeignKey, string derivedTableName = null)
      {
         if (string.IsNullOrWhiteSpace(propertyTableName))
            throw new ArgumentNullException(nameof(propertyTableName));

         StringBuilder queryBuilder = new StringBuilder();

         // Fills the table variable from revision rows, so revision counts are grouped by Hids
         // taken from IElementRevision.
         AppendProjectRevisionQueryFunction(queryBuilder);

         // Output column 0 is the Hid and column 1 the count, as
         // GetEntityCountPerProjectFromReader expects.
         queryBuilder.AppendLine($"SELECT p.{SelectProjectColumnForRevision}, COUNT(DISTINCT pr.{propertyTableName}ID)");

         if (!string.IsNullOrWhiteSpace(derivedTableName))
         {
            queryBuilder.AppendLine($"FROM {derivedTableName} d");
            queryBuilder.AppendLine($"JOIN IElementRevision e ON e.IElementRevisionID = d.{derivedTableName}ID");
         }
         else
         {
            queryBuilder.AppendLine($"FROM IElementRevision e");
         }

         AppendRevisionQueryProjectJoin(queryBuilder);

         queryBuilder.AppendLine($"JOIN {propertyTableName} pr ON pr.{propertyTableForeignKey} = e.IElementID");

         // Grouping and ordering use only p.Hid, giving one row per project Hid that has at least
         // one match.
         AppendRevisionQueryGroupBy(queryBuilder);

         return queryBuilder.ToString();
      }

      /// <summary>
      /// Appends the project function for element queries.
      /// </summary>
      /// <param name="queryBuilder">The query builder.</param>
      private void AppendProjectQueryFunction(StringBuilder queryBuilder)
      {
         // The table variable holds a BIGINT project id and its hierarchical id. The trailing
         // semicolon ends the INSERT, so the query text appended after it starts a new statement.
         queryBuilder.AppendLine($"DECLARE {ProjectJoinSourceName} TABLE (ProjectId BIGINT, Hid NVARCHAR(4000))");
         queryBuilder.AppendLine($"INSERT INTO {ProjectJoinSourceName}");
         // Projects are elements whose id appears in the Project table. DISTINCT removes repeated
         // (id, Hid) pairs before they are stored.
         queryBuilder.AppendLine($"SELECT DISTINCT e.IElementID, e.HierarchicalOwnerId FROM Project pr JOIN IElement e ON e.IElementID = pr.ID;");
      }

      /// <summary>
      /// Appends the project function for element revision queries.
      /// </summary>
      /// <param name="queryBuilder">The query builder.</param>
      private void AppendProjectRevisionQueryFunction(StringBuilder queryBuilder)
      {
         // Declares the same table variable shape as the element batch, so the shared join and
         // group helpers work against either batch.
         queryBuilder.AppendLine($"DECLARE {ProjectJoinSourceName} TABLE (ProjectId BIGINT, Hid NVARCHAR(4000))");
         queryBuilder.AppendLine($"INSERT INTO {ProjectJoinSourceName}");
         // Here, projects are revision rows typed 'Project'. Duplicate Hids are allowed, because
         // the join subquery collapses them with DISTINCT.
         queryBuilder.AppendLine($"SELECT e.IElementID, e.HierarchicalOwnerId FROM IElementRevision e WHERE e.EntityTypeName = 'Project';");
      }

      /// <summary>
      /// Appends the project join part for element queries.
      /// </summary>
      /// <param name="queryBuilder">The query builder.</param>
      private void AppendQueryProjectJoin(StringBuilder queryBuilder)
      {
         // An entity belongs to a project when its HierarchicalOwnerId begins with the project's
         // Hid. For example, Hid "1.4" matches "1.4" and "1.4.7". DISTINCT Hid keeps repeated
         // project rows from multiplying the joined entities.
         queryBuilder.AppendLine($"JOIN (SELECT DISTINCT pd.Hid FROM {ProjectJoinSourceName} pd) p ON e.HierarchicalOwnerId LIKE p.{SelectProjectColumnForEntity} + '%'");
      }

      /// <summary>
      /// Appends the project join part for element revision queries.
      /// </summary>
      /// <param name="queryBuilder">The query builder.</param>
      private void AppendRevisionQueryProjectJoin(StringBuilder queryBuilder)
      {
         // Same prefix match as the element join, applied to the IElementRevision alias e.
         queryBuilder.AppendLine($"JOIN (SELECT DISTINCT pd.Hid FROM {ProjectJoinSourceName} pd) p ON e.HierarchicalOwnerId LIKE p.{SelectProjectColumnForRevision} + '%'");
      }

      /// <summary>
      /// Appends the query group by.
      /// </summary>
      /// <param name="queryBuilder">The query builder.</param>
      /// <param name="additionalGroupByColumn">The additional group by column.</param>
      private void AppendQueryGroupBy(StringBuilder queryBuilder, String additionalGroupByColumn = null)
      {
         // For example, "d.SubtypeName" gives "GROUP BY p.Hid, d.SubtypeName" and the same ORDER
         // BY. A null or blank value leaves just p.Hid.
         string additionalColumnMask = string.IsNullOrWhiteSpace(additionalGroupByColumn) ? string.Empty : $", {additionalGroupByColumn}";

         queryBuilder.AppendLine($"GROUP BY p.{SelectProjectColumnForEntity}{additionalColumnMask}");
         queryBuilder.AppendLine($"ORDER BY p.{SelectProjectColumnForEntity}{additionalColumnMask}");
      }

      /// <summary>
      /// Appends the query group by part for revisions.
      /// </summary>
      /// <param name="queryBuilder">The query builder.</param>
      private void AppendRevisionQueryGroupBy(StringBuilder queryBuilder)
      {
         // Revision queries group only by project Hid, so the output has one row per Hid.
         queryBuilder.AppendLine($"GROUP BY p.{SelectProjectColumnForRevision}");
         queryBuilder.AppendLine($"ORDER BY p.{SelectProjectColumnForRevision}");
      }

      /// <summary>
      /// Gets the entity count per project from reader.
      /// </summary>
      /// <param name="sqlDataReader">The SQL data reader.</param>
      /// <returns></returns>
      private DatabaseStatisticsQueryObjects.EntityCountPerProjectResult GetEntityCountPerProjectFromReader(SqlDataReader sqlDataReader)
      {
         // Expects column 0 to be the non-null Hid and column 1 to be the count.
         return new DatabaseStatisticsQueryObjects.EntityCountPerProjectResult
         {
            ProjectHid = sqlDataReader.GetString(0),
            Count = GetCount(sqlDataReader, 1)
         };
      }

      /// <summary>
      /// Gets the entity with type per project count result from reader.
      /// </summary>
      /// <param name="sqlDataReader">The SQL data reader.</param>
      /// <returns></returns>
      public DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult GetEntityWithTypePerProjectCountResultFromReader(SqlDataReader sqlDataReader)
      {
         // Column 1 is read with GetString, so the grouping column must be a non-null string type.
         return new DatabaseStatisticsQueryObjects.EntityWithTypePerProjectCountResult
         {
            ProjectHid = sqlDataReader.GetString(0),
            EntityTypeName = sqlDataReader.GetString(1),
            Count = GetCount(sqlDataReader, 2)
         };
      }

      /// <summary>
      /// Executes the scalar query.
      /// </summary>
      /// <typeparam name="TQueryResult">The type of the query result.</typeparam>
      /// <param name="query">The query.</param>
      /// <returns></returns>
      private TQueryResult ExecuteScalarQuery<TQueryResult>(string query)
      {
         // The result comes from unboxing the first column of the first row. The SQL type must map
         // exactly to TQueryResult; for example, int maps to Int32, while bigint would fail the
         // cast.
         TQueryResult result = default(TQueryResult);
         using (var sqlConnection = new SqlConnection(_connectionString))
         {
            sqlConnection.Open();
            try
            {
               using (var sqlCommand = new SqlCommand(query, sqlConnection))
               {
                  // CommandTimeout is in seconds. This raises it to at least 900 and keeps any
                  // larger value already set.
                  if (sqlCommand.CommandTimeout < 900)
                     sqlCommand.CommandTimeout = 900;

                  result = (TQueryResult)sqlCommand.ExecuteScalar();
               }
            }
            finally
            {
               // Closes the connection even when the command throws. The surrounding using then
               // disposes it.
               if (sqlConnection.State == System.Data.ConnectionState.Open)
                  sqlConnection.Close();
            }
         }
         return result;
      }

      /// <summary>
      /// Executes the query.
      /// </summary>
      /// <typeparam name="TQueryResult">The type of the query result.</typeparam>
      /// <param name="queryDescription">The query description.</param>
      /// <param name="queryBuilderFunction">The query builder function.</param>
      /// <param name="queryReaderFunction">The query reader function.</param>
      /// <returns></returns>
      private IList<TQueryResult> ExecuteQuery<TQueryResult>(string queryDescription,
               Func<string> queryBuilderFunction,
               Func<SqlDataReader, TQueryResult> queryReaderFunction)
         where TQueryResult : DatabaseStatisticsQueryObjects.IQueryResult
      {
         // The stopwatch covers both building the SQL and reading every row. If the query throws,
         // the finish line is never logged.
         Stopwatch stWatch = new Stopwatch();
         _logger.InfoFormat("Start executing query : {0}", queryDescription);

         stWatch.Start();

         // The SQL is built only at this point, so its construction time is included in the logged
         // duration.
         string query = queryBuilderFunction.Invoke();

         var result = ExecuteQuery(query, queryReaderFunction);

         stWatch.Stop();

         _logger.InfoFormat("Query execution finished ({0}ms)", stWatch.ElapsedMilliseconds);

         return result;
      }

      /// <summary>
      /// Executes the query.
      /// </summary>
      /// <typeparam name="TQueryResult">The type of the query result.</typeparam>
      /// <param name="query">The query.</param>
      /// <param name="queryReaderFunction">The query reader function.</param>
      /// <returns></returns>
      private IList<TQueryResult> ExecuteQuery<TQueryResult>(string query, Func<SqlDataReader, TQueryResult> queryReaderFunction)
         where TQueryResult : DatabaseStatisticsQueryObjects.IQueryResult
      {
         // The connection is opened here and handed open to ExecuteReaderQuery, which rejects a
         // connection in any other state.
         IList<TQueryResult> result = new List<TQueryResult>();
         using (var sqlConnection = new SqlConnection(_connectionString))
         {
            sqlConnection.Open();
            try
            {
               result = ExecuteReaderQuery(sqlConnection, query, queryReaderFunction);
            }
            catch (Exception)
            {
               throw;
            }
            finally
            {
               // Closes the connection even if reading fails, and the using then disposes it.
               if (sqlConnection.State == System.Data.ConnectionState.Open)
                  sqlConnection.Close();
            }
         }
         return result;
      }

      /// <summary>
      /// Executes the reader query.
      /// </summary>
      /// <typeparam name="TResult">The type of the result.</typeparam>
      /// <param name="sqlConnection">The SQL connection.</param>
      /// <param name="commandToExecute">The command to execute.</param>
      /// <param name="queryReaderFunction">The query reader function.</param>
      /// <returns></returns>
      /// <exception cref="System.Exception"></exception>
      private IList<TResult> ExecuteReaderQuery<TResult>(SqlConnection sqlConnection, string commandToExecute, Func<SqlDataReader, TResult> queryReaderFunction)
      {
         // Precondition: the caller owns an open connection. This method never opens or closes it.
         if (sqlConnection.State != System.Data.ConnectionState.Open)
            throw new Exception($"Executing of sql command failed. Current connectionState is {sqlConnection.State}.");

         var results = new List<TResult>();

         try
         {
            using (var sqlCommand = new SqlCommand(commandToExecute, sqlConnection))
            {
               if (sqlCommand.CommandTimeout < 900)
                  sqlCommand.CommandTimeout = 900;

               // Each row is mapped while the reader points at it. Readers use ordinals, so the
               // SELECT column order must match what each mapping function reads.
               using (var sqlDataReader = sqlCommand.ExecuteReader())
               {
                  while (sqlDataReader.Read())
                     results.Add(queryReaderFunction.Invoke(sqlDataReader));
               }
            }
         }
         catch
         {
            throw;
         }

         return results;
      }

      /// <summary>
      /// Gets the count value from sql data reader.
      /// </summary>
      /// <param name="reader">The SQL reader.</param>
      /// <param name="index">The index of the column.</param>
      /// <returns></returns>
      private long GetCount(SqlDataReader reader, int index)
      {
         // Reads the value as Int32, matching the int that COUNT returns, and widens it to long
         // for the result objects.
         return reader.GetInt32(index);
      }

      /// <summary>
      /// Gets the key value from sql data reader.
      /// </summary>
      /// <param name="reader">The SQL reader.</param>
      /// <param name="index">The index of the column.</param>
      /// <returns></returns>
      private long GetKey(SqlDataReader reader, int index)
      {
         // Keys are read as Int64, matching BIGINT columns such as the ProjectId declared in the
         // table variable.
         return reader.GetInt64(index);
      }

      /// <summary>
      /// Safely gets the project kind value from sql data reader.
      /// </summary>
      /// <param name="reader">The SQL reader.</param>
      /// <param name="index">The index of the column.</param>
      /// <returns></returns>
      private string SafeGetProjectKind(SqlDataReader reader, int index)
      {
         // Any failure while reading or casting, such as a NULL column, yields an empty string. An
         // integer with no named enum member becomes its digits through ToString.
         try
         {
            var projectKind = (EntityComponent.EntityEnums.ProjectKind)reader.GetInt32(index);
            return projectKind.ToString();
         }
         catch
         {
            return string.Empty;
         }
      }
   }
}
