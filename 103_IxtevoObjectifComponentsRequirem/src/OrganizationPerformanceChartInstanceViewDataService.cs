/*
 * Maps an organization performance chart instance wrapper into its view data, and offers such
 * instances as extra children of an organization package view. CopyFromEntity fills the stereotype
 * hierarchy, name, stereotype id and name, and owner id from the wrapper. When there is no
 * wrapper, it takes the owner id from the parent entity instead. LoadExtendingEntities is a static
 * hook keyed on the parent view data type and the extension point name. It yields each chart
 * instance of the package, paired with this view data type.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;


    public class OrganizationPerformanceChartInstanceViewDataService : EntityViewDataServiceBase<OrganizationPerformanceChartInstanceViewData, OrganizationPerformanceChartInstance> {
        protected override void CopyFromEntity(RiaSession session, OrganizationPerformanceChartInstanceViewData resultViewData, object parentEntity, OrganizationPerformanceChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;

                }
                

                if (sourceEntity.Package != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }

            }
            else if (parentEntity != null) {
                // With no source entity, the parent supplies the owner id, so a new item still
                // knows which container it belongs to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) {
            // The match compares the exact full type name as a string, so renaming or moving that
            // view data class would stop these children from being offered.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage) {
                // Because the method uses yield, no query runs until the caller enumerates the
                // result; the filter is handed on to GetItems together with the collection name.
                foreach (var child in GetItems(session, ((IPackage)parentEntity).GetOrganizationPerformanceChartInstances(session), "OrganizationPerformanceChartInstances", filter)) {
                    yield return new KeyValuePair<object, Type>(child, typeof(OrganizationPerformanceChartInstanceViewData));
                }
            }
        }


    }
}
