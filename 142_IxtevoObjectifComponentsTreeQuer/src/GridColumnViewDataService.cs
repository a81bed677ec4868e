/*
 * Fills GridColumnViewData for a CustomizedViewAttribute by reusing the column the owning view's
 * grid service already computes. The attribute's customized view is climbed to its top-most
 * composition parent, that view's type selects a tree query service, and if the service is a
 * TreeGridServiceBase its full column list is searched for the column whose entity id matches the
 * attribute. Every other source type leaves the view data untouched.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    /// <summary>
    /// The entity type is object, so CopyFromEntity receives any source and acts only on
    /// CustomizedViewAttribute.
    /// </summary>
    public class GridColumnViewDataService : EntityViewDataServiceBase<GridColumnViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, GridColumnViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity is CustomizedViewAttribute)
            {
                CustomizedViewAttribute cva = (CustomizedViewAttribute)sourceEntity;
                // Compared later with EqualsIgnoreVersion, so a column built from a different
                // version of the same attribute still matches.
                EntityId customizedViewAttributeId = EntityService.GetEntityId(session, cva);
                // Columns are produced for the outermost view, so an attribute of a nested
                // composition is looked up there.
                CustomizedViewType customizedViewType = GetTopMostCustomizedViewType(cva.CustomizedViewType);
                ViewType viewType = customizedViewType.GetViewType(session);

                ITreeQueryService treeQueryService;
                // When no service is registered for this view type name, nothing is copied.
                if (TreeQueryServiceFactory.TryGetTreeQueryService(session, viewType.FullyQualifiedName, out treeQueryService))
                {
                    // Only grid services provide columns; any other query service leaves the
                    // result empty.
                    TreeGridServiceBase treeGridService = treeQueryService as TreeGridServiceBase;
                    if (treeGridService != null)
                    {
                        // Builds every column of the view and keeps the first matching one, so
                        // cost grows with the number of columns.
                        GridColumnViewData gridColumnViewData = treeGridService.
                            GetTreeGridColumns(session, customizedViewType).
                            FirstOrDefault(column => column.EntityId.EqualsIgnoreVersion(customizedViewAttributeId));

                        if (gridColumnViewData != null)
                        {
                            resultViewData.Key = gridColumnViewData.Key;
                            resultViewData.DisplayName = gridColumnViewData.DisplayName;
                            resultViewData.FullTypeName = gridColumnViewData.FullTypeName;
                            resultViewData.LargeTextFormat = gridColumnViewData.LargeTextFormat;
                            resultViewData.ByteArrayFormat = gridColumnViewData.ByteArrayFormat;
                            resultViewData.IsUserDefinedProperty = gridColumnViewData.IsUserDefinedProperty;
                            resultViewData.IsBuiltInProperty = gridColumnViewData.IsBuiltInProperty;
                            resultViewData.IsReadOnly = gridColumnViewData.IsReadOnly;
                            resultViewData.TreeQueryPropertyTypeKind = gridColumnViewData.TreeQueryPropertyTypeKind;
                            resultViewData.EnumValues = gridColumnViewData.EnumValues;
                            resultViewData.IsBuiltInProperty = gridColumnViewData.IsBuiltInProperty;
                            resultViewData.SortIndex = gridColumnViewData.SortIndex;
                            resultViewData.SortOrder = gridColumnViewData.SortOrder;
                            resultViewData.DateTimeFormat = gridColumnViewData.DateTimeFormat;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk: from view C inside a composition of B, and B inside a composition of A
        /// with no composition parent, the result is A.
        /// </summary>
        private CustomizedViewType GetTopMostCustomizedViewType(CustomizedViewType customizedViewType)
        {
            if(customizedViewType.ParentAsCustomizedViewTypeComposition == null)
            {
                return customizedViewType;
            }
            else
            {
                return GetTopMostCustomizedViewType(customizedViewType.ParentAsCustomizedViewTypeComposition.ParentCustomizedViewType);
            }
        }
    }
}
