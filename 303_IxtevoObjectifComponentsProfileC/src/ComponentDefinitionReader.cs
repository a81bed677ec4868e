/*
 * Loads the component definition XML from a resource embedded in the executing assembly and
 * reports that assembly's version. Each call parses the document afresh.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationComponentDefinition
{
  /// <summary>
  /// The class ComponentDefinitionReader implements the component definition reader.
  /// </summary>
  public class ComponentDefinitionReader : ComponentDefinitionReaderBase
  {
    public override XDocument GetComponentDefinitionDocument()
    {
      // The document is fully read before the using block disposes the stream, so the returned
      // XDocument stays usable.
      using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationComponentDefinition.ComponentDefinition.xml"))
        return XDocument.Load(resStream);
    }
    public override string GetComponentVersion()
    {
      return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
  }
}
