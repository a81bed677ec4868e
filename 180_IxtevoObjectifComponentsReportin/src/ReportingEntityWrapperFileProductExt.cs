/*
 * Adds FileProduct extension methods that find reporting elements linked to a file product and
 * return them as new typed wrappers bound to the given session. PowerPoint file references are
 * looked up among the elements that reference the file product. PowerPoint and generated Excel
 * configurations are taken from the file product's own domain elements. Each lookup matches on an
 * exact subtype name string.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    
    [EntityWrapperExtension(typeof(FileProduct))]
    public static class ReportingEntityWrapperFileProductExt
    {
        [ExtensionMethodWrapperType(typeof(PowerPointFileReference))]
        public static IList<PowerPointFileReference> GetPowerPointFileReference (this FileProduct fileProduct, RiaSession session)
        {
            // Every call builds a new list of new wrappers, and the list is empty when nothing
            // matches.
            IList<PowerPointFileReference> res = new List<PowerPointFileReference>();
            // The subtype string equals the one the PowerPointFileReference constructor stamps, so
            // references created with that constructor are found here.
            var insts = fileProduct.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference", session);
            foreach (var instance in insts)
            {
                res.Add(new PowerPointFileReference(session, instance));
            }
            return res;
        }

        [ExtensionMethodWrapperType(typeof(PowerPointConfiguration))]
        [Subsets(typeof(IElement), nameof(IElement.DomainElements))]
        public static IList<PowerPointConfiguration> GetPowerPointConfiguration (this FileProduct fileProduct, RiaSession session)
        {
            IList<PowerPointConfiguration> res = new List<PowerPointConfiguration >();
            // Keeps only children with the PowerPoint configuration subtype and preserves their
            // order in DomainElements.
            foreach (var item in fileProduct.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration"))
            {
                res.Add(new PowerPointConfiguration(session, item));
            }
            return res;
        }

        [ExtensionMethodWrapperType (typeof(GeneratedExcelFileConfiguration))]
        [Subsets(typeof(IElement), nameof(IElement.DomainElements))]
        public static IList<GeneratedExcelFileConfiguration> GetGeneratedExcelFileConfiguration (this FileProduct fileProduct, RiaSession session)
        {
            IList<GeneratedExcelFileConfiguration> res = new List<GeneratedExcelFileConfiguration >();
            // Uses an exact subtype match, so other reporting elements among the same children are
            // skipped.
            foreach (var item in fileProduct.DomainElements.Where(p =>p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration")  )
            {
                res.Add(new GeneratedExcelFileConfiguration(session, item));
            }
            return res;
        }
    }
}
