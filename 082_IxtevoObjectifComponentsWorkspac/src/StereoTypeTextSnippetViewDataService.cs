/*
 * Maps TextSnippet entities to and from StereoTypeTextSnippetViewData. Reading copies the name,
 * content and position, plus an owner id taken from the snippet's stereotype, or from the parent
 * when no snippet exists yet. Writing first stamps the snippet with the session's organization, or
 * failing that its project, then copies the three fields and saves. CreateEntity attaches new
 * snippets to a stereotype parent and unwraps wrapper parents recursively.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for StereoTypeTextSnippet.
    /// </summary>
    public class StereoTypeTextSnippetViewDataService : EntityViewDataServiceBase<StereoTypeTextSnippetViewData, TextSnippet>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            StereoTypeTextSnippetViewData resultViewData,
            object parentEntity,
            TextSnippet sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Without a source snippet, only the owner id is filled, from parentEntity. When both
            // are null, the view data is left untouched.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Content = sourceEntity.Content;
                resultViewData.Position = sourceEntity.Position;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, TextSnippet targetEntity, StereoTypeTextSnippetViewData sourceViewData)
        {
            // The context is set before the fields and before SaveOrUpdate, so the saved state
            // already carries it. It is applied on every write, not only when the snippet is
            // created.
            SetContextProjectOrOrganization(session, targetEntity);
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Content = sourceViewData.Content;
            targetEntity.Position = sourceViewData.Position;
            session.SaveOrUpdate(targetEntity);
        }

        protected override TextSnippet CreateEntity(RiaSession session, object parentEntity)
        {
            TextSnippet result = null;

            // A stereotype parent receives the new snippet in its TextSnippets collection. A
            // wrapper is unwrapped and retried. Any other parent returns null, and a null parent
            // throws at GetType.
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

        private static void SetContextProjectOrOrganization(RiaSession riaSession, TextSnippet textSnippet)
        {
            // The organization takes precedence: the project is fetched only when no organization
            // is found, so at most one of ContextOrganization or ContextProject is assigned. For
            // example, a session with both an organization and a project sets only
            // ContextOrganization.
            var organization = riaSession.GetOrganizationOrDefault();
            Project project = null;
            if (ReferenceEquals(organization, null))
            {
                project = riaSession.GetProjectOrDefault();
            }

            if (!ReferenceEquals(organization, null))
            {
                textSnippet.ContextOrganization = organization;
                return;
            }

            // With neither an organization nor a project, the snippet's context fields are left as
            // they were.
            if (ReferenceEquals(project, null))
            {
                return;
            }

            textSnippet.ContextProject = project;
        }
    }
}
