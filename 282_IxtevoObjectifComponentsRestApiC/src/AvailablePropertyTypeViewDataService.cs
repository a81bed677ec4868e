/*
 * Fills an AvailablePropertyTypeViewData from an object-typed source by building its
 * PropertyTypeValues collection through ViewDataServiceFactory.QueryViewDataCollection, typed for
 * AvailablePropertyTypeValueViewData.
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
	public class AvailablePropertyTypeViewDataService : EntityViewDataServiceBase<AvailablePropertyTypeViewData, object>
	{

		protected override void CopyFromEntity(RiaSession session, AvailablePropertyTypeViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			var childrenDepth = Math.Max(0, depth - 1);
			var propertyTypeValues = new List<object>();
			// The list handed in is the one created just above, and depth and filter are forwarded
			// as received. Neither sourceEntity nor parentEntity is consulted, so the collection
			// is set the same way whichever entity is being mapped.
			resultViewData.PropertyTypeValues = ViewDataServiceFactory.QueryViewDataCollection<AvailablePropertyTypeValueViewData>(session, propertyTypeValues, depth, filter);
		}
	}
}
