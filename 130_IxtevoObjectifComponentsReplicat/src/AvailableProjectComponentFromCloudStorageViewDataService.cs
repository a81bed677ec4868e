/*
 * Defines the view data service for a project component that is available from cloud storage. Its
 * CopyFromEntity has an empty body, so every view data it produces keeps its default values. The
 * import dialog service below requests a collection of this view data type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class AvailableProjectComponentFromCloudStorageViewDataService : EntityViewDataServiceBase<AvailableProjectComponentFromCloudStorageViewData, object>
	{
		/// <summary>
		/// Does nothing with the session, parent, source, depth or filter. Because the entity type
		/// is object, any source is accepted.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, AvailableProjectComponentFromCloudStorageViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
