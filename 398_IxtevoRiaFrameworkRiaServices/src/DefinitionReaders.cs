namespace Ixtevo.RiaFramework.RiaServices
{
    using System.Xml.Linq;

    /// <summary>
    /// A component's reader of its component definition (the definition document and the
    /// component's version), which the host finds among the component's assemblies.
    /// </summary>
    public abstract class ComponentDefinitionReaderBase
    {
        public abstract XDocument GetComponentDefinitionDocument();

        public abstract string GetComponentVersion();
    }

    /// <summary>
    /// A component's reader of the stereotype definitions it brings.
    /// </summary>
    public abstract class StereotypeDefinitionReaderBase
    {
        public abstract XDocument GetStereotypeDefinitionDocument();
    }
}
