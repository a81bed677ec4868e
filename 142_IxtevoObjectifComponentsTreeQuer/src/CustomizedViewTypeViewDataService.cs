/*
 * Converts between CustomizedViewType entities and CustomizedViewTypeViewData for the tree query
 * component, through overrides of the base service's hooks. CopyFromEntity fills view data from an
 * entity, or only its owner id when there is no entity yet. CopyToEntity writes the edited fields
 * back and saves the entity in the session. CreateEntity builds a new entity and attaches it to
 * whatever kind of parent it is given. LoadExtendingEntities supplies CustomizedViewType children
 * for the package and pattern nodes that offer an AdditionalChildren extension point.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class CustomizedViewTypeViewDataService : EntityViewDataServiceBase<CustomizedViewTypeViewData, CustomizedViewType>
    {
        /// <summary>
        /// With a source entity, the view data gets identity, name, icon, stereotype and owner;
        /// without one, it only gets the parent's id as owner so a new, unsaved item still knows
        /// where it belongs.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, CustomizedViewTypeViewData resultViewData, object parentEntity, CustomizedViewType sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                ViewType viewType = sourceEntity.GetViewType(session);
                // ViewDataTypeId stays unset when no view type can be resolved for this customized
                // view.
                if (viewType != null)
                {
                    resultViewData.ViewDataTypeId = viewType.FullyQualifiedName;
                }
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.ViewUuid = sourceEntity.ViewUuid;
                resultViewData.CustomizedViewUuid = sourceEntity.CustomizedViewUuid;

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Icon = sourceEntity.Icon;

                if (sourceEntity.StereoType != null)
                {
                    // This id is what CopyToEntity later hands to QueryEntity to restore the
                    // StereoType reference.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Owner is not written here; the parent link is set only when CreateEntity builds the
        /// entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, CustomizedViewType targetEntity, CustomizedViewTypeViewData sourceViewData)
        {
            targetEntity.ViewUuid = sourceViewData.ViewUuid;
            targetEntity.CustomizedViewUuid = sourceViewData.CustomizedViewUuid;
            targetEntity.Name = sourceViewData.Name;

            // The stereotype is not copied from the view data but resolved from the id that
            // CopyFromEntity stored.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Icon = sourceViewData.Icon;
            // Saving here makes the copied values part of the session's pending work.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Parent kinds are tested in order and the first match wins, so the specific types must
        /// stay ahead of the general IElement test; null is returned when nothing matches.
        /// </summary>
        protected override CustomizedViewType CreateEntity(RiaSession session, object parentEntity)
        {
            CustomizedViewType result = null;
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                result = new CustomizedViewType();
                result.ParentAsPackage = package;
            }
            else if (parentEntity is CustomizedViewTypeComposition)
            {
                CustomizedViewTypeComposition customizedViewTypeComposition = (CustomizedViewTypeComposition)parentEntity;
                result = new CustomizedViewType();
                result.ParentAsCustomizedViewTypeComposition = customizedViewTypeComposition;
            }
            else if (parentEntity is CustomizedViewTypeExtension)
            {
                CustomizedViewTypeExtension customizedViewTypeExtension = (CustomizedViewTypeExtension)parentEntity;
                result = new CustomizedViewType();
                result.ParentAsCustomizedViewTypeExtension = customizedViewTypeExtension;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                result = new CustomizedViewType();
                result.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                result = new CustomizedViewType();
                // For a generic element the new entity joins its owned elements collection instead
                // of getting a typed parent property.
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on its inner instance, so a wrapper
                // around a Pattern yields an entity with ParentAsPattern set.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Extends the sub-tree below a node for the extension points below in PackageViewDatas, PatternViewDatas
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(
            RiaSession session,
            System.Type parentViewDataType,
            string extensionPointName,
            object parentEntity,
            IEnumerable<Filter> filter)
        {
            // Extension points for CustomizedViewType in PackageViewDatas: SystemPackageViewData and OrgPackageViewData.

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity is IPackage)
            {
                // Iterator results are produced lazily, only as the caller enumerates them; each
                // child is paired with the view data type the tree should build for it.
                foreach (object v in GetItems(session,
                    ((IPackage)parentEntity).CustomizedViewTypes,
                    "CustomizedViewTypes",
                    filter))
                {
                    yield return new KeyValuePair<object, System.Type>(v, typeof(CustomizedViewTypeViewData));
                }
            }

            // Organisation packages list the same CustomizedViewTypes collection as system
            // packages.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity is IPackage)
            {
                foreach (object v in GetItems(session,
                    ((IPackage)parentEntity).CustomizedViewTypes,
                    "CustomizedViewTypes",
                    filter))
                {
                    yield return new KeyValuePair<object, System.Type>(v, typeof(CustomizedViewTypeViewData));
                }
            }

            // Extension point for CustomizedViewType in PatternViewDatas: PatternViewData.

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity is Pattern)
            {
                // Pattern nodes draw from PatternCustomizedViewTypes instead of a package's
                // collection.
                foreach (object v in GetItems(session,
                    ((Pattern)parentEntity).PatternCustomizedViewTypes,
                    "PatternCustomizedViewTypes",
                    filter))
                {
                    yield return new KeyValuePair<object, System.Type>(v, typeof(CustomizedViewTypeViewData));
                }
            }
        }
    }
}
