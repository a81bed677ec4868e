/*
 * Adds navigation from a file product revision to the reporting revisions tied to it. Each method
 * returns a fresh list of typed wrappers built with the session it is given. PowerPoint and Excel
 * configurations are found among the file product's own domain elements. PowerPoint file
 * references are found among the elements that reference the file product, loaded through the
 * session. In every case only elements whose SubtypeName matches the target type are wrapped, and
 * no match gives an empty list.
 */
#pragma warning disable CS1591
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision))]
    public static class ReportingEntityWrapperRevisionsFileProductExt
    {
        [ExtensionMethodWrapperType(typeof(PowerPointConfigurationRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<PowerPointConfigurationRevision> GetPowerPointConfiguration(
            this FileProductRevision fileProductRevision,
            RiaSession session)
        {
            IList<PowerPointConfigurationRevision> retval = new List<PowerPointConfigurationRevision>();
            // Filters the file product's own domain elements by exact subtype name, keeping their
            // source order; the session is used only to build the wrappers.
            var collection = fileProductRevision
                .DomainElements
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration");
            foreach (var entry in collection)
            { 
                retval.Add(new PowerPointConfigurationRevision(session, entry));
            }
            return retval;
        }

        [ExtensionMethodWrapperType(typeof(PowerPointFileReferenceRevision))]
        public static IList<PowerPointFileReferenceRevision> GetPowerPointFileReference(
            this FileProductRevision fileProductRevision,
            RiaSession session)
        {
            IList<PowerPointFileReferenceRevision> retval = new List<PowerPointFileReferenceRevision>();
            // File references are reached through the elements that point at the file product, not
            // through its children. OfType drops any referencing element that is not a domain
            // element revision before the subtype test, so such elements cannot cause a cast
            // failure.
            var collection = fileProductRevision
                .GetReferencingElements(session)
                .OfType<IDomainElementRevision>()
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference");
            foreach (var entry in collection)
            { 
                retval.Add(new PowerPointFileReferenceRevision(session, entry));
            }
            return retval;
        }

        [ExtensionMethodWrapperType(typeof(GeneratedExcelFileConfigurationRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<GeneratedExcelFileConfigurationRevision> GetGeneratedExcelFileConfiguration(
            this FileProductRevision fileProductRevision,
            RiaSession session)
        {
            IList<GeneratedExcelFileConfigurationRevision> retval = new List<GeneratedExcelFileConfigurationRevision>();
            // Uses the same owned-element subtype filter as the PowerPoint configuration lookup,
            // here keyed on the generated Excel file configuration type name.
            var collection = fileProductRevision
                .DomainElements
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration");
            foreach (var entry in collection)
            { 
                retval.Add(new GeneratedExcelFileConfigurationRevision(session, entry));
            }
            return retval;
        }

    }
}
