using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// Service class to create and initialize the view data instance 'StaticParameterListData'.
	/// </summary>
	public class StaticParameterListDataService : EntityViewDataServiceBase<StaticParameterListData, object>
	{

            /// <summary>
            /// Creates the view data instance, sets priperties from the entity.
            /// </summary>
            /// <param name="session">The session.</param>
            /// <param name="resultViewData">The view data instance to fill.</param>
            /// <param name="parentEntity">The parent entity.</param>
            /// <param name="sourceEntity">The source entity.</param>
            /// <param name="entityType">Explicit source entity type if source entity is null.</param>
            /// <param name="depth">The depth.</param>
            /// <param name="filter">The filter.</param>
            protected override void CopyFromEntity(RiaSession session, StaticParameterListData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Empty collection so the values are still queried, empty, when the source is not
			// parameter list data.
			IEnumerable<object> viewDatasStaticParameterListValues = new List<object>();

			// Copy scalar properties manually:
			StaticParameterListData staticParameterListData = sourceEntity as StaticParameterListData;
			// The source is itself view data of the same type; any other object leaves Id and the
			// selection flag at their defaults.
			if (staticParameterListData != null)
			{
				resultViewData.Id = staticParameterListData.Id;
				resultViewData.AllowsMultipleSelection = staticParameterListData.AllowsMultipleSelection;
				// A null value list yields an empty collection rather than a null one.
				if (staticParameterListData.StaticParameterListValues != null)
					viewDatasStaticParameterListValues = staticParameterListData.StaticParameterListValues.Items.Cast<object>();
			}
			resultViewData.StaticParameterListValues = ViewDataServiceFactory.QueryViewDataCollection<ParameterListValueData>(session, viewDatasStaticParameterListValues, depth, filter);
		}
	}
}
