/*
 * Turns a property type entity into ReqIF property-type view data. CopyFromEntity copies the name
 * and Uuid, resolves the owner id, stores a numeric code from GetPropertyType and hands any sorted
 * enum values to ViewDataServiceFactory as ReqIfEnumValueViewData. When sourceEntity is null only
 * the owner id is set, taken from parentEntity, and the enum values collection is built from an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Nh = NHibernate;
using NhExtensions = NHibernate.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfPropertyTypeViewDataService : EntityViewDataServiceBase<ReqIfPropertyTypeViewData, IPropertyType>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ReqIfPropertyTypeViewData resultViewData,
            Object parentEntity,
            IPropertyType sourceEntity,
            Type entityType,
            Int32 depth,
            IEnumerable<Filter> filter
        ) {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<IEnumPropertyTypeValue> enumValuesToCopy = new List<IEnumPropertyTypeValue>();
            // The is test is false for null too, so a null source or a non-enum type keeps the
            // empty list; enum types supply GetSortedValues in the order that method returns.
            if (sourceEntity is IEnumPropertyType) {
                enumValuesToCopy = ((IEnumPropertyType)sourceEntity).GetSortedValues();
            }

            if (sourceEntity != null) {
                resultViewData.PropertyType = GetPropertyType(sourceEntity);
            }

            if (sourceEntity != null) {
                GrandChildCounts enumValueGrandChildCounts = null;
                if (depth == 1) {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    enumValueGrandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                // A source without a Parent leaves OwnerEntityId unset; parentEntity is used only
                // in the else branch, when sourceEntity itself is null.
                if (sourceEntity.Parent != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            
            // Assigned on every call, whatever the source, so EnumValues is never left over from
            // an earlier state; at worst it comes from the empty list.
            resultViewData.EnumValues = ViewDataServiceFactory.QueryViewDataCollection<ReqIfEnumValueViewData>(session, enumValuesToCopy, depth, filter);
        }
         
        /// <summary>
        /// Maps the property type to a numeric code. Types not listed fall through
        /// to 0, the same code as Text.
        /// </summary>
        private Int64 GetPropertyType(IPropertyType propertyType)
        {
            // Worked cases: a date type returns 4, a boolean type 8, an element reference 10.
            // Codes 0 to 10 each belong to one case, except that 0 is shared by string and the
            // fallback.
            switch (propertyType.Type) {
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    // Large text is the only case that looks beyond Type: Html format gives 5, any
                    // other format 6.
                    if(propertyType.LargeTextFormat == LargeTextFormat.Html) {
                        return 5L;
                    }
                    return 6L;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    return 0L;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    return 2L;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return 8L;
                case PropertyTypeType.Version:
                    return 7L;
                case PropertyTypeType.Any:
                    return 3L;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    return 1L;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return 9L;
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return 4L;
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    return 10L;
            }
            return 0L;
        }
    }
}
