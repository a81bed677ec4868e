/*
 * Copies the description of one filterable property from a ContextFilterPropertyInfo into
 * ContextFilterPropertyViewData: its navigation path, name, kinds, accepted values and
 * localization strings. The source is typed as object, so the method casts it first. It copies
 * nothing when the source is null or of another type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ContextFilterPropertyViewDataService
        : EntityViewDataServiceBase<ContextFilterPropertyViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ContextFilterPropertyViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // An 'as' cast gives null both for a null source and for a source of any other type,
            // and either case returns with the view data untouched.
            var propertyInfo = sourceEntity as ContextFilterPropertyInfo;
            if (propertyInfo == null)
            {
                return;
            }
            resultViewData.NavigationPath = propertyInfo.NavigationPath;
            resultViewData.PropertyName = propertyInfo.PropertyName;
            resultViewData.PropertyKind = propertyInfo.PropertyKind;
            resultViewData.PropertyTypeKind = propertyInfo.PropertyTypeKind;
            // Both list fields get an empty list in place of null, so readers can enumerate them
            // without a null check. PropertyLocalizationString has no such default and may stay
            // null.
            resultViewData.NavigationPathLocalizationStrings = propertyInfo.NavigationPathLocalizationStrings ?? new List<string>();
            resultViewData.AcceptedValues = propertyInfo.AcceptedValues ?? new List<string>();
            resultViewData.PropertyLocalizationString = propertyInfo.PropertyLocalizationString;
        }
    }
}
