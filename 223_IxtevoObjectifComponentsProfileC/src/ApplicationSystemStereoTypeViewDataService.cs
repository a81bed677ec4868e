/*
 * Builds ApplicationSystemStereoTypeViewData for a stereotype and, through the view data factory,
 * for its sub-stereotypes at the same depth and filter. The forbidden hid list for the product
 * profile is computed once per session and cached in extended session data under
 * "ForbiddenStereoTypeHidsByProductProfile", so later calls reuse it. Sub-stereotypes valid for
 * the session context are dropped when forbidden, then passed through GetItems with the filter.
 * The owner id prefers the organization parent over the project parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
	public class ApplicationSystemStereoTypeViewDataService : EntityViewDataServiceBase<ApplicationSystemStereoTypeViewData, IStereoType>
	{
		protected override void CopyFromEntity(RiaSession session, ApplicationSystemStereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			Math.Max(0, depth - 1);

			// An empty default means a null source still hands an empty sequence to the factory
			// call at the end, giving an empty SubStereotypes collection.
			IEnumerable<IStereoType> subStereoTypes = new List<IStereoType>();
			if (sourceEntity != null)
			{
				IEnumerable<string> forbiddenStereoTypeHids;
				// On a cache miss the list is computed and stored, so only the first call in a
				// session pays for it.
				if (!session.TryGetExtendedSessionData("ForbiddenStereoTypeHidsByProductProfile", out forbiddenStereoTypeHids))
				{
					forbiddenStereoTypeHids = ApplicationStereotypesViewDataService.GetForbiddenStereoTypeHidsByProductProfile(session);
					session.SetExtendedSessionData("ForbiddenStereoTypeHidsByProductProfile", forbiddenStereoTypeHids);
				}

				subStereoTypes = sourceEntity.GetSubStereoTypesForContext(session, session.GetContext());
				//过滤禁用的类型
				subStereoTypes = subStereoTypes.Where(stereo => !forbiddenStereoTypeHids.Any(hid => stereo.HierarchicalSuperStereotypeId.Contains(hid)));

				subStereoTypes = GetItems(session, subStereoTypes, "SubStereotypes", filter, false);
				resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				// The organization parent wins; the project parent is used only when there is no
				// organization, and with neither, OwnerEntityId stays unset.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// Runs for both branches, so a new item without a source still gets a (possibly empty)
			// SubStereotypes collection.
			resultViewData.SubStereotypes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationSystemStereoTypeViewData>(session, subStereoTypes, depth, filter);
		}
	}
}
