/*
 * Builds a stylesheet catalog from XML. Every overload ends in the element version, which feeds
 * each child of the root to StyleSheetDataProvider.Load against one shared catalog.
 */
using System.Windows;
using Size = System.Windows.Size;
using System.Windows.Controls;
using System.Xml;
using System.Security.Cryptography;
using System.IO;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    public static class StyleSheetCatalogDataProvider
    {        
        public static StyleSheetCatalogViewModel Load(XmlElement styleSheetCatalogElement)
        {
            var newCatalog = new StyleSheetCatalogViewModel();
            foreach (var item in styleSheetCatalogElement.ChildNodes)
            {
                // Every child node must be an element; a comment or text node fails the cast.
                StyleSheetDataProvider.Load((XmlElement)item, newCatalog);
            }
            return newCatalog;
        }

        public static StyleSheetCatalogViewModel Load(string file)
        {
            if (!File.Exists(file))
            {
                // A missing file, like a null document below, yields an empty catalog rather than
                // an error.
                return new StyleSheetCatalogViewModel();
            }

            var xmlDocument = new XmlDocument();
            xmlDocument.Load(file);
            return Load(xmlDocument.DocumentElement);
        }

        public static StyleSheetCatalogViewModel Load(XmlDocument stylesheetCatalog)
        {
            if (stylesheetCatalog == null)
            {
                return new StyleSheetCatalogViewModel();
            }
            return Load(stylesheetCatalog.DocumentElement);
        }

    }
}
