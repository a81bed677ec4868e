using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    /// <summary>
    /// This class holds information for a properties for sql queries.
    /// </summary>
    internal abstract class QueryPropertyInfo : QueryPropertyInfoBase<TableInfo>
    {
        private QueryProperty _queryProperty;

        /// <summary>
        /// Keeps the query property so QueryPropertyUuid can report its Uuid.
        /// </summary>
        protected QueryPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty)
            : base(tableInfo, queryProperty.Name)
        {
            _queryProperty = queryProperty;
        }

        /// <summary>
        /// Used for properties that have no query property; QueryPropertyUuid then falls back to
        /// TransientPropertyId.
        /// </summary>
        protected QueryPropertyInfo(TableInfo tableInfo, string propertyName)
            : base(tableInfo, propertyName)
        {
            _queryProperty = null;
        }

        /// <summary>
        /// Uuid of the associated query property, or the transient id if there is none.
        /// </summary>
        internal override Guid QueryPropertyUuid => _queryProperty?.Uuid ?? TransientPropertyId;

        /// <summary>
        /// Associated query property.
        /// </summary>
        public QueryProperty QueryProperty
        {
            get { return _queryProperty; }
            protected set { _queryProperty = value; }
        }
    }
}
