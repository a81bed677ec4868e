/*
 * Converts a satisfies-requirement relationship to and from its dialog view data: tab position
 * settings, name, note, generic element data, and the owning element's id. The other link dialog
 * services use this one through the view data factory for their nested relationship.
 * CopyFromEntity reads an existing relationship or prepares empty element data under a parent.
 * CopyToEntity writes the settings and fields back and saves. CreateEntity attaches a new
 * relationship to an element.
 */
using System;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class SatisfiesReqRshipDialogDataService : EntityViewDataServiceBase<SatisfiesReqRshipDialogData, SatisfiesReqRship>
    {
        #region Protected members

        protected override void CopyFromEntity(RiaSession session, SatisfiesReqRshipDialogData resultViewData, object parentEntity, SatisfiesReqRship sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            object result = null;
            var databaseUser = session.GetDatabaseUser();
            // Tab positions are read for the current database user and keyed by this dialog's
            // runtime type, which is the same key used when saving.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId1);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Note = sourceEntity.Note;
                // Element data is read from the relationship's instance at the same depth, so the
                // generic element fields travel with the dialog.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.ParentElement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
                }
            }
            else
            {
                // A new relationship takes its owner from the parent, and its element data is
                // initialised against that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (result != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, result, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, SatisfiesReqRship targetEntity, SatisfiesReqRshipDialogData sourceViewData)
        {
            // Settings are saved first, then the name, note and element fields are written, and
            // only then is the relationship itself saved.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;

            // A null Element leaves the instance's element fields as they were.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            SatisfiesReqRship result = null;
            // Only elements can own the relationship. Wrappers are unwrapped to their instance and
            // retried, and anything else gives null.
            if (parentEntity is IElement parentElement)
            {
                result = new SatisfiesReqRship(session);
                result.ParentElement = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion
    }
}
