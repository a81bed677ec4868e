/*
 * Maps TextSnippet entities to and from CachedStereoTypeTextSnippetViewData. Reading copies the
 * name, content and position, and records the owning stereotype's id, or the parent's id when
 * there is no source snippet. Writing copies the same three fields back and saves the snippet. New
 * snippets are created only under a stereotype, reached either directly or through one or more
 * wrapper layers.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for CachedStereoTypeTextSnippet.
    /// </summary>
    public class CachedStereoTypeTextSnippetViewDataService : EntityViewDataServiceBase<CachedStereoTypeTextSnippetViewData, TextSnippet>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            CachedStereoTypeTextSnippetViewData resultViewData,
            object parentEntity,
            TextSnippet sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // With no source entity, the view data describes a snippet that does not exist yet, so
            // only the owner id is filled, from parentEntity. When both are null, nothing is set.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Content = sourceEntity.Content;
                resultViewData.Position = sourceEntity.Position;

                if (sourceEntity.StereoType != null)
                {
                    // The owner id comes from the snippet's own stereotype, not from parentEntity,
                    // so a snippet read under another parent still reports its stereotype as
                    // owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Ownership is not changed here; the snippet keeps whatever stereotype CreateEntity
        /// attached it to.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, TextSnippet targetEntity, CachedStereoTypeTextSnippetViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Content = sourceViewData.Content;
            targetEntity.Position = sourceViewData.Position;
            // The snippet is saved in the given session only after all three fields are set.
            session.SaveOrUpdate(targetEntity);
        }

        protected override TextSnippet CreateEntity(RiaSession session, object parentEntity)
        {
            TextSnippet result = null;

            // A stereotype parent gets a new snippet added to its TextSnippets collection. A
            // wrapper is unwrapped and the call repeats on its instance, removing one wrapper
            // layer per call. Any other parent yields null, and a null parentEntity reaches
            // GetType and throws.
            if (parentEntity is IStereoType)
            {
                var stereoType = (IStereoType)parentEntity;
                result = new TextSnippet();
                stereoType.AddItemToTextSnippets(result);
            }
            else if (
                typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                var parentWrapper = (IDomainEntityWrapper)parentEntity;
                result = CreateEntity(session, parentWrapper.GetInstance());
            }

            return result;
        }
    }
}
