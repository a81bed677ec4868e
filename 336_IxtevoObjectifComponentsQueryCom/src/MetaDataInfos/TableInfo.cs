using System;
using NHibernate.Metadata;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    /// <summary>
    /// Structure to provide information for a ContextType,
    /// its related DatabaseInfo and ClassMetaData
    /// and if not a single Table then info table type and uuid
    /// </summary>
    internal class TableInfo : TableInfoBase
    {
        /// <summary>
        /// Creates the table info without a table alias.
        /// </summary>
        internal TableInfo(Guid guid, IClassMetadata metaData, Type contextType, Type contextEntityType,
            IStereoType contexStereoType)
            : this(guid, metaData, contextType, contextEntityType, contexStereoType, null)
        {
        }

        internal TableInfo(Guid guid, IClassMetadata metaData, Type contextType, Type contextEntityType,
            IStereoType contexStereoType, string tableAlias)
            : base(guid, metaData, contextType, contextEntityType, tableAlias)
        {
            // May be null; UserDefinedPropertyInfo then treats the table as not bound to a
            // specific stereotype.
            ContexStereoType = contexStereoType;
        }

        internal IStereoType ContexStereoType { get; set; }
    }
}
