using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers
{
	/// <summary>
	/// Class responsible for reading stereotype definitions in component / solution.
	/// </summary>
	public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
	{
		/// <summary>
		/// Gets the stereotype definition document.
		/// </summary>
		/// <returns></returns>
		public override XDocument GetStereotypeDefinitionDocument()
		{
			// The resource name must match the embedded file's namespace path exactly. If it does
			// not, the stream is null and loading fails.
			using ( Stream theDefinitionStream = Assembly.GetExecutingAssembly()
				.GetManifestResourceStream( "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.StereotypeDefinition.xml" ) )
			{
				// The document is fully loaded before the stream is disposed, so the returned
				// XDocument does not depend on the stream.
				return XDocument.Load( theDefinitionStream );
			}
		}
	}
}
