using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Generated content for extension type 'Project' (ID: 264) - metamodel 'Entities'.
    /// </summary>
    [EntityWrapperExtension(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision))]
    public  static class  GuidelineEntityWrapperRevisionsProjectExt 
    {
    /// <summary>
/// <para>Contained elements of this project instance tree.</para><para>Project contains Guideline elements is a relationship instance(s) of role 'DomainElements' (based on its general type) in relationshiptype 'ParentChild' (ID: 279)</para><para>The relationship falls back on the extension type 'Project' (ID: 264) containing a composite relationship and composition 'Project' (relationship type 'Project contains Guideline elements')</para><para>The relationship Project contains Guideline elements goes from ExtensionOfElement 'Project' (ID: 264) to DomainElement 'Guideline' (ID: 1832431) and is a composite relationships.</para></summary>
        [ExtensionMethodWrapperType(typeof (GuidelineRevision))]
	[Subsets(typeof ( IElementRevision), "DomainElements")]
    public static IList<GuidelineRevision> GetGuideline(this ProjectRevision projectRevision, RiaSession session) {
        // A new list is built on each call; if no guidelines are contained, it is empty, never
        // null.
        IList<GuidelineRevision> result = new List<GuidelineRevision>();
                    // The cast to IElementRevision reaches DomainElements, and only children whose
                    // subtype name is exactly Guideline are kept.
                    foreach (var element in projectRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline"))
                    {
                        // The session is not checked here; it is passed to each wrapper, whose
                        // constructor decides whether null is accepted.
                        result.Add(new GuidelineRevision(session, element));
                    }
        return result;
    }
    }
}
