/*
 * Maps a use-case-derived requirement relationship to its dialog data. That data holds the note,
 * the name, the nested ElementViewData for the underlying instance, the owning requirement and the
 * user's saved tab layout. CopyFromEntity reads the tab settings for the current database user
 * before anything else. CopyToEntity stores them back first, then copies the note and name and
 * updates the element. CreateEntity attaches a new relationship to a parent requirement or
 * element, unwrapping domain wrappers.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class UseCaseDerivedReqRshpDialogDataService : EntityViewDataServiceBase<UseCaseDerivedReqRshpDialogData, UseCaseDerivedReqRshp>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseDerivedReqRshpDialogData resultViewData,
                                               object parentEntity,
                                               UseCaseDerivedReqRshp sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            var databaseUser = session.GetDatabaseUser();
            // Tab settings are keyed by user and by the runtime type of the view data, so they are
            // loaded even for a new dialog with no entity.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
            
                if (depth == 1)
                {
                    var targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // Counts are requested only for depth-1 loads, and the result is not used
                    // further.
                    GetGrandChildCounts(session, targetEntityId);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Instance.Name;
                // The nested element is queried at the same depth, not one less, and with the
                // caller's entityType.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
      
                // The owner is the parent requirement; a relationship attached only through
                // Instance.Parent gets no OwnerEntityId.
                if (sourceEntity.ParentRequirement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new dialog gets element data initialised against the parent, with the same
                // depth and entity type.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                             UseCaseDerivedReqRshp targetEntity,
                                             UseCaseDerivedReqRshpDialogData sourceViewData)
        {
            // Settings are stored before the entity fields are copied, keyed by the runtime type
            // of the dialog data.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Note = sourceViewData.Note;
            targetEntity.Instance.Name = sourceViewData.Name;
            // A null Element leaves the instance's element data untouched, while the note and name
            // are still written.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Other parents give null; parentEntity must be non-null, because the last branch calls
        /// GetType on it.
        /// </summary>
        protected override UseCaseDerivedReqRshp CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseDerivedReqRshp result = null;
            // Requirement is tested before IElement, so a requirement parent sets
            // ParentRequirement instead of Instance.Parent.
            if (parentEntity is Requirement parentParentReq)
            {
                {
                    result = new UseCaseDerivedReqRshp(session);
                    result.ParentRequirement = parentParentReq;
                }
            }
            else if (parentEntity is IElement parentElement)
            {
                {
                    result = new UseCaseDerivedReqRshp(session);
                    result.Instance.Parent = parentElement;
                }
            }
            else
            {
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // Unwraps a domain wrapper and retries, so a wrapped requirement or element
                    // reaches one of the branches above.
                    result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
    }
}
