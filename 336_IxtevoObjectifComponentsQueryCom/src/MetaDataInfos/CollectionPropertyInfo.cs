/*
 * Describes a query column backed by a collection query property, built either from a stored
 * QueryProperty or from a bare property name. Every instance reports itself read-only and gives
 * the property kind Unknown, whatever the collection holds.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    internal class CollectionPropertyInfo : QueryPropertyInfo
    {
        #region constructor
        internal CollectionPropertyInfo(
         TableInfo tableInfo, Objectif.Components.EntityComponent.Entities.QueryProperty queryProperty, ICollectionQueryProperty collectionQueryProperty)
         : base(tableInfo, queryProperty)
        {
            CollectionQueryProperty = collectionQueryProperty;
        }

        internal CollectionPropertyInfo(
         TableInfo tableInfo, string propertyName, ICollectionQueryProperty collectionQueryProperty)
         : base(tableInfo, propertyName )
        {
            CollectionQueryProperty = collectionQueryProperty;
        }
        #endregion

        #region properties
        public ICollectionQueryProperty CollectionQueryProperty { get; private set; }

        /// <summary>
        /// Fixed to true for every instance; no setter or constructor changes it.
        /// </summary>
        internal bool IsReadOnly { get { return true; } }

        /// <summary>
        /// Unknown is returned regardless of the collection's element type.
        /// </summary>
        internal override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.Unknown;
        #endregion
    }
}
