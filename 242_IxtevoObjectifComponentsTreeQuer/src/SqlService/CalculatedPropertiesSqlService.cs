/*
 * Looks up the values of the calculated properties for the rows of a tree query that has already
 * run, and returns them keyed first by result property name and then by entity id. For each
 * calculated property it collects the distinct entity identifiers from the base result rows. It
 * then hands them, with the rows and the column aliases, to that property's own
 * GetPropertyValuesByKey. When the query has a context revision point, the overload that takes the
 * revision point id is used. Only the per-key output of that call is kept in the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using NHibernate;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService {
    public class CalculatedPropertiesSqlService {
        private ISession NHibernateSession { get; set; }

        public CalculatedPropertiesSqlService(ISession nHibernateSession) {
            NHibernateSession = nHibernateSession;
        }

        /// <summary>
        /// Returns an empty result when the query has no calculated properties. Otherwise it adds
        /// one dictionary per property that passes the revision filter below.
        /// </summary>
        public CalculatedPropertiesSqlResult LoadCalculatedPropertiesResult(TreeQuery baseQuery, TreeQuerySqlResult baseQuerySqlResult) {
            RevisionPoint contextRevisionPoint = baseQuery.ContextRevisionPoint;

            Dictionary<string, Dictionary<long, object>> returnValues = new Dictionary<string, Dictionary<long, object>>();
            if (baseQuery.TreeQueryProperties.Where(p => p is TreeQueryCalculatedProperty).Count() == 0) {
                return new CalculatedPropertiesSqlResult(returnValues);
            }

            foreach (var calculatedProperty in baseQuery.TreeQueryProperties.Where(p => p is TreeQueryCalculatedProperty).Cast<TreeQueryCalculatedProperty>()) {
                // Revision based query Property is only calculated in revision Mode
                // Non revision based query Property is calculated always, because in revision Mode the table and in Query Mode the revision Table is loaded as latest version
                if (contextRevisionPoint == null || calculatedProperty.CalculatedQueryProperty.IsRevisionContext) {
                    // These are the column aliases under which the property's table wrote its
                    // entity id and hierarchy path into each base result row.
                    string propertyKeyIdentifierColumn = calculatedProperty.Table.EntityIdentifierAlias;
                    string propertyKeyHierarchyPathColumn = calculatedProperty.Table.HierarchyIdPathAlias;

                    // The set removes duplicates: three rows that all carry entity id 7 send "7"
                    // once. Rows whose id column is null are skipped.
                    HashSet<string> entityIds = new HashSet<string>();
                    foreach (Hashtable result in baseQuerySqlResult.ResultRows()) {
                        object keyIdentifier = result[propertyKeyIdentifierColumn];
                        if (keyIdentifier != null) {
                            entityIds.Add(keyIdentifier.ToString());
                        }
                    }

                    Hashtable propertyValues = null;
                    Hashtable propertyValueByKeyColumn = new Hashtable();
                    Hashtable propertyValueByEntityIdColumn = new Hashtable();

                    // With no revision point the current data is read; otherwise the revision
                    // point id is passed so that values are read as of that revision.
                    if (contextRevisionPoint == null) {
                        calculatedProperty.CalculatedQueryProperty.GetPropertyValuesByKey(NHibernateSession, baseQuerySqlResult.ResultRows(), propertyKeyIdentifierColumn, propertyKeyHierarchyPathColumn, entityIds.ToList(), out propertyValues, out propertyValueByKeyColumn, out propertyValueByEntityIdColumn);
                    } else {
                        calculatedProperty.CalculatedQueryProperty.GetPropertyValuesByKey(NHibernateSession, contextRevisionPoint.Id, baseQuerySqlResult.ResultRows(), propertyKeyIdentifierColumn, propertyKeyHierarchyPathColumn, entityIds.ToList(), out propertyValues, out propertyValueByKeyColumn, out propertyValueByEntityIdColumn);
                    }

                    // Keys are converted with Convert.ToInt64, so "42" and 42 both become 42L, and
                    // ToDictionary throws if two keys collapse to the same number. Add throws if
                    // two calculated properties share a ResultPropertyName.
                    returnValues.Add(calculatedProperty.ResultPropertyName, propertyValueByKeyColumn.Cast<DictionaryEntry>().ToDictionary(d => Convert.ToInt64(d.Key), d => d.Value));
                }
            }

            return new CalculatedPropertiesSqlResult(returnValues);
        }
    }
}
