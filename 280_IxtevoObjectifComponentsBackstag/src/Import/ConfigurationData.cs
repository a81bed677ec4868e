/*
 * Collects configuration placeholders and properties keyed by name, along with a start date and a
 * flag for whether to ask for it. Adding an item whose name already exists replaces the earlier
 * one. The list properties return copies, so changes to them do not reach the stored items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import
{
    public class ConfigurationData
    {
        #region Fields

        private readonly Dictionary<string, ConfigurationPlaceholder> _placeholders = new Dictionary<string, ConfigurationPlaceholder>();
        private readonly Dictionary<string, ConfigurationProperty> _properties = new Dictionary<string, ConfigurationProperty>();

        #endregion

        #region Constructors

        #region Public

        public ConfigurationData()
        {
            RequestStartDate = false;
            // Defaults to today at 08:00 local time. RequestStartDate starts false.
            StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 8, 0, 0);
        }

        #endregion

        #endregion

        #region Properties

        #region Public

        /// <summary>
        /// ToList makes a new list on every read. Dictionary.Values order is unspecified, so sort
        /// by Position if order matters.
        /// </summary>
        public IList<ConfigurationPlaceholder> Placeholders
        {
            get { return _placeholders.Values.ToList(); }
        }

        public IList<ConfigurationProperty> Properties
        {
            get { return _properties.Values.ToList(); }
        }

        public bool RequestStartDate { get; set; }

        public DateTime StartDate { get; set; }

        #endregion

        #endregion

        #region Methods

        #region Public

        public bool ContainsPlaceholder(string placeholderName)
        {
            return _placeholders.ContainsKey(placeholderName);
        }

        public bool ContainsProperty(string propertyName)
        {
            return _properties.ContainsKey(propertyName);
        }

        /// <summary>
        /// Null items and items with a null or empty Name are silently ignored. The indexer
        /// replaces an existing entry instead of throwing like Add would. Names are matched
        /// case-sensitively.
        /// </summary>
        public void TryAddPlaceholder(ConfigurationPlaceholder placeholder)
        {
            if(placeholder != null && !string.IsNullOrEmpty(placeholder.Name))
            {
                _placeholders[placeholder.Name] = placeholder;
            }
        }

        public void TryAddProperty(ConfigurationProperty property)
        {
            if(property != null && !string.IsNullOrEmpty(property.Name))
            {
                _properties[property.Name] = property;
            }
        }

        #endregion

        #endregion
    }
}
