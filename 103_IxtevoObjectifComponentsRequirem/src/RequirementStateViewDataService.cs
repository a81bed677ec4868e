/*
 * Turns a requirement state, which arrives as a plain string name rather than an entity, into view
 * data whose Name is that string.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using System;
	using System.Collections.Generic;

	public class RequirementStateViewDataService
		: EntityViewDataServiceBase<RequirementStateViewData, object> {

		protected override void CopyFromEntity(RiaSession session, 
				RequirementStateViewData resultViewData, 
				object parentEntity, 
				object sourceEntity, 
				Type entityType,
				int depth,
				IEnumerable<Filter> filter) {

            // Null or any non-string source leaves Name at its existing value.
            if (sourceEntity != null && sourceEntity is string)
            {
                resultViewData.Name = (string)sourceEntity;
            }

		}

	}

}
