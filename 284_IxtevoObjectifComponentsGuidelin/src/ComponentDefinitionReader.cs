using Ixtevo.RiaFramework.RiaServices;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineComponentDefinition
{
	/// <summary>
	/// Returns the Component Definition Xml as well as the current <see cref="Assembly"/> Version.
	/// </summary>
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		/// <inheritdoc />
		public override XDocument GetComponentDefinitionDocument()
		{
			// The resource name is the default namespace plus folder path plus file name; renaming
			// or moving the XML file changes it, and GetManifestResourceStream then returns null.
			using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.GuidelineComponent.GuidelineComponentDefinition.ComponentDefinition.xml"))
			{
				// Loading completes before the using block disposes the stream.
				return XDocument.Load(manifestResourceStream);
			}
		}

		/// <inheritdoc />
		public override string GetComponentVersion() => Assembly.GetExecutingAssembly().GetName().Version.ToString();
	}
}
