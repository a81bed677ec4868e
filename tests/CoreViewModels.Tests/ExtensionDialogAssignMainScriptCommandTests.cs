/*
 * Runs the main-script browser's filters through FilterService against an in-memory element list.
 * The server-side predicates are replaced by string tests on element names. The test checks that
 * the packages leading down to extension 7 stay visible next to its script. The test fills the
 * static Elements before filtering, because each predicate class below reads the list from there.
 * Names are slash-separated paths, so ancestry becomes a prefix test on names.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// The browser that picks an extension's main script, filtered as the server filters the
    /// children it shows. Each element's name spells its path; the extension has the id 7.
    /// </summary>
    public class ExtensionDialogAssignMainScriptCommandTests
    {
        /// <summary>
        /// Shared with the predicate classes below. It must be assigned before FilterService runs,
        /// or every predicate sees an empty list.
        /// </summary>
        internal static IElement[] Elements = new IElement[0];

        [Fact]
        public void ThePathDownToTheExtensionStaysVisibleBesideItsScript()
        {
            // The client and a recording localization service are set up before ViewModelFactory
            // builds the dialog.
            Client.Start();
            LocalizationService.SetLocalizationServiceInstance(new Recorder<ILocalizationService>().Object);
            var dialog = ViewModelFactory.GetOrCreate<ExtensionDialogModel>(null, new ExtensionDialogData { EntityId = new EntityId("Extension", "7", 1) });
            Elements = new IElement[] { new IPackage { Name = "Project" }, new IPackage { Name = "Project/7" }, new FileProduct { Name = "Project/7/main.js", StereoType = new IStereoType { Name = "FileProduct" } } };

            // The dialog's filters are applied to the Children property. All three elements must
            // pass: the two packages as ancestors on the path, and the file by its stereotype.
            var shown = FilterService.GetItems<IElement>(null, Elements, "Children", new Filters().Of(dialog));

            Assert.Equal(Elements, shown);
        }

        /// <summary>
        /// Exists only to reach the protected GetFilters.
        /// </summary>
        private class Filters : ExtensionDialogAssignMainScriptCommand
        {
            public IEnumerable<Filter> Of(ExtensionDialogModel dialog) => GetFilters(dialog);
        }
    }

    public class AnyElementInHierarchyHasStereotype : PredicateBase<IElement>
    {
        /// <summary>
        /// True when the element itself or any element below it has the stereotype. Appending a
        /// slash to both names makes "below" a whole-segment prefix, so Project matches through
        /// Project/7/main.js with FileProduct.
        /// </summary>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => ExtensionDialogAssignMainScriptCommandTests.Elements.Any(e => (e.Name + "/").StartsWith(element.Name + "/") && e.StereoType?.Name == param);
    }

    public class IsParentOf : PredicateBase<IElement>
    {
        /// <summary>
        /// True when some descendant's last segment equals param. For example, Project is accepted
        /// for param 7 because Project/7 ends with /7 and starts with Project/.
        /// </summary>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => ExtensionDialogAssignMainScriptCommandTests.Elements.Any(e => e.Name.EndsWith("/" + param) && e.Name.StartsWith(element.Name + "/"));
    }

    public class IsInChildHierarchyOf : PredicateBase<IElement>
    {
        /// <summary>
        /// Wrapping both names in slashes matches whole segments only: Project/7/main.js contains
        /// /7/, while Project/70 would not.
        /// </summary>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => ("/" + element.Name + "/").Contains("/" + param + "/");
    }

    public class HasStereoType : PredicateBase<IElement>
    {
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => element.StereoType?.Name == param;
    }
}
