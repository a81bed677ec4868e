/*
 * Builds three of the built-in query properties that CreateProperty in the other part of this
 * partial class picks by view attribute name. Each factory wraps the attribute's name and display
 * name in a property object. It also tags the property with a BuiltInPropertyName, the key
 * CreateViewDatas later uses to find the result column alias. The two timestamp factories read the
 * same TimeStamp column from different tables: one from the IElement table in the given table's
 * base chain, the other from the given table itself.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public partial class ActivityPortTreeViewTreeGridService
    {
        /// <summary>
        /// Bound to no table field and not selectable. CreateViewDatas fills StereoTypeHierarchy
        /// only after all rows exist, working from each row's StereoTypeId.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var p = new TreeQueryCustomProperty(attributeTable: attributeTable,
                                                dataType: typeof(string),
                                                name: viewAttribute.Name,
                                                displayName: displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
            return p;
        }

        /// <summary>
        /// BaseTableByEntityName looks up the IElement table in the given table's base chain. For
        /// an ACTIVITYPORT table that is the IElement base under its IDependsRelationship table,
        /// not the port table itself.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable.BaseTableByEntityName("IElement"),
                                                     dataType: typeof(DateTime),
                                                     name: viewAttribute.Name,
                                                     displayName: displayName,
                                                     fieldName: "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true
            };
            return p;
        }

        /// <summary>
        /// Reads TimeStamp straight from the table passed in, so its value depends on which table
        /// the caller binds the attribute to. CreateViewDatas reads this value leniently and falls
        /// back to the default DateTime when it is missing.
        /// </summary>
        private TreeQueryProperty CreateElementTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
                                                     dataType: typeof(DateTime),
                                                     name: viewAttribute.Name,
                                                     displayName: displayName,
                                                     fieldName: "TimeStamp")

            {
                BuiltInPropertyName = "ElementTimeStamp",
                IsBuiltInProperty = true
            };
            return p;
        }
    }
}
