using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Generated content for extension type 'Organization' (ID: 286) - metamodel 'Entities'.
    /// </summary>
    [EntityWrapperExtension(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision))]
    public  static class  GuidelineEntityWrapperRevisionsOrganizationExt 
    {
    /// <summary>
/// <para>Contained elements of this organization instance tree.</para><para>Organization contains Guideline elements is a relationship instance(s) of role 'DomainElements' (based on its general type) in relationshiptype 'ParentChild' (ID: 279)</para><para>The relationship falls back on the extension type 'Organization' (ID: 286) containing a composite relationship and composition 'Organization' (relationship type 'Organization contains Guideline elements')</para><para>The relationship Organization contains Guideline elements goes from ExtensionOfElement 'Organization' (ID: 286) to DomainElement 'Guideline' (ID: 1832431) and is a composite relationships.</para></summary>
        [ExtensionMethodWrapperType(typeof (GuidelineRevision))]
	[Subsets(typeof ( IElementRevision), "DomainElements")]
    public static IList<GuidelineRevision> GetGuideline(this OrganizationRevision organizationRevision, RiaSession session) {
        // A new list is returned on each call, empty when the organisation holds no guidelines.
        IList<GuidelineRevision> result = new List<GuidelineRevision>();
                    // Only DomainElements children whose subtype name is exactly Guideline are
                    // kept; other children are ignored.
                    foreach (var element in organizationRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline"))
                    {
                        // The session is passed on without a check; the wrapper constructor
                        // handles it.
                        result.Add(new GuidelineRevision(session, element));
                    }
        return result;
    }
    }
}
