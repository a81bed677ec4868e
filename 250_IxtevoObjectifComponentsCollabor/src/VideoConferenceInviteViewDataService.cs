/*
 * Supplies the video conference invite view without reading any entity data. The copy step sets no
 * fields, so the view keeps whatever values it already holds.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class VideoConferenceInviteViewDataService : EntityViewDataServiceBase<VideoConferenceInviteViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, VideoConferenceInviteViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
