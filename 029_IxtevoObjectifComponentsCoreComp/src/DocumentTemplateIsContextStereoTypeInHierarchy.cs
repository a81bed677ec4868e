/*
 * Global predicate on a document template. It holds when param begins with the hierarchical super
 * stereotype id of the template's context stereotype, so param must name a position at or below
 * that stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(isGlobal: true)]
    public class DocumentTemplateIsContextStereoTypeInHierarchy : PredicateBase<DocumentTemplate>
    {
        public override bool Invoke(RiaSession session, DocumentTemplate element, string propertyName, string? param)
        {
            // A null or empty param never matches.
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            // The null-conditional gives null both when the template has no context stereotype and
            // when its id is null; either way the result is false. Example: id "A.B" with param
            // "A.B.C" passes, and with param "A.X" fails.
            var superStereoTypeId = element.ContextStereoType?.HierarchicalSuperStereotypeId;
            if (superStereoTypeId == null)
            {
                return false;
            }

            // Since we only have the hierarchical mapping in tables IElement and StereoType we have to do this check here
            return param.StartsWith(superStereoTypeId);
        }
    }
}
