/*
 * Converts HierarchicalQueryPropertyLayoutSettingsViewData to and from an XML string using the
 * XmlExtension helpers. Serialize writes a StyleSettings root whose WithIcon attribute is "1" or
 * "0". CreateFromSerializedString parses with LoadXml and reads that attribute back, falling back
 * to false.
 */
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils
{
    public static class HierarchicalQueryPropertyLayoutSettingsSerializer
    {
        /// <summary>
        /// settingsViewData must not be null, because its WithIcon is read directly.
        /// </summary>
        public static string Serialize( HierarchicalQueryPropertyLayoutSettingsViewData settingsViewData )
        {
            XElement styleSettingsXElement = new XElement( "StyleSettings" );
            styleSettingsXElement.SetBoolAttributeValue( "WithIcon", settingsViewData.WithIcon );

            XDocument xmlDocument = new XDocument( new XDeclaration( "1.0", "utf-8", "yes" ),
                styleSettingsXElement );

            // Example: WithIcon true yields a utf-8 declaration followed by a StyleSettings root
            // with WithIcon="1".
            return xmlDocument.SerializeToString();
        }

        public static HierarchicalQueryPropertyLayoutSettingsViewData CreateFromSerializedString( string settings )
        {
            HierarchicalQueryPropertyLayoutSettingsViewData styleSettingsViewData = new HierarchicalQueryPropertyLayoutSettingsViewData();

            // LoadXml returns null for a null, empty or malformed string. That case goes to the
            // else branch and gives WithIcon false.
            XDocument xmlDocument = XmlExtension.LoadXml( settings );
            if( xmlDocument != null && xmlDocument.Root != null )
            {
                // Only the exact text "1" reads as true. Text such as "true" reads as false, and a
                // missing attribute falls back to false.
                styleSettingsViewData.WithIcon = xmlDocument.Root.GetBoolAttributeValue( "WithIcon", false );
            }
            else
            {
                styleSettingsViewData.WithIcon = false;
            }
            return styleSettingsViewData;
        }
    }
}
