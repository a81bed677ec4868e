using System.Collections.Generic;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices
{
  /// <summary>
  /// Represents a configuration for <see cref="CountElementsFormulaProperty"/>
  /// </summary>
  public class CountElementsFormulaPropertyConfiguration
  {
    /// <summary>
    /// Gets or sets the stereo types with recursive flag.
    /// Key is the name of the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreEntitiesExtensions.StereoType"/>
    /// Value indicates if the stereotype has recursive relations for that which should be counted.
    /// </summary>
    public Dictionary<string, bool> StereoTypesWithRecursiveFlag { get; set; }
    /// <summary>
    /// Gets or sets the state names to filter on.
    /// </summary>
    public List<string> StateNames { get; set; }
    /// <summary>
    /// Name of the property and list of values used for filtering.
    /// </summary>
    public Dictionary<string, List<string>> FilterPropertyTypeValues { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether [count recursive].
    /// </summary>
    public bool CountRecursive { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CountElementsFormulaPropertyConfiguration"/> class.
    /// </summary>
    public CountElementsFormulaPropertyConfiguration()
    {
      // Collections start empty rather than null, so the Add helpers always write their wrapper
      // elements for a default instance.
      StereoTypesWithRecursiveFlag = new Dictionary<string, bool>();
      StateNames = new List<string>();
      FilterPropertyTypeValues = new Dictionary<string, List<string>>();
      // A fresh instance counts recursively, but ReadFromXmlElement yields false when the
      // CountRecursive attribute is absent, so the code default and the read default differ.
      CountRecursive = true;
    }

    /// <summary>
    /// Reads the <see cref="CountElementsFormulaPropertyConfiguration"/> from XML element.
    /// </summary>
    /// <param name="parent">The XML element to read from</param>
    /// <returns><see cref="CountElementsFormulaPropertyConfiguration"/></returns>
    public static CountElementsFormulaPropertyConfiguration ReadFromXmlElement(XElement parent)
    {
      // Missing wrapper elements read back as empty collections, never null. Entries with a blank
      // Name are dropped, and a duplicate Name throws from Dictionary.Add.
      return new CountElementsFormulaPropertyConfiguration
      {
        CountRecursive = parent.GetBoolAttributeValue("CountRecursive"),
        StereoTypesWithRecursiveFlag = FormulaPropertyConfigurationService.ReadBoolValueDictionary(parent, "StereoTypes", "StereoType"),
        StateNames = FormulaPropertyConfigurationService.ReadList(parent, "StateNames", "State"),
        FilterPropertyTypeValues = FormulaPropertyConfigurationService.ReadDictionary(parent, "Properties", "Property")
      };
    }

    /// <summary>
    /// Appends the configuration to the XML element.<para />
    /// <code>
    /// &lt;FormulaConfiguration
    /// Name=&quot;[First parent]&quot;
    /// CountRecursive="bool"&gt;
    /// &lt;StereoTypes&gt;
    /// &lt;StereoType Name=&quot;[Name the stereo type]&quot; Value="bool" /&gt;
    /// &lt;StereoType Name=&quot;[Name the stereo type]&quot; Value="bool" /&gt;
    /// &lt;/StereoTypes&gt;
    /// &lt;StateNames&gt;&lt;State Name=&quot;[Name of the state]&quot;/&gt;&lt;/StateNames&gt;
    /// &lt;Properties&gt;
    /// &lt;Property Name=&quot;[Name of the property]&quot;&gt;
    /// &lt;Values&gt;
    /// &lt;Value Name=&quot;[Name of the value]&quot;/&gt;
    /// &lt;/Values&gt;
    /// &lt;/Property&gt;
    /// &lt;/Properties&gt;
    /// &lt;/FormulaConfiguration&gt;
    /// </code>
    /// </summary>
    /// <param name="configuration">The configuration element to append to.</param>
    public void AppendToXmlElement(XElement configuration)
    {
      // SetAttributeValue overwrites an existing CountRecursive attribute, but the three helpers
      // below add new child elements, so appending twice to one element duplicates StereoTypes,
      // StateNames and Properties.
      configuration.SetBoolAttributeValue("CountRecursive", CountRecursive);
      // Each stereotype becomes a StereoType element whose recursive flag is stored in an
      // attribute named Value, not in a child element.
      FormulaPropertyConfigurationService.AddDictionary(configuration, StereoTypesWithRecursiveFlag, "StereoTypes", "StereoType");
      FormulaPropertyConfigurationService.AddList(configuration, StateNames, "StateNames", "State");
      // Each property gets a nested Values list, which ReadDictionary reads back through the same
      // element names.
      FormulaPropertyConfigurationService.AddDictionary(configuration, FilterPropertyTypeValues, "Properties", "Property");
    }
  }
}
