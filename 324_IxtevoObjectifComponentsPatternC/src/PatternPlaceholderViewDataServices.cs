/*
 * Four view data services build the placeholder part of the pattern dialog from pattern service
 * data objects. Entity placeholders flow through PatternDialogEntityPlaceholderViewDataService,
 * which hands each of their property placeholders to
 * PatternDialogEntityPropertyPlaceholderViewDataService. Property placeholders flow through
 * PatternPropertyPlaceholderViewDataService, which hands each entity requesting them to
 * PatternPropertyPlaceholderEntityViewDataService. Every service only reads its source. A source
 * of the wrong type leaves the view data at its defaults and raises no error; the two parent
 * services then build their nested list from an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternDialogEntityPropertyPlaceholderViewDataService : EntityViewDataServiceBase<PatternDialogEntityPropertyPlaceholderViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PatternDialogEntityPropertyPlaceholderViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            // A source of any other type, or null, leaves every field at its default without an
            // error.
            var entityPropertyPlaceholder = sourceEntity as PlaceholderConfigurationEntityPropertyPlaceholder;
            if (entityPropertyPlaceholder != null)
            {
                resultViewData.PropertyName = entityPropertyPlaceholder.PropertyName;
                resultViewData.PlaceholderName = entityPropertyPlaceholder.PlaceholderName;
                resultViewData.PropertyTypeKind = entityPropertyPlaceholder.PropertyTypeKind;
                resultViewData.LocalizationKey = entityPropertyPlaceholder.LocalizationKey;
            }
        }
    }

    public class PatternDialogEntityPlaceholderViewDataService : EntityViewDataServiceBase<PatternDialogEntityPlaceholderViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PatternDialogEntityPlaceholderViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);

            // The list starts empty, so a source of the wrong type still produces a
            // PropertyPlaceholders collection built from no items instead of failing on a null
            // sequence.
            IEnumerable<object> propertyPlaceholders = new List<object>();

            var entityPlaceholder = sourceEntity as PlaceholderConfigurationEntityWithPlaceholders;
            if (entityPlaceholder != null)
            {
                resultViewData.UniqueIdentifier = entityPlaceholder.UniqueIdentifier;
                resultViewData.Name = entityPlaceholder.Name;
                resultViewData.StereoTypeHierarchy = entityPlaceholder.StereoTypeHierarchy;
                resultViewData.StereoTypeName = entityPlaceholder.StereoTypeName;
                resultViewData.QualifiedPath = entityPlaceholder.QualifiedPath;

                propertyPlaceholders = entityPlaceholder.Properties;
            }

            // Each property placeholder becomes a PatternDialogEntityPropertyPlaceholderViewData
            // through the factory, with the caller's depth and filter.
            resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogEntityPropertyPlaceholderViewData>(session, propertyPlaceholders, depth, filter);
        }
    }

    public class PatternPropertyPlaceholderViewDataService : EntityViewDataServiceBase<PatternPropertyPlaceholderViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PatternPropertyPlaceholderViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);

            IEnumerable<object> propertyPlaceholders = new List<object>();

            var placeholderDataObject = sourceEntity as EntityPropertyPlaceholderDataObject;
            if (placeholderDataObject != null)
            {
                resultViewData.PlaceholderDisplayName = placeholderDataObject.PlaceholderDisplayName;
                resultViewData.PropertyTypeKind = placeholderDataObject.PropertyTypeKind;
                resultViewData.IsDateTime = placeholderDataObject.IsDateTime;
                resultViewData.IsRequestedByActivity = placeholderDataObject.IsRequestedByActivity;

                // Only the dictionary's values are passed on and its keys are dropped, so the
                // requesting entities reach the view data in the dictionary's enumeration order.
                propertyPlaceholders = placeholderDataObject.RequestingEntities.Values;
            }

            // Each requesting entity is mapped by PatternPropertyPlaceholderEntityViewDataService,
            // the last service in this file.
            resultViewData.RequestingEntities = ViewDataServiceFactory.QueryViewDataCollection<PatternPropertyPlaceholderEntityViewData>(session, propertyPlaceholders, depth, filter);
        }
    }

    public class PatternPropertyPlaceholderEntityViewDataService : EntityViewDataServiceBase<PatternPropertyPlaceholderEntityViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PatternPropertyPlaceholderEntityViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            var placeholderRequestingEntityDataObject = sourceEntity as EntityPropertyPlaceholderRequestingEntityDataObject;
            if (placeholderRequestingEntityDataObject != null)
            {
                resultViewData.UniqueIdentifier = placeholderRequestingEntityDataObject.UniqueIdentifier;
                // ToList copies the properties into a new list at copy time, so later additions to
                // or removals from the data object's collection do not show in the view data.
                resultViewData.Properties = placeholderRequestingEntityDataObject.Properties.ToList();
            }
        }
    }
}
