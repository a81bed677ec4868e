/*
 * The revision counterpart of the collection property info: it is built from a revision table info
 * and a query property revision and keeps the collection query property. It always reports
 * read-only and the kind Unknown. It has only the constructor that takes a stored property
 * revision.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    internal class RevisionCollectionPropertyInfo : RevisionQueryPropertyInfo
    {
        #region constructor
        internal RevisionCollectionPropertyInfo(
         RevisionTableInfo tableInfo, QueryPropertyRevision queryProperty, ICollectionQueryProperty collectionQueryProperty)
         : base(tableInfo, queryProperty)
        {
            CollectionQueryProperty = collectionQueryProperty;
        }
        #endregion

        #region properties
        public ICollectionQueryProperty CollectionQueryProperty { get; private set; }

        internal bool IsReadOnly { get { return true; } }
        #endregion

        /// <summary>
        /// Unknown regardless of what the collection contains.
        /// </summary>
        internal override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.Unknown;
    }
}
