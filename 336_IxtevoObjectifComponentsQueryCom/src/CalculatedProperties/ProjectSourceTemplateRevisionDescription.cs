/*
 * Supplies, for each project id, the description of the revision point its source template was
 * taken from, as text, using the base class's shared query and batching.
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
    public class ProjectSourceTemplateRevisionDescription : SourceTemplateRevisionCalculatedPropertyBase
    {
        private static readonly string mainQueryString;

        static ProjectSourceTemplateRevisionDescription()
        {
            var sb = new StringBuilder();
            // Reads the revision point description into the shared value alias; the rest of the
            // query, including the {0} slot for the id filter, comes from
            // AppendRootSourceTemplateRevisionQueryPart.
            sb.AppendLine("SELECT " + ProjectTableAlias + ".[ID] AS [" + IdColumnAlias + "], " +
               RevisionPointTableAlias + ".[Description] AS [" + ValueColumnAlias + "]");
            AppendRootSourceTemplateRevisionQueryPart(sb);
            mainQueryString = sb.ToString();
        }

        #region Class variables

        public override Type PropertyType
        {
            get
            {
                return typeof(String);
            }
        }

        public override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                return PropertyTypeKind.Text;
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
        /// A project the query finds no row for keeps an empty string rather than null.
        /// </summary>
        protected override Hashtable InitPropertyValueByKey(List<string> ids)
        {
            var result = new Hashtable(ids.ToDictionary(id => id, id => string.Empty));
            return result;
        }

        /// <summary>
        /// The as cast turns a null or non-string value into null. So a matched project with no
        /// description ends with null, while an unmatched one keeps the empty string.
        /// </summary>
        protected override void ProcessResults(Hashtable row, Hashtable propertyValuesByKey)
        {
            var id = row[QCPC.SourceTemplateRevisionCalculatedPropertyBase.IdColumnAlias].ToString();
            propertyValuesByKey[id] = row[QCPC.SourceTemplateRevisionCalculatedPropertyBase.ValueColumnAlias] as string;
        }

        #endregion // Private and protected methods
    }
}
