/*
 * Base for computed, query-backed properties bound to one entity or wrapper type. Subclasses
 * declare the value's type and kind, and load values in bulk for a set of ids through the two
 * abstract GetPropertyValuesByKey overloads: one for current data and one for a revision point.
 * Writes arrive untyped and are forwarded to the typed SetPropertyValue overload only when the
 * object has the expected type. ExecuteSqlStatementForIds gives subclasses a batched raw SQL query
 * over many ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using NHibernate;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties
{
    public abstract class CalculatedQueryProperty<TEntityOrWrapper> : ICalculatedQueryProperty
    {
        public Type ContextType => typeof(TEntityOrWrapper);

        /// <summary>
        /// Defaults to the runtime class name, so each concrete subclass is named after itself
        /// unless it overrides this.
        /// </summary>
        public virtual string PropertyName => GetType().Name;

        public virtual bool IsReadonly => true;

        public abstract Type PropertyType { get; }

        public virtual Type GenericPropertyTargetType => null;

        public abstract PropertyTypeKind PropertyTypeKind { get; }
            
        public virtual Type RelatedUnitType => null;

        /// <summary>
        /// Returns a new empty dictionary on each read.
        /// </summary>
        public virtual Dictionary<long, string> EnumValues => new Dictionary<long, string>();


        public void SetPropertyValue(RiaSession session, object entityOrWrapper, object value)
        {
            // Null values and objects of any other type fail this pattern and are ignored without
            // error.
            if (entityOrWrapper is not TEntityOrWrapper typedEntity)
            {
                return;
            }

            SetPropertyValue(session, typedEntity, value);
        }

        public virtual string GetWhereFilterFragment(RiaSession session, string identifierField, ConditionBase condition, IEnumerable<string> ids)
        {
            return string.Empty;
        }

        public abstract void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds);

        public abstract void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds);

        /// <summary>
        /// Does nothing by default, which matches the default of IsReadonly being true; writable
        /// subclasses override it.
        /// </summary>
        public virtual void SetPropertyValue(RiaSession session, TEntityOrWrapper entityOrWrapper, object value)
        {}

        public virtual bool IsRevisionContext => false;

        public virtual bool IsUtcTime => false;
        
        public virtual bool IsAvailableInTreeQueries => true;

        public virtual IEnumerable<string> UnsupportedViewTypes => Enumerable.Empty<string>();

        public virtual bool IsAvailableInHierarchicalQueries => true;
        
        /// <summary>
        /// Runs sqlStatementBase followed by a parenthesized OR of id conditions, and returns one
        /// Hashtable per row keyed by column alias. idWhereConditionFragmentWithPlaceholder
        /// receives a comma-separated id list in its {0}. Because sqlStatementBase is concatenated
        /// into the format string, any braces in it are read as format items.
        /// </summary>
        protected IEnumerable<Hashtable> ExecuteSqlStatementForIds(ISession nhSession, string sqlStatementBase, string idWhereConditionFragmentWithPlaceholder, IEnumerable<long> elementIds)
        {
            var resultList = new List<Hashtable>();
            // Duplicates are dropped first so no id is queried twice. An empty input never enters
            // the loop and yields an empty list.
            var mainQueryUsedElementIds = elementIds.Distinct().ToList();

            while (mainQueryUsedElementIds.Count > 0)
            {
                var subConditions = new List<string>();

                // Each statement holds up to three fragments of up to 1000 ids each. For example,
                // 2500 ids give one statement with 1000, 1000 and 500 ids, while 3500 ids give a
                // 3000-id statement followed by a 500-id one.
                for (var i = 0; i < 3; i++)
                {
                    if (mainQueryUsedElementIds.Count > 0)
                    {
                        var maxCount = Math.Min(1000, mainQueryUsedElementIds.Count);
                        subConditions.Add(string.Format(idWhereConditionFragmentWithPlaceholder, string.Join<long>(", ", mainQueryUsedElementIds.GetRange(0, maxCount))));

                        mainQueryUsedElementIds.RemoveRange(0, maxCount);
                    }
                }

                string statement = String.Format(sqlStatementBase + " ({0})", string.Join(" OR ", subConditions));
                var query = nhSession.CreateSQLQuery(statement).SetResultTransformer(new AliasToEntityMapResultTransformer());
                resultList.AddRange(query.List().Cast<Hashtable>());
            }
            return resultList;
        }
    }
}
