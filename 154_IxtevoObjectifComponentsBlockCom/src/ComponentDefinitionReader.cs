/*
 * Loads the component definition XML embedded in this assembly and reports the assembly's version,
 * supplying both overrides the base reader requires.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockComponentDefinition
{
    /// <summary>
    ///     Ixtevo.RiaFramework.RiaServices dependent implementation of a class used to
    ///     make generic component definition loading possible.
    /// </summary>
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The resource name must match the embedded file's full manifest name exactly, or the
            // stream comes back null.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.BlockComponent.BlockComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
