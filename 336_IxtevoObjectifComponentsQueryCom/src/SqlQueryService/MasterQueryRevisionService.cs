/*
 * Derives the property infos of a query instance at a revision point. GetPropertyInfos starts a
 * new SqlStatement, builds the FROM fragment and table infos, then creates the property infos and
 * returns them as a list. The overrides that would build or run SQL throw NotSupportedException.
 * RowToRefresh marks a query that refreshes one row, and GenerateRowFilterFragment narrows the
 * statement to that row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal class MasterQueryRevisionService : RevisionQueryServiceBase
    {
        protected RowViewData RowToRefresh { get; set; }

        protected bool IsRowRefreshQuery
        {
            get { return RowToRefresh != null; }
        }

        internal MasterQueryRevisionService(RiaSession session, QueryInstanceRevision queryInstance, long revisionPointId)
            : base(session, queryInstance, revisionPointId)
        {
        }

        /// <summary>
        /// Takes the revision of the query instance the reference points to, so both constructors
        /// end in the same base setup.
        /// </summary>
        internal MasterQueryRevisionService(RiaSession session, QueryInstanceReferenceRevision queryInstanceReference, long revisionPointId)
            : this(session, queryInstanceReference.QueryInstance, revisionPointId)
        {
        }

        internal IEnumerable<RevisionQueryPropertyInfo> GetPropertyInfos()
        {
            // A fresh statement on each call keeps fragments from an earlier call out of this one.
            SqlStatement = new SqlStatement();

            CreateFromFragmentAndGetTableInfos();
            CreatePropertyInfosForQueryProperties();

            // Returns a list copy of the values, so later changes to the PropertyInfos dictionary
            // do not show through it.
            return PropertyInfos.Values.ToList();
        }

        // A revision query is read for its property infos only (GetPropertyInfos); its SQL is not
        // built or run, so the members that build and run the statement refuse.
        internal override void GenerateSqlStatement() => throw NotRunnable();

        protected override void GenerateWhereFragment() => throw NotRunnable();

        protected override IEnumerable<Hashtable> FilterPatternElements(IEnumerable<Hashtable> sqlResult, RevisionTableInfo rowContextTableinfo) => throw NotRunnable();

        protected override void ExecuteUserDefinedPropertiesQuery() => throw NotRunnable();

        protected override void ExecuteCalculatedPropertiesQueries(IEnumerable<Hashtable> result) => throw NotRunnable();

        protected override void ExecuteCollectionPropertiesQueries(IEnumerable<Hashtable> result) => throw NotRunnable();

        protected override void ExecuteDomainEntityPropertiesQuery() => throw NotRunnable();

        private static NotSupportedException NotRunnable()
        {
            return new NotSupportedException("A revision query gives its property infos only; it is not run.");
        }

        /// <summary>
        /// Expects RowToRefresh to be set, as IsRowRefreshQuery reports. If the row's entity
        /// belongs to another top-most super type, WhereIdFragment is left as it was.
        /// </summary>
        protected void GenerateRowFilterFragment()
        {
            TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out RevisionTableInfo tableInfo);

            string entitySuperType = EntityService.GetTopMostSuperType(tableInfo.ContextEntityType).FullName;

            if (RowToRefresh.EntityId.EntitySuperTypeId == entitySuperType)
            {
                // Doubling single quotes keeps the id inside the SQL string literal, so a'b
                // becomes a''b.
                string id = Convert.ToString(RowToRefresh.EntityId.Id)?.Replace("'", "''");
                // With identifier field ID and id 42 the fragment reads ID = '42'.
                SqlStatement.WhereIdFragment = $"{tableInfo.IdentifierField} = \'{id}\'";
            }
        }
    }
}
