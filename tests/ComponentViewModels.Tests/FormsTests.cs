using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class FormsTests
    {
        public FormsTests() => Component.Start();

        [Fact]
        public void Toolbox_OfAQueryFilterFormOffersInputControlsButNoReferencesList()
        {
            var filterControls = FormControlAttribute.GetAvailableFormControls(true, FormControlContextAvailabilityKind.All, FormUsageKind.EditQueryFilter).ToList();
            var elementControls = FormControlAttribute.GetAvailableFormControls(true, FormControlContextAvailabilityKind.All, FormUsageKind.EditElementProperties).ToList();

            Assert.Contains(typeof(FormControlComboBoxViewModel), filterControls);
            Assert.DoesNotContain(typeof(FormControlReferencesViewModel), filterControls);
            Assert.Contains(typeof(FormControlComboBoxViewModel), elementControls);
            Assert.Contains(typeof(FormControlReferencesViewModel), elementControls);
        }
    }
}
