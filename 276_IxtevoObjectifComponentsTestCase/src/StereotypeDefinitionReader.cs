/*
 * Reads the stereotype definition XML embedded in this assembly and returns it as an XDocument.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
  public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
  {
    public override XDocument GetStereotypeDefinitionDocument()
    {
      // The resource name must match the embedded file's qualified name exactly, or the stream is
      // null and loading fails.
      using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.StereotypeDefinition.xml"))
        return XDocument.Load(manifestResourceStream);
    }
  }
}
