/*
 * Presents the requirements derived from a use case as slices. Each UseCaseDerivedReqRshp
 * relationship becomes view data for its Requirement, with the requirement's id, name, stereotype
 * and stereotype hierarchy, owned by the parent requirement. LoadExtendingEntities attaches these
 * slices to a use case's view as additional children by yielding each relationship paired with the
 * slice view data type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic; 
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class UseCaseDerivedSliceViewDataService : EntityViewDataServiceBase<UseCaseDerivedSliceViewData, UseCaseDerivedReqRshp>
	{
		protected override void CopyFromEntity(RiaSession session, UseCaseDerivedSliceViewData resultViewData, object parentEntity, UseCaseDerivedReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The hierarchy is built from the requirement's stereotype, but it is only computed
			// when the relationship's own Instance.StereoType is also set.
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null && sourceEntity.Requirement != null && sourceEntity.Requirement.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Requirement.StereoType.GetStereoTypeHierarchy(session);
            }
			if (sourceEntity != null)
			{

                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                    resultViewData.Name = sourceEntity.Requirement.Instance.Name;
                    if (sourceEntity.Requirement.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                    }
                }
                if (sourceEntity.ParentRequirement != null)
                {
                    // The owner is the ParentRequirement, not the parent argument, which is used
                    // only when no relationship is given.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
                }
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Yields nothing unless the parent view data type's full name is exactly the use case
			// view data, the extension point is AdditionalChildren and the parent entity is an
			// IUseCase; matching on the name string excludes subclasses. Because this is an
			// iterator, these checks run only once the result is enumerated.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Entities.IUseCase)
			{
						// Each relationship returned by GetItems for the use case, the type name
						// and the filter is paired with UseCaseDerivedSliceViewData as the view
						// data type to build.
						foreach (var item in GetItems<UseCaseDerivedReqRshp>(session, ((IUseCase)parentEntity).GetUseCaseDerivedReqRshp(session), "UseCaseDerivedReqRshp", filter))
						{
							yield return new KeyValuePair<object, Type>(item, typeof(UseCaseDerivedSliceViewData));
						}
			}
		}		
	}
}
