using System;
using Ixtevo.RiaFramework.RiaServices;
using Xunit;
using ActivityViews = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewsComponentDefinition;

namespace ComponentDefinitionReaders.Tests
{
    public class ComponentDefinitionReaderTests
    {
        // The server's generator creates each reader by its default constructor and registers the
        // component under the namespace the document names; other parts ask for that namespace.
        [Fact]
        public void ReaderGivesItsEmbeddedComponentDefinition()
        {
            ComponentDefinitionReaderBase reader = (ComponentDefinitionReaderBase)Activator.CreateInstance(typeof(ActivityViews.ComponentDefinitionReader));

            var component = reader.GetComponentDefinitionDocument().Element("Component");

            Assert.Equal("Ixtevo.Objectif.Components.ActivityComponent", component.Attribute("Namespace").Value);
            Assert.Equal("0d6f9f8c-77f3-416b-a9f0-6731f1aecb19", component.Attribute("ComponentUuid").Value);
        }
    }
}
