/*
 * Reads a wizard configuration XML string and turns its top-level elements into ordered
 * placeholder and property items plus a start-date flag. GetConfiguration parses the string and
 * accepts it only when the root is named for the requested kind of wizard. InitConfigurationData
 * clears earlier results and dispatches each child element of the root by local name to
 * ProjectSetting, Placeholder or Property handling, which share one position counter. The static
 * RequestsStartDate answers the start-date question on its own, without building the item lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public class TemplateConfigurationService
    {
        public const string ProjectConfigurationWizardName = "ProjectWizardConfiguration";
        public const string OrganizationConfigurationWizardName = "OrganizationWizardConfiguration";
        long _configurationItemPosition;
        readonly string _configurationString;
        readonly bool _isProjectConfiguration;
        bool _isRequestStartDateInitialized;
        readonly IList<TemplateConfigurationPlaceholderInfo> _placeholders = new List<TemplateConfigurationPlaceholderInfo>();
        readonly IDictionary<string, TemplateConfigurationPropertyInfo> _properties = new Dictionary<string, TemplateConfigurationPropertyInfo>();

        public TemplateConfigurationService(string configurationString, bool isProjectConfiguration)
        {
            _configurationString = configurationString;
            _isProjectConfiguration = isProjectConfiguration;
        }

        /// <summary>
        /// Each read returns a new list, so callers cannot add to or remove from the internal
        /// collection.
        /// </summary>
        public IList<TemplateConfigurationPlaceholderInfo> Placeholders => _placeholders.ToList();

        /// <summary>
        /// Dictionary values have no guaranteed order; Position holds the order in which the items
        /// appeared.
        /// </summary>
        public IList<TemplateConfigurationPropertyInfo> Properties => _properties.Values.ToList();

        public bool RequestStartDate { get; private set; }

        /// <summary>
        /// Must run before Placeholders or Properties hold data; a string that fails to parse or
        /// has the wrong root leaves both lists empty.
        /// </summary>
        public void InitConfigurationData()
        {
            ResetValues();

            var configuration = GetConfiguration(_configurationString, _isProjectConfiguration);

            if (configuration?.Root == null)
                return;

            foreach (var node in configuration.Root.Nodes())
            {
                // Only element nodes are processed; comments and text between them are ignored,
                // and elements nested below these children are never visited.
                if (node is XElement configElement)
                    InitConfigurationItem(configElement);
            }
        }

        void ResetValues()
        {
            _configurationItemPosition = 0;
            _placeholders.Clear();
            _properties.Clear();
        }

        /// <summary>
        /// Pre-increments, so after ResetValues the first call returns 1 and later calls return 2,
        /// 3 and so on.
        /// </summary>
        long GetConfigurationItemPosition()
        {
            _configurationItemPosition++;
            return _configurationItemPosition;
        }

        void InitConfigurationItem(XElement element)
        {
            // Matching uses the local name only, so a namespace does not change the choice; any
            // other element name is ignored.
            switch (element.Name?.LocalName)
            {
                case "ProjectSetting":
                    ProcessProjectSetting(element);
                    break;
                case "Placeholder":
                    ProcessPlaceholder(element);
                    break;
                case "Property":
                    ProcessProperty(element);
                    break;
            }
        }

        void ProcessPlaceholder(XElement element)
        {
            if (!IsValidPlaceholder(element, out var name))
                return;

            _configurationItemPosition++;

            var placeholderInfo = new TemplateConfigurationPlaceholderInfo
            {
                Position = GetConfigurationItemPosition(),
                Name = name,
                RequestReplacement = true,
                Question = GetQuestion(element),
                ToolTip = GetToolTip(element),
                ReplacementName = string.Empty // value should not be null, with this, initial text box value is empty
            };

            _placeholders.Add(placeholderInfo);
        }

        bool IsValidPlaceholder(XElement element, out string name)
        {
            if (!HasNotEmptyStringAttribute(element, "Name", out name))
                return false;

            return IsRequested(element);
        }

        void ProcessProjectSetting(XElement element)
        {
            // Only the first ProjectSetting element sets RequestStartDate; later ones return here.
            if (_isRequestStartDateInitialized)
                return;

            RequestStartDate = HasBoolProperty(element, "RequestStartDate", true);
            _isRequestStartDateInitialized = true;
        }

        void ProcessProperty(XElement element)
        {
            if (!IsValidProperty(element, out var propertyName))
                return;

            // For a repeated PropertyName the first element wins, while placeholders, held in a
            // list, may repeat a name.
            if (_properties.ContainsKey(propertyName))
                return;

            var propertyInfo = new TemplateConfigurationPropertyInfo
            {
                Position = GetConfigurationItemPosition(),
                PropertyName = propertyName,
                RequestReplacement = true,
                Question = GetQuestion(element),
                ToolTip = GetToolTip(element),
                Default = XmlReaderService.GetStringAttributeValue(element, "Default")
            };

            _properties[propertyName] = propertyInfo;
        }

        bool IsValidProperty(XElement element, out string propertyName)
        {
            if (!HasNotEmptyStringAttribute(element, "PropertyName", out propertyName))
                return false;

            return IsRequested(element);
        }

        public static bool RequestsStartDate(string configurationString, bool isProjectConfiguration)
        {
            var configuration = GetConfiguration(configurationString, isProjectConfiguration);

            return configuration?.Root != null &&
                   GetRequestStartDate(configuration);
        }

        public static XDocument GetConfiguration(string configurationString, bool isProjectConfiguration)
        {
            XDocument configuration = null;

            try
            {
                // Any parse error, including a null string, makes the method return null instead
                // of throwing; with XmlResolver set to null, external resources referenced by the
                // XML are not resolved.
                configuration = XDocument.Load(new XmlTextReader(new StringReader(configurationString)) { XmlResolver = null });
            }
            catch (System.Exception)
            {
                return null;
            }

            string expectedDocumentName = isProjectConfiguration ? ProjectConfigurationWizardName : OrganizationConfigurationWizardName;

            // The root name is compared with no namespace, so it must be exactly
            // ProjectWizardConfiguration or OrganizationWizardConfiguration, as the flag selects.
            if (configuration.Root == null || configuration.Root.Name != expectedDocumentName)
                return null;

            return configuration;
        }

        static string GetQuestion(XElement element)
        {
            return XmlReaderService.GetStringAttributeValue(element, "Question");
        }

        static string GetToolTip(XElement element)
        {
            return XmlReaderService.GetStringAttributeValue(element, "ToolTip");
        }

        static bool GetRequestStartDate(XDocument configuration)
        {
            if (configuration?.Root == null)
                return false;

            // Unlike the instance path, this looks up ProjectSetting by full name, so only an
            // element in no namespace counts.
            var projectSetting = configuration.Root.Elements("ProjectSetting").FirstOrDefault();

            if (projectSetting == null)
                return false;

            return HasBoolProperty(projectSetting, "RequestStartDate", true);
        }

        static bool IsRequested(XElement element)
        {
            return HasBoolProperty(element, "RequestReplacement", true);
        }

        static bool HasBoolProperty(XElement element, string propertyName, bool expectedValue)
        {
            // Only a value equal to expectedValue passes; every call here passes true, so any
            // other value counts as not set.
            return XmlReaderService.GetBoolAttributeValue(element, propertyName) == expectedValue;
        }

        static bool HasNotEmptyStringAttribute(XElement element, string attributeName, out string attributeValue)
        {
            attributeValue = XmlReaderService.GetStringAttributeValue(element, attributeName);
            // Whitespace-only values count as empty; the out value is set either way.
            return !string.IsNullOrWhiteSpace(attributeValue);
        }
    }
}
