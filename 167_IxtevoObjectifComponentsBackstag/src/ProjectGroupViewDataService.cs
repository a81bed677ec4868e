/*
 * Maps a ProjectGroup, or one of its revisions, onto ProjectGroupViewData with its name,
 * stereotype id, name and hierarchy, and owner id. A static hook also supplies project groups as
 * extra children for two specific parent view data types, pairing each group with the
 * ProjectGroupViewData type. Revisions fill fewer fields than live entities.
 */
using System;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

#region Additional Namespaces
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ria = Ixtevo.RiaFramework;
#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectGroupViewDataService : EntityAndRevisionViewDataServiceBase<ProjectGroupViewData, ProjectGroup, ProjectGroupRevision>
	{
		#region Methods
        /// <summary>
        /// The hierarchy and the stereotype id and name are filled only when the group has a
        /// stereotype; the fallback to parentEntity for the owner id applies only when no group is
        /// given.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ProjectGroupViewData resultViewData, object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

        /// <summary>
        /// Parents are matched by the full name of their view data type as a string together with
        /// the extension point name, so renaming either side stops any items from being yielded. As
        /// an iterator it reads the groups only when enumerated, and since the two full names
        /// differ, at most one block yields in a call.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                var baseItems = GetItems(session, ((Pattern)parentEntity).ProjectGroups, "ProjectGroups", filter);
                foreach (object item in baseItems)
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(ProjectGroupViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProjectGroupDialogData" && extensionPointName == "ProjectGroups" && parentEntity is Project)
            {
                var projectItems = GetItems(session, ((Project)parentEntity).ProjectGroups, "ProjectGroups", filter);
                foreach (object item in projectItems)
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(ProjectGroupViewData));
                }
            }
        }

        /// <summary>
        /// A revision sets only Name and the stereotype id and name; the hierarchy and owner id are
        /// left untouched, and a null revision writes nothing.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProjectGroupViewData resultViewData, object parentEntity, ProjectGroupRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if(sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
		#endregion
	}
}
