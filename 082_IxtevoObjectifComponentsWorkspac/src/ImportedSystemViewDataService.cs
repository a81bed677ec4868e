/*
 * Provides ImportedSystemViewData through the shared base service, accepting any object as the
 * source entity.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class ImportedSystemViewDataService : EntityViewDataServiceBase<ImportedSystemViewData, object>
	{
		/// <summary>
		/// Copies nothing, so every property of the result keeps the value it had when it was
		/// constructed.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ImportedSystemViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
