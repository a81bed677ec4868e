/*
 * Fills the row data of a mail selection dialog: subject, sender and receive time are copied from
 * the mail along with its owner id, and when no mail exists only the owner id is set, from the
 * parent. No write-back or creation is overridden here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SelectMailDialogMailViewDataService : EntityViewDataServiceBase<SelectMailDialogMailViewData, Mail>
	{
		protected override void CopyFromEntity(RiaSession session, SelectMailDialogMailViewData resultViewData, object parentEntity, Mail sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Subject = sourceEntity.Subject;
				resultViewData.From = sourceEntity.From;
				resultViewData.ReceiveDateTime = sourceEntity.ReceiveDateTime;
				// The owner id stays unset when the mail has no owner.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}
	}
}
