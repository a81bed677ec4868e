/*
 * Supplies the view-data mapping for AvailablePropertyTypeValueViewData over sources typed only as
 * object. It does this by overriding the base class's CopyFromEntity with an empty body.
 */
using System;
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
	public class AvailablePropertyTypeValueViewDataService : EntityViewDataServiceBase<AvailablePropertyTypeValueViewData, object>
	{

		/// <summary>
		/// No argument is read and nothing is assigned. The result view data keeps whatever values
		/// it held when passed in, whatever the depth or filter.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, AvailablePropertyTypeValueViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
		}
	}
}
