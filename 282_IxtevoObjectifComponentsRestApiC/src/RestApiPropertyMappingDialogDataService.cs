/*
 * Fills a RestApiPropertyMappingDialogData from an object-typed source with two collections built
 * through ViewDataServiceFactory.QueryViewDataCollection. The artifact mappings are typed as
 * RestApiArtifactMappingViewData and the available stereotypes as AvailableStereoTypeViewData.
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
	public class RestApiPropertyMappingDialogDataService : EntityViewDataServiceBase<RestApiPropertyMappingDialogData, object>
	{

		protected override void CopyFromEntity(RiaSession session, RestApiPropertyMappingDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			var childrenDepth = Math.Max(0, depth - 1);
			var artifactMappings = new List<object>();
			var availableStereoTypes = new List<IStereoType>();
			// Both queries take lists created in this method, plus the depth and filter as
			// received. The source and parent entities are not read.
			resultViewData.ArtifactMappings = ViewDataServiceFactory.QueryViewDataCollection<RestApiArtifactMappingViewData>(session, artifactMappings, depth, filter);
			// The stereotype list is typed IStereoType, the same entity type that
			// AvailableStereoTypeViewDataService maps, while the artifact list is plain object.
			resultViewData.AvailableStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<AvailableStereoTypeViewData>(session, availableStereoTypes, depth, filter);
		}
	}
}
