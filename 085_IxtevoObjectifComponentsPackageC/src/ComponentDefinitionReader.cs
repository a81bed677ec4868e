/*
 * Loads a component definition from an XML resource embedded in this assembly and reports the
 * assembly's version.
 */
using System;
using System.IO;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        #region ComponentDefinitionReaderBase members

        public override System.Xml.Linq.XDocument GetComponentDefinitionDocument()
        {
            var asm = Assembly.GetExecutingAssembly();

            string resourceName = "Ixtevo.Objectif.Components.PackageComponent.PackageComponentDefinition.ComponentDefinition.xml";

            // The resource name must match exactly, including namespace and case, or the stream is
            // null and loading fails.
            using (Stream str = asm.GetManifestResourceStream(resourceName))
            {
				// Load reads the whole stream, so the document stays usable after the stream is
				// disposed.
				var doc = System.Xml.Linq.XDocument.Load(str);
				return doc;
            }
        }
		
		public override string GetComponentVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
		
        #endregion // ComponentDefinitionReaderBase members
    }
}
