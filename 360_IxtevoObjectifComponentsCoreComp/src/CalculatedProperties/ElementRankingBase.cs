/*
 * Supplies a writable, enum-style long property holding an element's relative rank, stored in the
 * ElementRank table. Bulk reads start every requested element at 0 and overwrite that value with
 * the stored rank wherever a row exists. Current data comes from ElementRank; a revision point
 * reads ElementRankRevision through a prebuilt query that picks each rank's latest revision at or
 * before that point. Both reads report, per element, the rank entity's id and the full entity id
 * to observe. SetElementRankValue clamps a written value and creates the rank entity when it is
 * missing.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Transform;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties
{
    public abstract class ElementRankingBase<TEntityOrWrapper> : CalculatedQueryProperty<TEntityOrWrapper>
    {
        public override Type PropertyType => typeof(long);


        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.Enum;

        public override bool IsReadonly => false;

        /// <summary>
        /// Each RankConstants step becomes both a key and its invariant-culture text; a repeated
        /// step would make Add throw.
        /// </summary>
        public override Dictionary<long, string> EnumValues
        {
            get
            {
                var enumValues = new Dictionary<long, string>();
                foreach (int step in RankConstants.Steps)
                {
                    enumValues.Add(step, step.ToString(CultureInfo.InvariantCulture));
                }

                return enumValues;
            }
        }
        
        /// <summary>
        /// elementIds is consumed: entries are removed as batches are built, so the caller's list
        /// is empty afterwards.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            if (!elementIds.Any())
            {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            // Every element starts at rank 0, so elements without an ElementRank row still get a
            // value. ToDictionary throws if elementIds holds the same id twice.
            var propertyValuesByElementId = elementIds.ToDictionary(id => id, id => 0L);
            var propertyIdsByElementId = new Dictionary<string, EntityId>();

            while (elementIds.Count > 0)
            {
                var subConditions = new List<string>();

                // Batches the same way as ExecuteSqlStatementForIds: each statement has up to
                // three IN lists of up to 1000 ids, joined by OR.
                for (var i = 0; i < 3; i++)
                {
                    if (elementIds.Count > 0)
                    {
                        var maxCount = System.Math.Min(1000, elementIds.Count);
                        subConditions.Add(string.Format("ElementID in ({0})", JoinNumericIds(elementIds.GetRange(0, maxCount))));

                        elementIds.RemoveRange(0, maxCount);
                    }
                }

                string statement = string.Format("{0} ({1})", "SELECT ElementRankID, Version, RelativeRank, ElementID FROM ElementRank WHERE ", string.Join(" OR ", subConditions));

                var query = nhSession.CreateSQLQuery(statement).SetResultTransformer(new AliasToEntityMapResultTransformer());

                foreach (Hashtable queryResultRow in query.List())
                {
                    var elementId = queryResultRow["ElementID"].ToString();
                    // A null or non-integer RelativeRank counts as 0.
                    var relativeRank = queryResultRow["RelativeRank"] ?? 0;
                    var elementRankId = queryResultRow["ElementRankID"].ToString();
                    var version = queryResultRow["Version"];
                    if (!long.TryParse(relativeRank.ToString(), out long relativeRankAsLong))
                    {
                        relativeRankAsLong = 0;
                    }

                    propertyValuesByElementId[elementId] = relativeRankAsLong;
                    // Only elements that have a row get an id entry, so the id and observed tables
                    // can hold fewer keys than the value table.
                    propertyIdsByElementId[elementId] = new EntityId(typeof(ElementRank), elementRankId, (long)version);
                }
            }

            // Fill Main query result hashtables
            propertyIdsByKey = new Hashtable(propertyIdsByElementId.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Id));
            propertyValuesByKey = new Hashtable(propertyValuesByElementId);

            // Details about (possibly non-existing) ElementRank entities are to be observed
            additionalObservedEntityIds = new Hashtable(propertyIdsByElementId);
        }

        /// <summary>
        /// Follows the same contract as the current-state overload and again empties elementIds,
        /// but reads ElementRankRevision rows valid at revisionPointId. Each statement here carries
        /// a single IN list of up to 1000 ids.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            if (!elementIds.Any())
            {
                propertyValuesByKey = new Hashtable();
                propertyIdsByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            var propertyValuesByElementId = elementIds.ToDictionary(id => id, id => 0L);
            var propertyIdsByElementId = new Dictionary<string, EntityId>();

            while (elementIds.Count > 0)
            {
                var maxCount = System.Math.Min(1000, elementIds.Count);
                var ids = JoinNumericIds(elementIds.GetRange(0, maxCount));
                elementIds.RemoveRange(0, maxCount);

                // {0} receives the id list and {1} the revision point; the query uses {1} twice.
                var sqlStatement = string.Format(RevisionQueryString, ids, revisionPointId);

                var query = nhSession.CreateSQLQuery(sqlStatement).SetResultTransformer(new AliasToEntityMapResultTransformer());

                foreach (Hashtable queryResultRow in query.List())
                {
                    var revisionPointIdRaw = queryResultRow["ElementRankRevisionPointID"];
                    // A row is used only when its ElementRankRevisionPointID text parses as an
                    // EntityRevisionKind other than Invalid.
                    if (revisionPointIdRaw != null
                        && Enum.TryParse<EntityRevisionKind>(revisionPointIdRaw.ToString(), out var revisionKind)
                        && revisionKind != EntityRevisionKind.Invalid)
                    {
                        var id = queryResultRow["ElementRankRevisionID"].ToString();
                        var entityId = queryResultRow["ElementRankID"].ToString();
                        var elementId = queryResultRow["ElementID"].ToString();
                        // Revision entity ids are always built with version 0.
                        var version = 0;

                        var delRaw = queryResultRow["DeletedRevisionStub"] ?? false;

                        var relativeRank = queryResultRow["RelativeRank"] ?? 0;
                        if (!long.TryParse(relativeRank.ToString(), out long relativeRankAsLong))
                        {
                            relativeRankAsLong = 0;
                        }

                        // A deleted stub keeps the element's value at 0 but still records its
                        // revision id. A DeletedRevisionStub that is missing or not parseable as
                        // true or false counts as not deleted.
                        if (!bool.TryParse(delRaw.ToString(), out bool deletedStub) || !deletedStub)
                        {
                            propertyValuesByElementId[elementId] = relativeRankAsLong;

                        }

                        propertyIdsByElementId[elementId] = new RevisionEntityId(typeof(ElementRankRevision), id, version, revisionPointId, entityId, deletedStub);
                    }
                }
            }

            // Fill Main query result hashtables
            propertyIdsByKey = new Hashtable(propertyIdsByElementId.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Id));
            propertyValuesByKey = new Hashtable(propertyValuesByElementId);

            // Details about (possibly non-existing) ElementRank entities are to be observed
            additionalObservedEntityIds = new Hashtable(propertyIdsByElementId);
        }

        private static string JoinNumericIds(IEnumerable<string> ids)
        {
            // Each id is parsed as an invariant-culture long, so a non-integer id throws instead
            // of being joined into the SQL.
            return string.Join(", ", ids.Select(id => long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture)));
        }

        private static readonly string RevisionQueryString;

        /// <summary>
        /// Runs once per closed generic type. For each ElementRankID, the first subquery picks the
        /// highest revision point not above {1} among rows of the given elements, and the second
        /// requires that no later row of that rank exists up to {1}. Example: a rank with revisions
        /// at points 10, 20 and 30, queried at 25, returns the row at 20.
        /// </summary>
        static ElementRankingBase()
        {
            var sb = new StringBuilder();
            sb.AppendLine("SELECT rev.ElementRankRevisionID, rev.ElementRankID, rev.RelativeRank, rev.ElementID, rev.ElementRankRevisionPointID, rev.DeletedRevisionStub");
            sb.AppendLine("FROM ElementRankRevision rev ");
            sb.AppendLine("WHERE rev.ElementRankRevisionPointID IN ");
            sb.AppendLine("( ");
            sb.AppendLine("SELECT MAX(sub.ElementRankRevisionPointId) ");
            sb.AppendLine("FROM ElementRankRevision AS sub ");
            sb.AppendLine("WHERE sub.ElementID IN ({0}) AND ");
            sb.AppendLine("sub.ElementRankRevisionPointId <= {1} AND ");
            sb.AppendLine("sub.ElementRankID = rev.ElementRankID ");
            sb.AppendLine("GROUP BY sub.ElementRankID ");
            sb.AppendLine(") AND ");
            sb.AppendLine("( ");
            sb.AppendLine("SELECT COUNT(*) ");
            sb.AppendLine("FROM ElementRankRevision AS futureRev ");
            sb.AppendLine("WHERE futureRev.ElementRankRevisionPointId > rev.ElementRankRevisionPointId AND ");
            sb.AppendLine("futureRev.ElementRankRevisionPointId <= {1} AND ");
            sb.AppendLine("futureRev.ElementRankID = rev.ElementRankID ");
            sb.AppendLine(") = 0");

            RevisionQueryString = sb.ToString();
        }

        protected void SetElementRankValue(RiaSession session, IElement element, object value)
        {
            if (value == null)
            {
                return;
            }

            if (!long.TryParse(value.ToString(), out var result))
            {
                return;
            }
            // Clamps to the range 0 to 32000, so "40000" becomes 32000 and "-5" becomes 0. Null or
            // non-integer input returns earlier without saving anything.
            result = System.Math.Min(result, 32000);
            result = System.Math.Max(result, 0);

            // An element without a rank gets a new ElementRank linked back to it before the value
            // is set. SaveOrUpdate then persists either the new rank or the existing one.
            if (element.ElementRank == null)
            {
                element.ElementRank = new ElementRank();
                element.ElementRank.Element = element;
            }

            element.ElementRank.RelativeRank = result;
            session.SaveOrUpdate(element.ElementRank);
        }
    }
}
