/*
 * Supplies the stereotype definitions as an XDocument loaded from a resource embedded in this
 * assembly.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
  {
    public override XDocument GetStereotypeDefinitionDocument()
    {
      // GetExecutingAssembly refers to the assembly holding this code. The stream is disposed once
      // Load has read the whole document.
      using (Stream stereotypeDefinitionStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.StereotypeDefinition.xml"))
      {
        return XDocument.Load(stereotypeDefinitionStream);
      }
    }
  }
}
