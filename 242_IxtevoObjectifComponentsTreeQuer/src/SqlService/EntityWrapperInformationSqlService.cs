/*
 * Finds the stored subtype name of every entity referenced in a tree query's result rows.
 * LoadEntityWrapperInformationResult first picks the identifier columns of non-domain,
 * non-revision tables that carry an entity type name alias. It then reads each row's id and type
 * name and groups the ids under known wrapper entity types. GetSubTypeNamePropertySqlInfo supplies
 * the table and id column that hold the SubtypeName property. GetIdBlocks splits the ids into
 * deduplicated blocks, and each block becomes one raw SQL select run through the NHibernate
 * session, whose non-blank names are stored keyed by type name and id.
 */
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Persister.Entity;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService
{
    public class EntityWrapperInformationSqlService
    {
        /// <summary>
        /// Serves as the mapped property name looked up on the persister and as the selected column
        /// name; the select aliases that column to a hard-coded "SubtypeName", which must equal
        /// this key when rows are read back.
        /// </summary>
        private const string PROPERTY_SUBTYPENAME = "SubtypeName";

        /// <summary>
        /// One session serves both the mapping metadata lookups and the raw SQL queries.
        /// </summary>
        private ISession NHibernateSession { get; set; }


        public EntityWrapperInformationSqlService(ISession nHibernateSession)
        {
            NHibernateSession = nHibernateSession;
        }

        private ISessionFactory SessionFactory => NHibernateSession.SessionFactory;


        /// <summary>
        /// Returns null for names EntityService does not know, so callers can skip such rows
        /// instead of failing.
        /// </summary>
        private Type GetKnownEntityType(string fullTypeName)
        {
            if (EntityService.TryGetKnownEntityTypeByFullName(fullTypeName, out var entityType))
            {
                return entityType;
            }
            else
            {
                return null;
            }
        }


        public EntityWrapperInformationSqlResult LoadEntityWrapperInformationResult(TreeQuery baseQuery, TreeQuerySqlResult baseQuerySqlResult)
        {
            // Handle all IDs which can represent an entity reference.
            var referenceIdColumns = new List<TreeQueryColumnValueProperty>();
            // The Where filter ensures the foreach cast to TreeQueryColumnValueProperty succeeds.
            foreach (TreeQueryColumnValueProperty special in baseQuery.TreeQueryProperties.Where(p => p is TreeQueryColumnValueProperty))
            {
                // Only the identifier field of a table that records an entity type name can point
                // at an entity, so other columns are ignored.
                if (!special.Table.IsDomainElement && !special.Table.IsRevisionTable && !string.IsNullOrWhiteSpace(special.Table.EntityTypeNameAlias))
                {
                    if (special.FieldName == special.Table.EntityIdentifierField)
                    {
                        referenceIdColumns.Add(special);
                    }
                }
            }

            // Find the entries to load and collect them.
            Dictionary<Type, List<long>> entityTypeToIdsMapping = new Dictionary<Type, List<long>>();
            foreach (System.Collections.Hashtable resultSetRow in baseQuerySqlResult.ResultRows())
            {
                foreach (var column in referenceIdColumns)
                {
                    // The id is read through the table's identifier alias rather than the column's
                    // own alias; a null or DBNull id means no referenced entity in this row.
                    var idObject = resultSetRow[column.Table.TableIdentifierAlias];
                    if (idObject == null || DBNull.Value.Equals(idObject))
                    {
                        continue;
                    }

                    string typeName = (string)resultSetRow[column.Table.EntityTypeNameAlias];
                    if (string.IsNullOrWhiteSpace(typeName))
                    {
                        continue;
                    }

                    // The stored type name is expanded to a full name before the lookup, because
                    // the registry is searched by full name.
                    typeName = column.Table.GetFullQualifiedEntityTypeName(typeName);
                    Type type = GetKnownEntityType(typeName);
                    if (type == null || !EntityWrapperInformation.IsKnownEntityWrapperInstanceType(type))
                    {
                        continue;
                    }

                    // Unboxing needs the boxed value to be exactly a long; a boxed int would throw
                    // InvalidCastException.
                    var id = (long)idObject;
                    List<long> ids = null;
                    if (!entityTypeToIdsMapping.TryGetValue(type, out ids))
                    {
                        ids = new List<long>();
                        entityTypeToIdsMapping.Add(type, ids);
                    }

                    // Ids may repeat across rows and columns; duplicates are removed later in
                    // GetIdBlocks.
                    ids.Add(id);
                }
            }

            // Collect and store the queried information.
            var entityWrapperInformationSqlResult = new EntityWrapperInformationSqlResult();
            foreach (KeyValuePair<Type, List<long>> typeMappingEntry in entityTypeToIdsMapping)
            {
                Type type = typeMappingEntry.Key;
                // Types whose mapping yields no SubtypeName table or identifier column are
                // skipped, so their ids get no entry.
                if (!GetSubTypeNamePropertySqlInfo(type, out var tableName, out var identifierColumnName))
                {
                    continue;
                }

                // Blocks of at most 1000 ids bound the size of each IN list, so one query runs per
                // block.
                foreach (List<long> idBlock in GetIdBlocks(typeMappingEntry.Value, 1000))
                {
                    string sqlString = BuildSqlForSelectSubTypeName(tableName, identifierColumnName, PROPERTY_SUBTYPENAME,
                        idBlock);

                    // AliasToEntityMapResultTransformer returns each row as a Hashtable keyed by
                    // column alias, which is why the keys "Id" and the SubtypeName constant are
                    // read below.
                    var result = NHibernateSession
                        .CreateSQLQuery(sqlString)
                        .SetResultTransformer(new AliasToEntityMapResultTransformer())
                        .List();

                    foreach (System.Collections.Hashtable entry in result.Cast<System.Collections.Hashtable>())
                    {
                        var id = (long)entry["Id"];
                        var subTypeName = (string)entry[PROPERTY_SUBTYPENAME];
                        if (!string.IsNullOrWhiteSpace(subTypeName))
                        {
                            // Entries are keyed by the short type name, not the full name used for
                            // the lookup.
                            entityWrapperInformationSqlResult.AddWrapperFullTypeName(type.Name, id, subTypeName);
                        }
                    }
                }
            }

            return entityWrapperInformationSqlResult;
        }


        /// <summary>
        /// Keeps the first occurrence of each id in input order, then slices the list into
        /// fixed-size chunks, e.g. 2500 distinct ids with size 1000 give blocks of 1000, 1000 and
        /// 500; empty input gives no blocks. idsPerBlock must be positive.
        /// </summary>
        public IEnumerable<List<long>> GetIdBlocks(IEnumerable<long> resultIds, int idsPerBlock)
        {
            var unprocessedResultIds = new List<long>();
            foreach (long id in resultIds)
            {
                if (!unprocessedResultIds.Contains(id))
                {
                    unprocessedResultIds.Add(id);
                }
            }

            var blocks = new List<List<long>>();
            while (unprocessedResultIds.Count > 0)
            {
                int rangeSize = Math.Min(idsPerBlock, unprocessedResultIds.Count);
                blocks.Add(unprocessedResultIds.GetRange(0, rangeSize));
                unprocessedResultIds.RemoveRange(0, rangeSize);
            }

            return blocks;
        }


        private bool GetSubTypeNamePropertySqlInfo(Type entityType, out string tableName, out string identifierColumnName)
        {
            tableName = null;
            identifierColumnName = null;

            if (entityType == null)
            {
                return false;
            }

            // Starts at the persister of the given type and climbs toward the mapped superclass
            // whose own table holds SubtypeName.
            var headEntityPersister = (AbstractEntityPersister)SessionFactory.GetClassMetadata(entityType);
            string subtypePropertyTableName = headEntityPersister.GetPropertyTableName(PROPERTY_SUBTYPENAME);
            if (string.IsNullOrWhiteSpace(subtypePropertyTableName))
            {
                return false;
            }

            var concreteEntityType = entityType;
            // Example: SubtypeName lives in base table B while the type maps to D; the loop moves
            // to the base type, and if its full name equals D's MappedSuperclass it takes B's
            // persister, whose TableName then ends the loop.
            while (subtypePropertyTableName != headEntityPersister.TableName)
            {
                // ReSharper disable once PossibleNullReferenceException
                concreteEntityType = concreteEntityType.BaseType;
                // A chain that does not match stops here, leaving the persister at the last
                // matched level.
                if (concreteEntityType == null || concreteEntityType.FullName != headEntityPersister.MappedSuperclass)
                {
                    break;
                }
                headEntityPersister = (AbstractEntityPersister)SessionFactory.GetClassMetadata(concreteEntityType);
            }

            // ReSharper disable once PossibleNullReferenceException
            if (concreteEntityType == null)
            {
                // Reached only when the base-type chain ran out before a match.
                return false;
            }

            tableName = subtypePropertyTableName;
            // The first column of the identifier property becomes the key column in the WHERE
            // clause.
            identifierColumnName = headEntityPersister.GetPropertyColumnNames(headEntityPersister.IdentifierPropertyName).FirstOrDefault();
            return !string.IsNullOrWhiteSpace(tableName) && !string.IsNullOrWhiteSpace(identifierColumnName);
        }


        /// <summary>
        /// Example: columns ID and SubtypeName, table T, ids 1 and 2 give "Select ID As Id,
        /// SubtypeName As SubtypeName From T Where ID in (1,2)".
        /// </summary>
        private static string BuildSqlForSelectSubTypeName(string tableName, string identifierColumnName, string subTypeColumnName,
            List<long> elementIds)
        {
            var result = string.Format("Select {0} As Id, {1} As SubtypeName From {2} Where {0} in ({3})", identifierColumnName,
                subTypeColumnName, tableName, string.Join(",", elementIds));
            return result;
        }
    }
}
