using System.Collections.Generic;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices
{
  /// <summary>
  /// Service providing methods for converting formula configurations.
  /// </summary>
  public static class FormulaPropertyConfigurationService
  {
    /// <summary>
    /// The name of the root element in the configuration XML.
    /// </summary>
    public const string XmlRootElementName = "FormulaConfiguration";
    /// <summary>
    /// The name of the attribute containing the full name of the <see cref="PropertyType"/> which contains the formula configuration.
    /// </summary>
    public const string XmlPropertyFullNameAttributeName = "FormulaPropertyTypeFullName";
    /// <summary>
    /// Name of the element containing values.
    /// </summary>
    public const string XmlValueListElementName = "Values";
    /// <summary>
    /// Name of the element containing the value itself.
    /// </summary>
    public const string XmlValueElementName = "Value";

    /// <summary>
    /// Reads the formula configuration from XML.
    /// </summary>
    /// <param name="formulaConfiguration">The configuration to read from.</param>
    /// <param name="formulaPropertyTypeFullName">The resulting full name of the property type which contains the formula configuration.</param>
    /// <returns><see cref="XElement" /> the configuration data</returns>
    public static XElement ReadFormulaConfigurationFromXml(string formulaConfiguration, out string formulaPropertyTypeFullName)
    {
      formulaPropertyTypeFullName = null;

      XDocument document = null;
      XElement element = null;

      if (!string.IsNullOrWhiteSpace(formulaConfiguration))
      {
        // XDocument.Parse throws on malformed XML instead of returning null, so a bad string
        // surfaces as an exception to the caller.
        document = XDocument.Parse(formulaConfiguration);

        if (document != null)
        {
          // Only a root named FormulaConfiguration is accepted. Any other root yields a null
          // element and leaves the out name null.
          element = document.Element(XmlRootElementName);
        }
      }

      if (element != null)
      {
        // When the root exists but lacks the attribute, the name comes back as an empty string,
        // not null.
        formulaPropertyTypeFullName = element.GetAttributeValue(XmlPropertyFullNameAttributeName);
      }

      return element;
    }

    /// <summary>
    /// Gets the value of an attribute where <see cref="string.Empty"/> applies if not found.
    /// </summary>
    /// <param name="element">The element containing the attribute.</param>
    /// <param name="name">The name of the attribute</param>
    /// <param name="defaultValue">The default value is <see cref="string.Empty"/>.</param>
    /// <returns>The value of the attribute or in case it wasn't found <see cref="string.Empty"/>.</returns>
    public static string GetAttributeValue(this XElement element, string name, string defaultValue = "")
    {
      var attribute = element.Attribute(name);

      // Only a missing attribute gives the default. An attribute that is present but empty returns
      // an empty string.
      return attribute != null ? attribute.Value : defaultValue;
    }

    /// <summary>
    /// Sets the bool attribute value.
    /// </summary>
    /// <param name="element">The element containing the attribute.</param>
    /// <param name="attributeName">The attribute name.</param>
    /// <param name="value">The value.</param>
    public static void SetBoolAttributeValue(this XElement element, string attributeName, bool value)
    {
      // XElement.SetAttributeValue writes a bool as lowercase "true" or "false", which
      // bool.TryParse reads back case-insensitively.
      element.SetAttributeValue(attributeName, value);
    }

    /// <summary>
    /// Gets the boolean attribute value.
    /// </summary>
    /// <param name="element">The element containing the attribute.</param>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <returns>The value of the attribute or if not found <code>false</code></returns>
    public static bool GetBoolAttributeValue(this XElement element, string attributeName)
    {
      var value = element.GetAttributeValue(attributeName);
      if (string.IsNullOrWhiteSpace(value))
      {
        return false;
      }

      bool returnValue;
      // An unparseable value such as "yes" leaves returnValue false, so every bad or missing value
      // reads as false.
      bool.TryParse(value, out returnValue);

      return returnValue;
    }

    /// <summary>
    /// Adds a list as element.
    /// </summary>
    /// <param name="parent">The parent to add the list to.</param>
    /// <param name="nameList">The name list.</param>
    /// <param name="listElementName">Name of the list element.</param>
    /// <param name="elementName">Name of the contained element.</param>
    public static void AddList(XElement parent, List<string> nameList, string listElementName, string elementName)
    {
      // A null list writes nothing, while an empty list still writes an empty wrapper element;
      // both read back as an empty list.
      if (nameList == null)
      {
        return;
      }

      var listElement = new XElement(listElementName);
      foreach (var listElementMemeber in nameList)
      {
        var valueElement = new XElement(elementName);
        // Each entry is stored in a Name attribute. A null entry removes the attribute, and
        // ReadList later skips it, so null and blank names do not round-trip.
        valueElement.SetAttributeValue("Name", listElementMemeber);
        listElement.Add(valueElement);
      }

      parent.Add(listElement);
    }

    /// <summary>
    /// Adds a dictionary with a list of strings as values to the parent.
    /// </summary>
    /// <param name="parent">The parent to add the dictionary to.</param>
    /// <param name="valueDictionary">The value dictionary.</param>
    /// <param name="dictionaryElementName">Name of the dictionary element.</param>
    /// <param name="containedElementName">Name of the contained element.</param>
    public static void AddDictionary(XElement parent, Dictionary<string, List<string>> valueDictionary, string dictionaryElementName, string containedElementName)
    {
      if (valueDictionary == null)
      {
        return;
      }

      var dictionaryElement = new XElement(dictionaryElementName);
      foreach (var dictionaryMember in valueDictionary)
      {
        var containedElement = new XElement(containedElementName);
        containedElement.SetAttributeValue("Name", dictionaryMember.Key);
        dictionaryElement.Add(containedElement);

        // The value list nests under the contained element, so a null value list gives a Property
        // element with no Values child.
        AddList(containedElement, dictionaryMember.Value, FormulaPropertyConfigurationService.XmlValueListElementName, FormulaPropertyConfigurationService.XmlValueElementName);
      }

      parent.Add(dictionaryElement);
    }

    /// <summary>
    /// Adds a dictionary with a bool as values to the parent.
    /// </summary>
    /// <param name="parent">The parent to add the dictionary to.</param>
    /// <param name="valueDictionary">The value dictionary.</param>
    /// <param name="dictionaryElementName">Name of the dictionary element.</param>
    /// <param name="containedElementName">Name of the contained element.</param>
    public static void AddDictionary(XElement parent, Dictionary<string, bool> valueDictionary, string dictionaryElementName, string containedElementName)
    {
      if (valueDictionary == null)
      {
        return;
      }

      var dictionaryElement = new XElement(dictionaryElementName);
      foreach (var dictionaryMember in valueDictionary)
      {
        var containedElement = new XElement(containedElementName);
        containedElement.SetAttributeValue("Name", dictionaryMember.Key);
        // The bool goes into an attribute named after XmlValueElementName ("Value"), matching
        // ReadBoolValueDictionary.
        containedElement.SetBoolAttributeValue(FormulaPropertyConfigurationService.XmlValueElementName, dictionaryMember.Value);
        dictionaryElement.Add(containedElement);
      }

      parent.Add(dictionaryElement);
    }

    /// <summary>
    /// Reads a list.
    /// </summary>
    /// <param name="parent">The parent containing the list.</param>
    /// <param name="listElementName">Name of the list element.</param>
    /// <param name="elementName">Name of the contained element.</param>
    /// <returns>List of <see cref="string" /></returns>
    public static List<string> ReadList(XElement parent, string listElementName, string elementName)
    {
      var returnList = new List<string>();

      // Only the first wrapper element with this name is read; further wrappers are ignored.
      var listElement = parent.Element(listElementName);
      if (listElement != null)
      {
        foreach (var containedList in listElement.Elements(elementName))
        {
          var listMemeberName = containedList.GetAttributeValue("Name");
          // Names that are empty or whitespace are skipped, so the result can be shorter than the
          // stored list.
          if (!string.IsNullOrWhiteSpace(listMemeberName))
          {
            returnList.Add(listMemeberName);
          }
        }
      }

      return returnList;
    }

  /// <summary>
  /// Reads a dictionary with a list of string as values.
  /// </summary>
  /// <param name="parent">The parent containing the dictionary.</param>
  /// <param name="dictionaryElementName">Name of the dictionary element.</param>
  /// <param name="containedElementName">Name of the contained element.</param>
  /// <returns>Dictionary with key <see cref="string" /> and a list of <see cref="string"/> as values.</returns>
  public static Dictionary<string, List<string>> ReadDictionary(XElement parent, string dictionaryElementName, string containedElementName)
    {
      var returnDictionary = new Dictionary<string, List<string>>();

      var dictionaryElement = parent.Element(dictionaryElementName);
      if (dictionaryElement != null)
      {
        foreach (var containedElement in dictionaryElement.Elements(containedElementName))
        {
          var listMemeberName = containedElement.GetAttributeValue("Name");
          if (!string.IsNullOrWhiteSpace(listMemeberName))
          {
            var memberList = ReadList(containedElement, FormulaPropertyConfigurationService.XmlValueListElementName, FormulaPropertyConfigurationService.XmlValueElementName);
            // ReadList never returns null, so every entry with a non-blank name is added, with an
            // empty list when Values is absent.
            if (memberList != null)
            {
              // Dictionary.Add throws ArgumentException when two Property elements share a Name.
              returnDictionary.Add(listMemeberName, memberList);
            }
          }
        }
      }

      return returnDictionary;
    }

    /// <summary>
    /// Reads a dictionary with bool as values.
    /// </summary>
    /// <param name="parent">The parent containing the dictionary.</param>
    /// <param name="dictionaryElementName">Name of the dictionary element.</param>
    /// <param name="containedElementName">Name of the contained element.</param>
    /// <returns>Dictionary with key <see cref="string" /> and <see cref="bool" /> as values.</returns>
    public static Dictionary<string, bool> ReadBoolValueDictionary(XElement parent, string dictionaryElementName, string containedElementName)
    {
      var returnDictionary = new Dictionary<string, bool>();

      var dictionaryElement = parent.Element(dictionaryElementName);
      if (dictionaryElement != null)
      {
        foreach (var containedElement in dictionaryElement.Elements(containedElementName))
        {
          var listMemeberName = containedElement.GetAttributeValue("Name");
          if (!string.IsNullOrWhiteSpace(listMemeberName))
          {
            // Duplicate StereoType names throw here as well. A missing or invalid Value attribute
            // gives false.
            returnDictionary.Add(listMemeberName, containedElement.GetBoolAttributeValue(FormulaPropertyConfigurationService.XmlValueElementName));
          }
        }
      }

      return returnDictionary;
    }
  }
}
