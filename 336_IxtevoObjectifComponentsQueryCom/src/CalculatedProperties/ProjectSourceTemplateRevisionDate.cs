/*
 * Supplies, for each project id, the time of the revision point its source template was taken
 * from, as a nullable UTC date. The query text is built once in the static constructor from the
 * base class's shared FROM/JOIN/WHERE part. The base class then fills it with batched id lists,
 * runs it and hands each row to ProcessResults.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using NHibernate;
using System.Text;
using QCPC = Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    public class ProjectSourceTemplateRevisionDate : SourceTemplateRevisionCalculatedPropertyBase
    {
        private static readonly string mainQueryString;

        static ProjectSourceTemplateRevisionDate()
        {
            var sb = new StringBuilder();
            // Selects the project id and the revision point time under the base class aliases, so
            // ProcessResults can read them by the same names.
            sb.AppendLine("SELECT " + ProjectTableAlias + ".[ID] AS [" + IdColumnAlias + "], " +
                RevisionPointTableAlias + ".[Time] AS [" + ValueColumnAlias + "]");
            AppendRootSourceTemplateRevisionQueryPart(sb);
            mainQueryString = sb.ToString();
        }

        #region Class variables

        public override Type PropertyType
        {
            get
            {
                return typeof(DateTime?);
            }
        }

        public override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                return PropertyTypeKind.DateTime;
            }
        }

        /// <summary>
        /// True marks the revision point times of this column as UTC.
        /// </summary>
        public override bool IsUtcTime
        {
            get
            {
                return true;
            }
        }

        #endregion // Class variables

        #region Initializer

        #endregion // Initializer
        #region Public methods

        #endregion // Public methods
        #region Private and protected methods

        protected override string GetEntityQuery()
        {
            return mainQueryString;
        }

        /// <summary>
        /// Every id starts as null, so a project the query returns no row for ends with no date.
        /// Duplicate ids make ToDictionary throw.
        /// </summary>
        protected override Hashtable InitPropertyValueByKey(List<string> ids)
        {
            var timeByKey = ids.ToDictionary(id => id, id => (DateTime?)null);

            return new Hashtable(timeByKey);
        }

        /// <summary>
        /// A null value column leaves the result null; otherwise the boxed date is cast and
        /// overwrites the initial entry under the id's string form.
        /// </summary>
        protected override void ProcessResults(Hashtable row, Hashtable propertyValuesByKey)
        {
            var id = row[QCPC.SourceTemplateRevisionCalculatedPropertyBase.IdColumnAlias].ToString();
            DateTime? result = null;
            if (row[QCPC.SourceTemplateRevisionCalculatedPropertyBase.ValueColumnAlias] != null)
            {
                result = (DateTime?)row[QCPC.SourceTemplateRevisionCalculatedPropertyBase.ValueColumnAlias];
            }

            propertyValuesByKey[id] = result;
        }

        #endregion // Private and protected methods
    }
}
