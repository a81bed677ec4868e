/*
 * Describes an ISqlFilterFragmentBuilder in view data: its condition type name, the full name of
 * its runtime type and, when it can be resolved, the simple name of the session's context entity
 * type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SqlFilterFragmentViewDataService : EntityViewDataServiceBase<SqlFilterFragmentViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, SqlFilterFragmentViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// A null source or one of another type fails the cast and leads to an
			// ArgumentException.
			ISqlFilterFragmentBuilder filterFragmentBuilder = sourceEntity as ISqlFilterFragmentBuilder;
			if(filterFragmentBuilder == null)
			{
				throw new System.ArgumentException("SourceEntity must not be null and of type ISqlFilterFragmentBuilder.");
			}
			resultViewData.ConditionTypeName = filterFragmentBuilder.ConditionTypeName;
			resultViewData.BuilderTypeFullName = filterFragmentBuilder.GetType().FullName;
			Type sessionContextType;
			// The session info is cast to ObjectifSessionInfo, and the context entity's type id is
			// looked up as a full type name. If the lookup fails, SessionContextTypeName stays
			// unset.
			if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(((ObjectifSessionInfo)(object)session.SessionInfo).ContextEntityId.EntityTypeId, out sessionContextType))
			{
				resultViewData.SessionContextTypeName = sessionContextType.Name;
			}
		}
	}
}
