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
	/// Service class to create and initialize the view data instance 'ProcessConfigurationTypeData'.
	/// </summary>
	public class ProcessConfigurationTypeDataService : EntityViewDataServiceBase<ProcessConfigurationTypeData, object>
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
                protected override void CopyFromEntity(RiaSession session, ProcessConfigurationTypeData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Empty collections so both parameter lists are still queried, empty, when the source
			// is not configuration type data.
			IEnumerable<object> viewDatasStaticParameterList = new List<object>();
			IEnumerable<object> viewDatasInputParameter = new List<object>();

			// Copy scalar properties manually:
			ProcessConfigurationTypeData configurationTypeData = sourceEntity as ProcessConfigurationTypeData;
			// The source is itself view data of the same type, copied field by field; any other
			// source object leaves the scalars at their defaults.
			if (configurationTypeData != null)
			{
				resultViewData.Id = configurationTypeData.Id;
				resultViewData.AllowMultiple = configurationTypeData.AllowMultiple;
				resultViewData.FullTypeName = configurationTypeData.FullTypeName;
				resultViewData.IsUsed = configurationTypeData.IsUsed;
				resultViewData.SupportedInvokeTypes = configurationTypeData.SupportedInvokeTypes;
				// A null list yields an empty collection rather than a null one.
				if (configurationTypeData.StaticParameterList != null)
					viewDatasStaticParameterList = configurationTypeData.StaticParameterList.Items.Cast<object>();
				if (configurationTypeData.InputParameter != null)
					viewDatasInputParameter = configurationTypeData.InputParameter.Items.Cast<object>();
			}
			resultViewData.StaticParameterList = ViewDataServiceFactory.QueryViewDataCollection<StaticParameterListData>(session, viewDatasStaticParameterList, depth, filter);
			resultViewData.InputParameter = ViewDataServiceFactory.QueryViewDataCollection<InputParameterData>(session, viewDatasInputParameter, depth, filter);
		}
	}
}
