/*
 * Supplies the view-data mapping for RestApiArtifactPropertyValueMappingViewData over object-typed
 * sources. It does this by overriding the base class's CopyFromEntity with an empty body.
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
	public class RestApiArtifactPropertyValueMappingViewDataService : EntityViewDataServiceBase<RestApiArtifactPropertyValueMappingViewData, object>
	{

		/// <summary>
		/// Nothing is read from the session, entities, depth or filter, and nothing is assigned.
		/// The result view data comes out exactly as it went in.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, RestApiArtifactPropertyValueMappingViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
		}
	}
}
