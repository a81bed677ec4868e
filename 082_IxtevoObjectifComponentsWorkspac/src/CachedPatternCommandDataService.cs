namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
   using System.Collections.Generic;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.RiaFramework.RiaFilter;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

   /// <summary>
   /// Maps Pattern entities to cached pattern command data, writes the apply-command settings back,
   /// and creates patterns under a package or an element.
   /// </summary>
   public class CachedPatternCommandDataService : EntityViewDataServiceBase<CachedPatternCommandData, Pattern>
   {
      /// <summary>
      /// Copies from entity.
      /// </summary>
      /// <param name="session">
      /// The session.
      /// </param>
      /// <param name="resultViewData">
      /// The result View Data.
      /// </param>
      /// <param name="parentEntity">
      /// The parent Entity.
      /// </param>
      /// <param name="sourceEntity">
      /// The source Entity.
      /// </param>
      /// <param name="entityType">
      /// Type of the entity.
      /// </param>
      /// <param name="depth">
      /// depth of the hiereachical retrieve.
      /// </param>
      /// <param name="filter">
      /// filters which are applied on the entity.
      /// </param>
      protected override void CopyFromEntity(RiaSession session, CachedPatternCommandData resultViewData, object parentEntity, Pattern sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
      {
          // Without a source, only the owner id from the parent is known.
          if (sourceEntity != null)
          {
               resultViewData.ApplyCommandIsTopLevelCommandInContextMenu = sourceEntity.ApplyCommandIsTopLevelCommandInContextMenu;
               resultViewData.ApplyCommandContextMenuGroupName = sourceEntity.ApplyCommandContextMenuGroupName;
               resultViewData.ApplyCommandContextMenuWeight = sourceEntity.ApplyCommandContextMenuWeight;
               resultViewData.ApplyCommandLocalizations = sourceEntity.ApplyCommandLocalizations;
               resultViewData.ApplyCommandIcon = sourceEntity.ApplyCommandIcon;
               resultViewData.Name = sourceEntity.Name;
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

      /// <summary>
      /// Copies to entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="targetEntity">The target entity.</param>
      /// <param name="sourceViewData">The source view data.</param>
      protected override void CopyToEntity(RiaSession session, Pattern targetEntity, CachedPatternCommandData sourceViewData)
      {
          targetEntity.ApplyCommandIsTopLevelCommandInContextMenu = sourceViewData.ApplyCommandIsTopLevelCommandInContextMenu;
          targetEntity.ApplyCommandContextMenuGroupName = sourceViewData.ApplyCommandContextMenuGroupName;
          targetEntity.ApplyCommandContextMenuWeight = sourceViewData.ApplyCommandContextMenuWeight;
          targetEntity.ApplyCommandLocalizations = sourceViewData.ApplyCommandLocalizations;
          targetEntity.ApplyCommandIcon = sourceViewData.ApplyCommandIcon;
          targetEntity.Name = sourceViewData.Name;
          // Every field is overwritten from the view data, with no version check on the pattern's
          // values.
          session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// Creates the new entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="parentEntity">The parent entity.</param>
      /// <returns>Created Entity.</returns>
        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern result = null;

            // A package parent sets the package as the pattern's parent directly, whereas an
            // element parent adds the pattern to its owned elements.
            if (parentEntity is IPackage)
            {
                var package = parentEntity as IPackage;
                result = new Pattern();
                result.ParentAsPackage = package;
            }
            else if (parentEntity is IElement)
            {
                var element = parentEntity as IElement;
                result = new Pattern();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion unwraps nested wrappers; any other parent type yields null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
   }
}
