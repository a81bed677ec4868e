/*
 * Checks that an element view model lists one user property per property type of its stereotype,
 * and that saving carries only filled values. The element's stereotype id selects the Risk
 * stereotype among its available ones, which has two string property types. The test reads
 * AllUserProperties in order, types into the first and takes the element's view data; only that
 * entry comes back, tied to its property type's id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// The element dialogs list Element.AllUserProperties (322's UserPropertiesListViewControl): one entry per
    /// property type of the element's stereotype, whose ValueAs... member the list's template edits. The element's
    /// save carries what was entered and leaves out what stayed empty.
    /// </summary>
    public class ElementUserPropertiesTests
    {
        [Fact]
        public void AValueEnteredInTheListIsSavedWithTheElementAndAnEmptyOneIsNot()
        {
            // Starts the client test host before ViewModelFactory is used.
            Client.Start();
            var stereoTypeId = new EntityId("StereoType", "1", 1);
            var cause = new PropertyTypeViewData { EntityId = new EntityId("PropertyType", "2", 1), Name = "Cause", Type = PropertyTypeType.PTT_STRINGPROPERTY };
            var owner = new PropertyTypeViewData { EntityId = new EntityId("PropertyType", "3", 1), Name = "Owner", Type = PropertyTypeType.PTT_STRINGPROPERTY };
            var stereoType = new ElementStereoTypeViewData
            {
                EntityId = stereoTypeId,
                Name = "Risk",
                PropertyTypes = new ViewDataCollection<PropertyTypeViewData>(new List<PropertyTypeViewData> { cause, owner }),
            };
            // StereoTypeId matches the only entry of AvailableStereoTypes, which is how the list
            // finds Cause and Owner.
            var element = ViewModelFactory.GetOrCreate<ElementViewModel>(null, new ElementViewData
            {
                StereoTypeId = stereoTypeId,
                AvailableStereoTypes = new ViewDataCollection<ElementStereoTypeViewData>(new List<ElementStereoTypeViewData> { stereoType }),
            });

            // OfType keeps only user property models, in the stereotype's property type order.
            var shown = element.AllUserProperties.OfType<UserPropertyViewModel>().ToList();
            Assert.Equal(new[] { "Cause", "Owner" }, shown.Select(p => p.PropertyTypeName));
            shown[0].ValueAsString = "Supplier";

            // Owner stayed empty, so the single entry shows it is left out and Cause with Supplier
            // is what is saved.
            var saved = element.GetViewData<ElementViewData>().UserProperties.Items;
            var entry = Assert.Single(saved);
            Assert.Equal(cause.EntityId, entry.PropertyTypeId);
            Assert.Equal("Supplier", entry.ValueAsString);
        }
    }
}
