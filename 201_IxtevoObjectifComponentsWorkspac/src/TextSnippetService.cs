/*
 * Model service with one operation. It resolves the element given as context to its owning context
 * and fills in the project and organization names. If a stereotype id is supplied, it also returns
 * that stereotype's family: it climbs to the highest ancestor that is not treated as abstract,
 * collects that ancestor with all its substereotypes, appends the ancestors above it, and turns
 * the result into cached view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices
{
    public class TextSnippetService : IModelService
    {
        public ViewData ExecuteCommand(string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // This is the only operation id that is accepted; any other id throws.
            if (operationId == "QueryAvailableTextSnippets")
            {
                result = QueryAvailableTextSnippets(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new System.Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        public ViewData QueryAvailableTextSnippets(RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var contextElement = contextEntity.CastToIElement();
            if (contextElement == null)
            {
                throw new System.ArgumentException("contextElement not set");
            }

            // The owner lookup can return an element other than the one passed in, so the ids
            // written below come from this context and not from the input entity.
            var context = RiaContextService.GetElementContext<object>(session,
                                                                      EntityService.GetEntityId(session, contextElement),
                                                                      ContextSearchOption.UseOwnerLookup) as IElement;
            if (context == null)
            {
                throw new System.Exception("context not found");
            }

            IStereoType stereotype = null;

            // Only the first ElementViewData in the input is read, as a stereotype id; if there is
            // none, an empty stereotype collection is returned.
            var stereoTypeQueryViewData = inputViewDatas.OfType<ElementViewData>().FirstOrDefault();

            if (stereoTypeQueryViewData != null)
            {
                stereotype = session.QueryEntity<IStereoType>(stereoTypeQueryViewData.EntityId);
            }

            var viewData = new CachedStereoTypesViewData();
            viewData.EntityId = EntityService.GetEntityId(session, context);
            viewData.ContextElementId = viewData.EntityId;

            // A project context takes its organization from ParentOrganization. Any other context
            // fills the organization fields only if it is itself an Organization.
            var project = context as Project;
            var organization = context as Organization;
            if (project != null)
            {
                viewData.ContextProjectName = project.Name;
                viewData.ContextProjectShortName = project.ShortName;
                organization = project.ParentOrganization;
            }
            if (organization != null)
            {
                viewData.ContextOrganizationName = organization.Name;
                viewData.ContextOrganizationShortName = organization.ShortName;
            }

            if (stereotype == null)
            {
                viewData.StereoTypes = new ViewDataCollection<CachedStereoTypeViewData>();
            }
            else
            {
                var topLevel = stereotype;
                // The climb stops below the first ancestor that counts as abstract. For example,
                // with C under B and B under DomainElement, the climb starts at C and stops at B.
                while (topLevel.SuperStereotype != null && !IsAbstractParentStereoType(topLevel.SuperStereotype))
                {
                    topLevel = topLevel.SuperStereotype;
                }

                // The list is the top-level stereotype with all its substereotypes for this
                // context, followed by each ancestor up to the root. In the example that is B and
                // its subtypes, then DomainElement and whatever lies above it.
                var stereotypes = topLevel.GetStereoTypeWithAllSubStereoTypes(session, context).ToList();
                var parent = topLevel.SuperStereotype;
                while (parent != null)
                {
                    stereotypes.Add(parent);
                    parent = parent.SuperStereotype;
                }
                var cachedStereoTypeViewDataCollection = ViewDataServiceFactory.QueryViewDataCollection<CachedStereoTypeViewData>(session, stereotypes, 0);
                viewData.StereoTypes = cachedStereoTypeViewDataCollection;
            }

            return viewData;
        }

        /// <summary>
        /// A stereotype counts as an abstract parent if its name contains "Abstract" anywhere or
        /// exactly matches one of the listed names; the match is case-sensitive.
        /// </summary>
        private bool IsAbstractParentStereoType(IStereoType stereoType)
        {
            // Strings are hard coded as we don't have RiA query service access in EntityExtensions.dll
            return stereoType.Name.Contains("Abstract")
                || stereoType.Name == "Artifact"
                || stereoType.Name == "ArtifactRelationship"
                || stereoType.Name == "DomainDependency"
                || stereoType.Name == "DomainElement"
                || stereoType.Name == "GlobalDomainElement"
                || stereoType.Name == "GlobalDomainDependency";
        }
    }
}
