/*
 * Fills a RestApiArtifactPropertyMappingViewData from an object-typed source by setting its
 * PropertyValueMappings collection, typed as RestApiArtifactPropertyValueMappingViewData, through
 * ViewDataServiceFactory.QueryViewDataCollection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.ComponentModel.DataAnnotations;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
	public class RestApiArtifactPropertyMappingViewDataService : EntityViewDataServiceBase<RestApiArtifactPropertyMappingViewData, object>
	{

		protected override void CopyFromEntity(RiaSession session, RestApiArtifactPropertyMappingViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			var childrenDepth = Math.Max(0, depth - 1);
			var propertyValueMappings = new List<object>();
			// Uses the list created just above and forwards depth and filter as received. The
			// source and parent entities play no part in what is assigned.
			resultViewData.PropertyValueMappings = ViewDataServiceFactory.QueryViewDataCollection<RestApiArtifactPropertyValueMappingViewData>(session, propertyValueMappings, depth, filter);
		}
	}
}
