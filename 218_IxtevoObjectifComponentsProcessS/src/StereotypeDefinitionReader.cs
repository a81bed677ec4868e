/*
 * Supplies the stereotype definition by loading an XML file embedded as a manifest resource in the
 * executing assembly and returning it as an XDocument for the base reader.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
  public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
  {
    #region Overridden Methods
    public override XDocument GetStereotypeDefinitionDocument()
    {
      // The name must match the embedded resource exactly, or GetManifestResourceStream returns
      // null. The stream is disposed only after XDocument.Load has read it.
      using (var resourcesStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.StereotypeDefinition.xml"))
      {
        return XDocument.Load(resourcesStream);
      }
    }
    #endregion
  }
}
