/*
 * Maps a ConfigurationPlaceholder into its view data: position, name, question, replacement flag,
 * tool tip and a list of its context organization or project Uuids. Any other source object leaves
 * the view data untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ConfigurationPlaceholderViewDataService : EntityViewDataServiceBase<ConfigurationPlaceholderViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ConfigurationPlaceholderViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The entity type is object, so this pattern test both filters and casts; a null
			// source also fails it and returns early.
			if(!(sourceEntity is ConfigurationPlaceholder configurationItem))
			{
				return;
			}

			resultViewData.Position = configurationItem.Position;
			resultViewData.Name = configurationItem.Name;
			resultViewData.Question = configurationItem.Question;
			resultViewData.RequestReplacement = configurationItem.RequestReplacement;
			resultViewData.ToolTip = configurationItem.ToolTip;
			// The replacement name starts empty whatever the source holds.
			resultViewData.ReplacementName = string.Empty;
			resultViewData.ContextOrganizationsOrProjects = configurationItem.ContextOrganizationOrProjectsUuids.ToList();
		}
	}
}
