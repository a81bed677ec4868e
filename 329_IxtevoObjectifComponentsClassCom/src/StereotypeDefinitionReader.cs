using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
	/// <summary>
	/// Provides the stereotype definition for the ClassEntityWrappers assembly.
	/// </summary>
	public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
	{
		public override XDocument GetStereotypeDefinitionDocument()
		{
			// get the path specific to this compilation unit
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			// The manifest resource name must match the assembly's default namespace plus the file
			// name exactly.
			string resourceName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.StereotypeDefinition.xml";

			// Disposes the stream once XDocument.Load has read the whole document, so the returned
			// document does not depend on it.
			using (Stream stream = executingAssembly.GetManifestResourceStream(resourceName))
			{
				// create the complete xml doc
				return XDocument.Load(stream);
			}
	   }
   }
}
