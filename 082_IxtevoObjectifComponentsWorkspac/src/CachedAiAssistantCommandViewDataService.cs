/*
 * Maps ConfigurableAiAssistantCommand entities to and from CachedAiAssistantCommandViewData
 * through three overrides of the shared entity view data base class. CopyFromEntity flattens the
 * command's own settings into the view data, along with the id and name of its stereotype and of
 * its assistant, and takes the owner id from the project or, with no entity, from the parent.
 * CopyToEntity writes those values back, relinking or updating each referenced entity after
 * comparing ids, and then saves the command. CreateEntity builds a new command under a project,
 * unwrapping domain entity wrappers first.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
   using System;
   using System.Collections.Generic;

   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

   using Ixtevo.RiaFramework.RiaFilter;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServiceInterface;
   /// <summary>
   /// Data service for entities of type <see cref="ConfigurableAiAssistantCommand"/> and view data of type <see cref="CachedAiAssistantCommandViewData"/>.
   /// </summary>
   public class CachedAiAssistantCommandViewDataService : EntityViewDataServiceBase<CachedAiAssistantCommandViewData, ConfigurableAiAssistantCommand>
   {
      /// <summary>
      /// Copies from entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="resultViewData">The result view data.</param>
      /// <param name="parentEntity">The parent entity.</param>
      /// <param name="sourceEntity">The source entity.</param>
      /// <param name="entityType">Type of the entity.</param>
      /// <param name="depth">The depth.</param>
      /// <param name="filter">filters which are applied on the entity.</param>
      protected override void CopyFromEntity(RiaSession session, CachedAiAssistantCommandViewData resultViewData, object parentEntity, ConfigurableAiAssistantCommand sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // With a source entity every field comes from it. With none, only OwnerEntityId is set,
         // from the parent, and every other view data field keeps the value it already had.
         if (sourceEntity != null)
         {
            resultViewData.Name = sourceEntity.Name;
            resultViewData.IsTopLevelCommandInContextMenu = sourceEntity.IsTopLevelCommandInContextMenu;
            resultViewData.ContextMenuGroupName = sourceEntity.ContextMenuGroupName;
            resultViewData.Icon = sourceEntity.Icon;
            resultViewData.Localizations = sourceEntity.Localizations;
            resultViewData.Weight = sourceEntity.Weight;
            // Each reference is flattened to an id obtained through EntityService plus its name; a
            // null reference leaves both fields untouched.
            if (sourceEntity.StereoType != null)
            {
               resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
               resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
            }

            if (sourceEntity.ConfigurableAiAssistant != null)
            {
               resultViewData.ConfigurableAiAssistantContextEntityOrWrapperTypeFullName = sourceEntity.ConfigurableAiAssistant.ContextEntityOrWrapperTypeFullName;
               resultViewData.ConfigurableAiAssistantId = EntityService.GetEntityId(session, sourceEntity.ConfigurableAiAssistant);
               resultViewData.ConfigurableAiAssistantName = sourceEntity.ConfigurableAiAssistant.Name;
            }

            if (sourceEntity.Project != null)
            {
               // The owner is the command's project, so a command without a project gets no owner
               // id.
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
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

      /// <summary>
      /// Copies to entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="targetEntity">The target entity.</param>
      /// <param name="sourceViewData">The source view data.</param>
      protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistantCommand targetEntity, CachedAiAssistantCommandViewData sourceViewData)
      {
         targetEntity.Name = sourceViewData.Name;

         targetEntity.IsTopLevelCommandInContextMenu = sourceViewData.IsTopLevelCommandInContextMenu;
         targetEntity.ContextMenuGroupName = sourceViewData.ContextMenuGroupName;
         targetEntity.Icon = sourceViewData.Icon;
         targetEntity.Localizations = sourceViewData.Localizations;
         targetEntity.Weight = sourceViewData.Weight;

         // Id of the stereotype linked now, or null when none is linked, kept for comparison with
         // the id sent in the view data.
         var currentStereoTypeId = targetEntity.StereoType == null ? null : EntityService.GetEntityId(session, targetEntity.StereoType);
         // There are four cases. A null id in the view data unlinks the stereotype. An id that
         // differs even when version is ignored relinks to the entity queried by that id. An id
         // that also equals the current one under == keeps the link, writes the edited name back
         // to the stereotype and saves it. Any other pair, which matches only when version is
         // ignored, raises a MultiUserException with EntityVersionConflict.
         if (sourceViewData.StereoTypeId == null)
         {
            targetEntity.StereoType = null;
         }
         else if (!sourceViewData.StereoTypeId.EqualsIgnoreVersion(currentStereoTypeId))
         {
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
         }
         else if (currentStereoTypeId == sourceViewData.StereoTypeId)
         {
            targetEntity.StereoType.Name = sourceViewData.StereoTypeName;
            session.SaveOrUpdate(targetEntity.StereoType);
         }
         else
         {
            throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
         }

         // The same four-way comparison as for the stereotype is applied to the assistant; on a
         // full match both the context type name and the name are written back to the assistant
         // before it is saved.
         var currentConfigurableAiAssistantId = targetEntity.ConfigurableAiAssistant == null ? null : EntityService.GetEntityId(session, targetEntity.ConfigurableAiAssistant);
         if (sourceViewData.ConfigurableAiAssistantId == null)
         {
            targetEntity.ConfigurableAiAssistant = null;
         }
         else if (!sourceViewData.ConfigurableAiAssistantId.EqualsIgnoreVersion(currentConfigurableAiAssistantId))
         {
            targetEntity.ConfigurableAiAssistant = EntityService.QueryEntity<ConfigurableAiAssistant>(session, sourceViewData.ConfigurableAiAssistantId);
         }
         else if (currentConfigurableAiAssistantId == sourceViewData.ConfigurableAiAssistantId)
         {
            targetEntity.ConfigurableAiAssistant.ContextEntityOrWrapperTypeFullName = sourceViewData.ConfigurableAiAssistantContextEntityOrWrapperTypeFullName;
            targetEntity.ConfigurableAiAssistant.Name = sourceViewData.ConfigurableAiAssistantName;
            session.SaveOrUpdate(targetEntity.ConfigurableAiAssistant);
         }
         else
         {
            throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
         }

         // Saved last, after both references are settled, so the command is stored with its final
         // links; a version conflict above throws before this line.
         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// Creates the new entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="parentEntity">The parent entity.</param>
      /// <returns>Created Entity.</returns>
      protected override ConfigurableAiAssistantCommand CreateEntity(RiaSession session, object parentEntity)
      {
         // Stays null when the parent is neither a project nor a wrapper, so the caller receives
         // null.
         ConfigurableAiAssistantCommand result = null;

         // If the parent is an project, create a new Command instance which has an attribute referencing the parent.
         if (parentEntity is Project)
         {
            var project = (Project)parentEntity;
            result = new ConfigurableAiAssistantCommand();
            // The new command is registered through the project's
            // AddItemToConfigurableAiAssistantCommands rather than through a property on the
            // command.
            project.AddItemToConfigurableAiAssistantCommands(result);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapped parent is unwrapped with GetInstance and the call is repeated on the inner
            // object, so a wrapped project reaches the branch above.
            result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }

         return result;
      }
   }
}
