using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Generated content for extension type 'Element' (ID: 275) - metamodel 'Entities'.
    /// </summary>
    [EntityWrapperExtension(typeof (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision))]
    public  static class  GuidelineEntityWrapperRevisionsElementExt 
    {
    /// <summary>
/// <para>Client relationships of this element instance tree.</para><para>Element being used by GuidelineReferenceItem is a relationship instance(s) of role 'Clients' (based on its general type) in relationshiptype 'UsedByInterElement' (ID: 'dae394f7' / 3670925431)</para><para>The relationship falls back on the extension type 'Element' (ID: 275) and is of type 'Usage'</para><para>The relationship Element being used by GuidelineReferenceItem goes from ExtensionOfElement 'Element' (ID: 275) to DomainElement 'GuidelineReferenceItem' (ID: 1832465) and is a association.</para></summary>
        [ExtensionMethodWrapperType(typeof (GuidelineReferenceItemRevision))]
	[Subsets(typeof ( IElementRevision), "Clients")]
    public static IList<GuidelineReferenceItemRevision> GetGuidelineReferenceItems(this IElementRevision iElementRevision, RiaSession session) {
        // A new list is returned on each call, empty when nothing matches.
        IList<GuidelineReferenceItemRevision> result = new List<GuidelineReferenceItemRevision>();
                    // Clients that are not dependency revisions are dropped by OfType before the
                    // subtype-name filter, because the wrapper constructor accepts only a
                    // dependency.
                    foreach (var element in iElementRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem"))
                    {
                        // The GuidelineReferenceItemRevision constructor throws
                        // ArgumentNullException if session is null, but only once a client
                        // matches.
                        result.Add(new GuidelineReferenceItemRevision(session, element));
                    }
        return result;
    }
    }
}
