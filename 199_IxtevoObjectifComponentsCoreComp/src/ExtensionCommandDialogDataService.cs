/*
 * Maps an ExtensionCommand to dialog view data and back. The view data carries the name, the
 * context-menu placement, the icon, localizations, weight, the stereotype and the owning project.
 * The command's Extension is mapped as nested view data one level shallower than the command. When
 * no command exists yet, the nested Extension view data is initialized from the parent. On save,
 * the settings are copied back and the Extension is cleared, inserted or relinked and updated, and
 * then the command is saved. CreateEntity attaches new commands only to a Project.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;


/*PROTECTED REGION ID(Components/CoreComponent/ViewDataServices/ExtensionCommandDialogDataService/Usings) ENABLED START*/
/*PROTECTED REGION END*/

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	/// <summary>
	/// Represents the base class of each ExtensionCommandDialogDataService
	/// </summary>
	public class ExtensionCommandDialogDataService : EntityViewDataServiceBase<ExtensionCommandDialogData, ExtensionCommand>
	{
     

        protected override void CopyFromEntity(RiaSession session, ExtensionCommandDialogData resultViewData, object parentEntity, ExtensionCommand sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // The depth passed to the nested Extension, floored at zero: depth 2 gives 1, and
            // depth 0 gives 0 rather than -1.
            Int32 newDepth = Math.Max(0, depth - 1);
            // The parent serves as context when a blank Extension is initialized for a command
            // that does not exist yet.
            object eContext = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts countHint = null;
                // Grandchild counts are computed only at depth 1 and passed as a hint to the
                // Extension query. Otherwise the hint is null.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    countHint = GetGrandChildCounts(session, id);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsTopLevelCommandInContextMenu = sourceEntity.IsTopLevelCommandInContextMenu;
                resultViewData.ContextMenuGroupName = sourceEntity.ContextMenuGroupName;
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Localizations = sourceEntity.Localizations;
                resultViewData.Weight = sourceEntity.Weight;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId =  EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Extension != null )
                {
                    // The Extension is queried one level shallower, with the same filter and count
                    // hint.
                    resultViewData.Extension = ViewDataServiceFactory.QueryViewData<ExtensionContextTypeViewData>(session, sourceEntity.Extension, newDepth, filter, countHint);
                }

                // The owner id comes from the command's Project, so a command without a Project
                // gets no OwnerEntityId.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Runs even when parentEntity is null, in which case eContext is null as well.
                resultViewData.Extension = ViewDataServiceFactory.InitViewData<ExtensionContextTypeViewData>(session, eContext, newDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ExtensionCommand targetEntity, ExtensionCommandDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is re-resolved from StereoTypeId on every save.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.IsTopLevelCommandInContextMenu = sourceViewData.IsTopLevelCommandInContextMenu;
            targetEntity.ContextMenuGroupName = sourceViewData.ContextMenuGroupName;
            targetEntity.Icon = sourceViewData.Icon;
            targetEntity.Localizations = sourceViewData.Localizations;
            targetEntity.Weight = sourceViewData.Weight;

            // Three cases: no Extension view data clears the link, transient view data is inserted
            // as a new entity, and persisted view data is relinked if needed and then updated.
            if (sourceViewData.Extension == null)
            {
                targetEntity.Extension = null;
            }
            else if (sourceViewData.Extension.IsTransient)
            {
                // InsertViewData returns the new entity's id, which is used to load the Extension
                // and attach it to the command.
                var extensionEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Extension);
                targetEntity.Extension = EntityService.QueryEntity<Extension>(session, extensionEntityId);
            }
            else
            {
                // Relinks only when the command has no Extension or points at a different id. For
                // example, view data id B against a stored Extension A reloads B.
                if (targetEntity.Extension == null || sourceViewData.Extension.EntityId !=  EntityService.GetEntityId(session, targetEntity.Extension))
                {
                    targetEntity.Extension = EntityService.QueryEntity<Extension>(session, sourceViewData.Extension.EntityId);
                }
                // Runs in both persisted cases, so edits made inside the nested Extension view
                // data are saved even when the link is unchanged.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Extension);
            }

            // The command is saved last, after its Extension reference has been settled.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Only a Project parent, or a wrapper around one, produces a command. Any other parent
        /// yields null.
        /// </summary>
        protected override ExtensionCommand CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionCommand result = null;
            if (parentEntity is Project)
            {
                var theProject = (Project)parentEntity;
                result = new ExtensionCommand();
                // The command is added through the project's AddItemToExtensionCommands rather
                // than by setting a back-reference directly.
                theProject.AddItemToExtensionCommands(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on the inner instance.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /*PROTECTED REGION END*/
    }
}
