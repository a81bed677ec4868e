/*
 * Reads the component's definition XML and its version number from the running assembly itself,
 * taking the XML from an embedded resource and the version from the assembly's name.
 */
namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewsComponentDefinition
{
    using System.IO;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaServices;

    using System.Xml.Linq;

    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        #region Public Methods and Operators

        public override XDocument GetComponentDefinitionDocument()
        {
            // If no embedded resource has this exact name, the stream is null and XDocument.Load
            // throws; the using block disposes the stream after loading.
            using (
                Stream stream =
                    Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream(
                            "Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewsComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            return assemblyName.Version.ToString();
        }

        #endregion
    }
}
