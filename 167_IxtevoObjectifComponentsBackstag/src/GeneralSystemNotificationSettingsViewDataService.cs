/*
 * Fills GeneralSystemNotificationSettingsViewData from a GeneralSystemNotificationSettings object
 * that reaches the service as a plain object. Because the entity type parameter is object, the
 * source is cast with as. Anything else, including null, leaves the view data untouched. Each
 * setting is copied one to one: the summary interval, the link, hyperlink and reply-link flags,
 * the mail and summary switches, one flag per weekday, and the scope kind. Only reading is
 * overridden here, and the parent, depth and filters are not used.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class GeneralSystemNotificationSettingsViewDataService 
		: EntityViewDataServiceBase<GeneralSystemNotificationSettingsViewData, object>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			GeneralSystemNotificationSettingsViewData resultViewData,
			object parentEntity, 
			object sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// The as cast returns null rather than throwing when the object is of another type.
			GeneralSystemNotificationSettings generalSystemNotificationSettings = sourceEntity as GeneralSystemNotificationSettings;
			if (generalSystemNotificationSettings != null)
			{
				resultViewData.GenerateSummaryInterval = generalSystemNotificationSettings.GenerateSummaryInterval;
				resultViewData.GenerateLinkAttachmentsForSharedElements = generalSystemNotificationSettings.GenerateLinkAttachmentsForSharedElements;
				resultViewData.GenerateHyperlinksForSharedElements = generalSystemNotificationSettings.GenerateHyperlinksForSharedElements;
				resultViewData.GenerateReplyLinksToEditors = generalSystemNotificationSettings.GenerateReplyLinksToEditors;
				resultViewData.SendNotificationsImmediatelyByMail = generalSystemNotificationSettings.SendNotificationsImmediatelyByMail;
				resultViewData.GenerateOnlyUnreadNotificationsIntoSummary = generalSystemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary;
				resultViewData.SendSummaryOnlyWithExistingSystemNotification = generalSystemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification;
				// The seven weekday flags are copied independently; nothing here requires any of
				// them to be set.
				resultViewData.SendOnMondays = generalSystemNotificationSettings.SendOnMondays;
				resultViewData.SendOnTuesdays = generalSystemNotificationSettings.SendOnTuesdays;
				resultViewData.SendOnWednesdays = generalSystemNotificationSettings.SendOnWednesdays;
				resultViewData.SendOnThursdays = generalSystemNotificationSettings.SendOnThursdays;
				resultViewData.SendOnFridays = generalSystemNotificationSettings.SendOnFridays;
				resultViewData.SendOnSaturdays = generalSystemNotificationSettings.SendOnSaturdays;
				resultViewData.SendOnSundays = generalSystemNotificationSettings.SendOnSundays;
				// Scope kind is copied last, along with the other settings.
				resultViewData.ScopeKind = generalSystemNotificationSettings.ScopeKind;
			}
		}
	}
}
