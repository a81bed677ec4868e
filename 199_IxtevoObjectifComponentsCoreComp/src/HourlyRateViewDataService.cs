/*
 * Converts hourly rates into HourlyRateViewData, both live HourlyRate entities and
 * HourlyRateRevision snapshots, and converts live rates back. Both kinds fill the valid-from and
 * valid-to dates, the internal and external rates and the note. Live rates also get an owner id
 * from whichever owner reference is set. CreateEntity attaches a new rate to one of five owner
 * types. The static LoadExtendingEntities lists a parent's rates for a dialog's "HourlyRates"
 * extension point, each paired with the view-data type to build it with.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class HourlyRateViewDataService : EntityAndRevisionViewDataServiceBase<HourlyRateViewData, HourlyRate, HourlyRateRevision>
    {
        protected override void CopyFromEntity(RiaSession session, HourlyRateViewData resultViewData, object parentEntity, HourlyRate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ValidFromDate = sourceEntity.ValidFrom;
                resultViewData.ValidToDate = sourceEntity.ValidTo;
                resultViewData.InternalHourlyRate = sourceEntity.InternalHourlyRate;
                resultViewData.ExternalHourlyRate = sourceEntity.ExternalHourlyRate;
                resultViewData.Note = sourceEntity.Note;

                // Owner references are tried in a fixed order: User, ResourcePool, ProjectUser,
                // ProjectGroup, then Project. The first non-null one wins, so a rate with both
                // ProjectUser and Project set reports the ProjectUser's id. If none is set,
                // OwnerEntityId is not assigned here.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.User);
                }
                else if (sourceEntity.ResourcePool != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.ResourcePool);
                }
                else if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.ProjectUser);
                }
                else if (sourceEntity.ProjectGroup != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.ProjectGroup);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // With no rate to read, the parent entity's id becomes the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session,parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, HourlyRate targetEntity, HourlyRateViewData sourceViewData)
        {
            // Only the five value fields are written. The owner link is not touched here; a new
            // rate gets it in CreateEntity.
            targetEntity.ValidFrom = sourceViewData.ValidFromDate;
            targetEntity.ValidTo = sourceViewData.ValidToDate;
            targetEntity.InternalHourlyRate = sourceViewData.InternalHourlyRate;
            targetEntity.ExternalHourlyRate = sourceViewData.ExternalHourlyRate;
            targetEntity.Note = sourceViewData.Note;

            session.SaveOrUpdate(targetEntity);
        }

        protected override HourlyRate CreateEntity(RiaSession session, object parentEntity)
        {
            // Each supported owner type adds the new rate to its own HourlyRates collection. A
            // parent of any other type returns null.
            HourlyRate result = null;
            if (parentEntity is User)
            {
                User parentObject = parentEntity as User;
                result = new HourlyRate();
                parentObject.AddItemToHourlyRates(result);
            }
            else if (parentEntity is ResourcePool)
            {
                ResourcePool parentObject = parentEntity as ResourcePool;
                result = new HourlyRate();
                parentObject.AddItemToHourlyRates(result);
            }
            else if (parentEntity is ProjectUser)
            {
                ProjectUser parentObject = parentEntity as ProjectUser;
                result = new HourlyRate();
                parentObject.AddItemToHourlyRates(result);
            }
            else if (parentEntity is ProjectGroup)
            {
                ProjectGroup parentObject = parentEntity as ProjectGroup;
                result = new HourlyRate();
                parentObject.AddItemToHourlyRates(result);
            }
            else if (parentEntity is Project)
            {
                Project parentObject = parentEntity as Project;
                result = new HourlyRate();
                parentObject.AddItemToHourlyRates(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped instance goes to the base class's CreateEntity, not back through
                // this method's type checks.
                result = base.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        
        /// <summary>
        /// Runs lazily as an iterator, so no rates are read until the result is enumerated. Each
        /// block needs three matches: the parent view-data type's full name, the extension point
        /// "HourlyRates", and the parent entity's runtime type. For example, a ProjectDialogData
        /// parent that is a Project yields each filtered HourlyRate of that project. The same view
        /// data with a User parent yields nothing.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
        {
            // The view-data type is compared as a full-name string, so moving or renaming a dialog
            // type makes its block match nothing, without any error.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ProjectDialogData" && extensionPointName == "HourlyRates" && parentEntity is Project)
            {
                foreach (var item in GetItems<HourlyRate>(session, ((Project)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
            // A ProjectRevision parent lists HourlyRateRevision items. They are paired with the
            // same HourlyRateViewData type as live rates.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ProjectDialogData" && extensionPointName == "HourlyRates" && parentEntity is ProjectRevision)
            {
                foreach (var item in GetItems<HourlyRateRevision>(session, ((ProjectRevision)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
            // The ProjectGroup, ProjectUser and User dialogs have no revision block, so only live
            // rates are listed for them.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogData" && extensionPointName == "HourlyRates" && parentEntity is ProjectGroup)
            {
                foreach (var item in GetItems<HourlyRate>(session, ((ProjectGroup)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectUserDialogData" && extensionPointName == "HourlyRates" && parentEntity is ProjectUser)
            {
                foreach (var item in GetItems<HourlyRate>(session, ((ProjectUser)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolDialogData" && extensionPointName == "HourlyRates" && parentEntity is ResourcePool)
            {
                foreach (var item in GetItems<HourlyRate>(session, ((ResourcePool)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolDialogData" && extensionPointName == "HourlyRates" && parentEntity is ResourcePoolRevision)
            {
                foreach (var item in GetItems<HourlyRateRevision>(session, ((ResourcePoolRevision)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserDialogData" && extensionPointName == "HourlyRates" && parentEntity is User)
            {
                foreach (var item in GetItems<HourlyRate>(session, ((User)parentEntity).HourlyRates, "HourlyRates",filter))
                {
                    yield return new KeyValuePair<object, Type>(item,typeof(HourlyRateViewData));
                }
            }
        }

        #region Methods for Revisions

        protected override void CopyFromEntityRevision(RiaSession session, HourlyRateViewData resultViewData, object parentEntity, HourlyRateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Unlike CopyFromEntity, no owner id is derived here. A null revision leaves the view
            // data unchanged.
            if (sourceEntity != null)
            {
                resultViewData.ValidFromDate = sourceEntity.ValidFrom;
                resultViewData.ValidToDate = sourceEntity.ValidTo;
                resultViewData.InternalHourlyRate = sourceEntity.InternalHourlyRate;
                resultViewData.ExternalHourlyRate = sourceEntity.ExternalHourlyRate;
                resultViewData.Note = sourceEntity.Note;
            }
        }

        #endregion | Methods for Revisions
    }
}
