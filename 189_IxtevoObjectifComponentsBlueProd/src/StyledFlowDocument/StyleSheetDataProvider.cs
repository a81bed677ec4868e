/*
 * Reads one stylesheet element of the catalog XML into a stylesheet view model. Each visual
 * property is taken from an attribute only when that attribute is present, so absent attributes
 * leave the model's existing values untouched. Named references to other sheets go through
 * GetOrCreateStylesheet, so they need not have been loaded first. Values are parsed with the WPF
 * type converters or Enum.Parse. The first unparsable value throws and stops loading the remaining
 * attributes and sheets.
 */
using System.Windows;
using Size = System.Windows.Size;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Security.Cryptography;
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    public static class StyleSheetDataProvider
    {
        public static void Load(XmlElement styleSheetElement, StyleSheetCatalogViewModel catalog)
        {
            var stylesheetName = styleSheetElement.GetAttribute("Name");
            // Looking up by name first means an entry already in the catalog under this name is
            // reused and filled in here.
            var stylesheet = GetOrCreateStylesheet(catalog, stylesheetName);

            stylesheet.SetLocalizedCaptions(
                styleSheetElement.GetAttribute("CaptionDE"),
                styleSheetElement.GetAttribute("CaptionUS"));

            if (styleSheetElement.HasAttribute("BasedOn"))
            {
                stylesheet.BasedOn = GetOrCreateStylesheet(catalog, styleSheetElement.GetAttribute("BasedOn"));
            }

            if (styleSheetElement.HasAttribute("NextParagraphStyle"))
            {
                stylesheet.NextParagraphStyle = GetOrCreateStylesheet(catalog, styleSheetElement.GetAttribute("NextParagraphStyle"));
            }
            else if (!styleSheetElement.HasAttribute("BasedOn"))
            {
                // Without NextParagraphStyle or BasedOn, a sheet continues with itself. With only
                // BasedOn, NextParagraphStyle is left as it was.
                stylesheet.NextParagraphStyle = stylesheet;
            }

            if (styleSheetElement.HasAttribute("FontFamily"))
            {
                stylesheet.FontFamily = (FontFamily)new FontFamilyConverter().ConvertFromString(
                    styleSheetElement.GetAttribute("FontFamily"));
            }

            if(styleSheetElement.HasAttribute("FontSize"))
            {
                // Invariant culture keeps the decimal point fixed, so "10.5" reads as 10.5 even
                // where the system uses a decimal comma.
                stylesheet.FontSize = Convert.ToDouble(styleSheetElement.GetAttribute("FontSize"), NumberFormatInfo.InvariantInfo);
            }

            if (styleSheetElement.HasAttribute("FontStyle"))
            {
                stylesheet.FontStyle = (FontStyle)new FontStyleConverter().ConvertFromString(
                    styleSheetElement.GetAttribute("FontStyle"));
            }

            if (styleSheetElement.HasAttribute("FontStretch"))
            {
                stylesheet.FontStretch = (FontStretch)new FontStretchConverter().ConvertFromString(
                    styleSheetElement.GetAttribute("FontStretch"));
            }

            // Only the exact value "-1" underlines; any other value, including "1", leaves
            // TextDecorations unchanged.
            if (styleSheetElement.HasAttribute("Underlined") && styleSheetElement.GetAttribute("Underlined") == "-1")
            {
                stylesheet.TextDecorations = TextDecorations.Underline;
            }

            if (styleSheetElement.HasAttribute("FontWeight"))
            {
                stylesheet.FontWeight = (FontWeight)new FontWeightConverter()
                    .ConvertFromString(styleSheetElement.GetAttribute("FontWeight"));
            }

            if (styleSheetElement.HasAttribute("StyleSheetType"))
            {
                // Enum.Parse is case-sensitive here and throws on names that are not members.
                stylesheet.StyleSheetType =
                    (StyleSheetType)Enum.Parse(typeof(StyleSheetType), styleSheetElement.GetAttribute("StyleSheetType"));
            }

            if (styleSheetElement.HasAttribute("TextAlignment"))
            {
                stylesheet.TextAlignment =
                    (TextAlignment)Enum.Parse(typeof(TextAlignment), styleSheetElement.GetAttribute("TextAlignment"));
            }
            if (styleSheetElement.HasAttribute("Foreground"))
            {
                stylesheet.Foreground =
                    (Brush)new BrushConverter().ConvertFromString(styleSheetElement.GetAttribute("Foreground"));                
            }
            if (styleSheetElement.HasAttribute("Background"))
            {
                stylesheet.Background =
                    (Brush)new BrushConverter().ConvertFromString(styleSheetElement.GetAttribute("Background"));
            }
        }

        private static StyleSheetViewModel GetOrCreateStylesheet(
            StyleSheetCatalogViewModel catalog,
            string name)
        {
            StyleSheetViewModel stylesheet;
            // Returns the catalog's existing sheet for the name, or asks the catalog to create
            // one.
            if (!catalog.TryGetStyle(name, out stylesheet))
            {
                stylesheet = catalog.CreateStyleSheet(name);
            }
            return stylesheet;
        }
    }
}
