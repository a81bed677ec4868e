/*
 * Builds and caches, per property key, a PropertySourceValueViewModel that says where a form
 * control's property gets its value: a binding to queried properties, a condition, a localization,
 * or the control's own property value. The constructor sorts the control's properties by the value
 * sources in their CustomizablePropertyAttribute and subscribes to PropertyChanged. A change to
 * one of those properties, or to Bindings, Localizations or Conditions, clears the whole cache.
 * The indexer and AllCachedPropertySourceValues fill or rebuild entries through
 * CreatePropertySourceValue, while IsValid and GetValidationErrors read only what is already
 * cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public class PropertySourceMapper
    {
        private readonly FormControlViewModel _control;
        /// <summary>
        /// Null when the control does not implement IMandatoryModel, in which case no source value
        /// is ever marked mandatory.
        /// </summary>
        private readonly IMandatoryModel _controlAsMandatoryModel;
        /// <summary>
        /// Keyed by property name; an entry is stored only when CreatePropertySourceValue returned
        /// true.
        /// </summary>
        private readonly Dictionary<string, PropertySourceValueViewModel> _propertySourceValueCache = new Dictionary<string, PropertySourceValueViewModel>();
        /// <summary>
        /// Properties whose source includes Property, Localization or Condition;
        /// CreatePropertySourceValue also takes the target type from these.
        /// </summary>
        private readonly List<PropertyInfo> _bindableProperties = new List<PropertyInfo>();
        /// <summary>
        /// Properties that allow Manual but none of the bindable sources; used only as the last
        /// fallback in CreatePropertySourceValue.
        /// </summary>
        private readonly List<PropertyInfo> _manualProperties = new List<PropertyInfo>();
        private readonly List<PropertyInfo> _disabledProperties = new List<PropertyInfo>();

        public PropertySourceMapper(FormControlViewModel control)
        {
            this._control = control;
            this._controlAsMandatoryModel = _control as IMandatoryModel;
            _control.PropertyChanged -= el_PropertyChanged;
            _control.PropertyChanged += el_PropertyChanged;

            IEnumerable<PropertyInfo> allBindableProperties = ReflectionService.GetProperties(_control);
            foreach (PropertyInfo bindableProperty in allBindableProperties)
            {
                // Only the first CustomizablePropertyAttribute found, inherited ones included,
                // decides the category; properties without one are ignored.
                CustomizablePropertyAttribute customizablePropertyAttribute = ReflectionService.GetCustomAttributes(bindableProperty, true).OfType<CustomizablePropertyAttribute>().FirstOrDefault();
                if (customizablePropertyAttribute != null)
                {
                    // A source that includes any bindable flag counts as bindable even when Manual
                    // is also set, so the attribute's default source (Manual, Property,
                    // Localization and Condition) lands here.
                    if (customizablePropertyAttribute.ValueSource.HasFlag(ValueSourceKind.Property) || customizablePropertyAttribute.ValueSource.HasFlag(ValueSourceKind.Localization) || customizablePropertyAttribute.ValueSource.HasFlag(ValueSourceKind.Condition))
                    {
                        _bindableProperties.Add(bindableProperty);
                    }
                    else if (customizablePropertyAttribute.ValueSource.HasFlag(ValueSourceKind.Manual))
                    {
                        _manualProperties.Add(bindableProperty);
                    }
                    else if (customizablePropertyAttribute.IsDisabled)
                        _disabledProperties.Add(bindableProperty);
                }
            }
        }

        private void el_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SelectedValue is excluded even when it is a tracked property, so selection changes
            // keep the cache. Any other tracked name, or Bindings, Localizations, Conditions or
            // Conditions.DefaultValue, drops every cached entry, not just the one named.
            if (e.PropertyName != "SelectedValue" && ((_bindableProperties.Any(prop => prop.Name == e.PropertyName) || _manualProperties.Any(prop => prop.Name == e.PropertyName))
                || e.PropertyName == "Bindings" || e.PropertyName == "Localizations" || e.PropertyName == "Conditions" || e.PropertyName == "Conditions.DefaultValue"))
            {
                // Clearing before firing means listeners that read through the indexer during
                // FireBindablePropertiesChanged get freshly built values.
                _propertySourceValueCache.Clear();
                _control.FireBindablePropertiesChanged();
            }
        }

        /// <summary>
        /// Yields only entries already in the cache; it never creates entries for keys that have
        /// not been requested through the indexer.
        /// </summary>
        public IEnumerable<PropertySourceValueViewModel> AllCachedPropertySourceValues
        {
            get
            {
                // The list is taken as a snapshot with ToList so the cache can be written during
                // enumeration. Replaced entries are rebuilt and yield the new view model.
                foreach (KeyValuePair<string, PropertySourceValueViewModel> propSourceValue in _propertySourceValueCache.Where(entry => entry.Value != null).ToList())
                {
                    // A replaced entry whose rebuild fails is left as it is in the cache and is
                    // not yielded.
                    if (propSourceValue.Value.IsReplaced == false)
                        yield return propSourceValue.Value;
                    else if (CreatePropertySourceValue(propSourceValue.Key, out PropertySourceValueViewModel newPropertySourceValue))
                    {
                        _propertySourceValueCache[propSourceValue.Key] = newPropertySourceValue;
                        yield return newPropertySourceValue;
                    }
                }
            }
        }

        public PropertySourceValueViewModel this[string key]
        {
            get
            {
                // A miss, or an entry flagged IsReplaced, triggers a rebuild; a current hit is
                // returned as it is.
                if (!_propertySourceValueCache.TryGetValue(key, out PropertySourceValueViewModel foundValue) || foundValue.IsReplaced)
                {
                    if (CreatePropertySourceValue(key, out foundValue))
                    {
                        // Add covers a first miss; the indexer assignment replaces a stale entry
                        // under the same key.
                        if (!_propertySourceValueCache.ContainsKey(key))
                        {
                            _propertySourceValueCache.Add(key, foundValue);
                        }
                        else
                        {
                            _propertySourceValueCache[key] = foundValue;
                        }
                    }
                }
                // When creation reports false, the out value is still returned without being
                // cached; it can be null or a filled view model whose binding or condition matched
                // but found no queried properties.
                return foundValue;
            }
        }

        /// <summary>
        /// Tries sources in a fixed order: binding, then condition, then localization, then the
        /// control's own value. The first source that matches decides the type, and later ones are
        /// not tried. The return value tells whether the entry is usable, while valueViewModel may
        /// be set even when it is false.
        /// </summary>
        private bool CreatePropertySourceValue(string key, out PropertySourceValueViewModel valueViewModel)
        {
            valueViewModel = null;
            PropertySourceValueViewModel propertySourceValue = new PropertySourceValueViewModel()
            {
                PropertyKey = key
            };
            propertySourceValue.InitNew(null, _control);

            // Only bindable properties give a target type here; manual properties get theirs in
            // the final fallback step.
            PropertyInfo propInfo = _bindableProperties.FirstOrDefault(prop => prop.Name == key);

            if (propInfo != null)
                propertySourceValue.TargetType = propInfo.PropertyType;

            if (_control.Bindings != null)
            {
                // A binding matches by its own key, or by its Name when its key starts with
                // "AlwaysRequestedProperty_". For example, a binding keyed
                // "AlwaysRequestedProperty_X" and named "Title" is found for key "Title". Only the
                // first match is used.
                BindingViewModel binding = _control.Bindings.FirstOrDefault(bind => bind.Key != null && (bind.Key == key || (bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == key)));
                if (binding != null)
                {
                    propertySourceValue.Type = PropertySourceType.Property;
                    propertySourceValue.BoundPropertyKey = binding.Name;
                    propertySourceValue.ContextIsSource = binding.ContextIsSource;
                    valueViewModel = propertySourceValue;
                    // Materialized once so that the three OfType filters below do not re-run the
                    // query.
                    IEnumerable<ViewModel> queryPropertyVM = _control.QueriedProperties.Where(pair => pair.PropertyName == binding.Name).Select(pair => pair.QueryProperty).ToList();

                    // Check if this control is mandatory
                    if (_controlAsMandatoryModel != null && _controlAsMandatoryModel.IsMandatory && _controlAsMandatoryModel.MandatoryPropertyName == key)
                    {
                        propertySourceValue.IsMandatory = true;
                        // The error text comes from the control's ValidationError source value and
                        // is null unless that value is a string.
                        PropertySourceValueViewModel validationErrorValue = _control.Properties["ValidationError"];
                        propertySourceValue.ValidationError = validationErrorValue == null ? null : validationErrorValue.Value as string;
                    }

                    // Only one kind is attached, checked in the order plain, enum, relationship,
                    // so the first non-empty kind wins when the bound name has several.
                    List<QueryPropertyViewModel> queryPropertys = queryPropertyVM.OfType<QueryPropertyViewModel>().ToList();
                    if (queryPropertys.Any())
                    {
                        propertySourceValue.Properties = queryPropertys;
                        return true;
                    }

                    List<QueryEnumPropertyViewModel> queryEnumPropertys = queryPropertyVM.OfType<QueryEnumPropertyViewModel>().ToList();
                    if (queryEnumPropertys.Any())
                    {
                        propertySourceValue.EnumProperties = queryEnumPropertys;
                        return true;
                    }

                    List<QueryRelationshipPropertyViewModel> queryRelationshipPropertys = queryPropertyVM.OfType<QueryRelationshipPropertyViewModel>().ToList();
                    if (queryRelationshipPropertys.Any())
                    {
                        propertySourceValue.RelationshipProperties = queryRelationshipPropertys;
                        return true;
                    }

                    return false;
                }
            }
            if ((_control.Conditions != null))
            {
                ConditionTargetViewModel conditionTarget = _control.Conditions.FirstOrDefault(target => target.Name == key);
                // A condition target with a null or empty Conditions list is ignored, and the
                // lookup falls through to localization.
                if (conditionTarget != null && conditionTarget.Conditions != null && conditionTarget.Conditions.Any())
                {
                    propertySourceValue.Type = PropertySourceType.Condition;
                    propertySourceValue.Conditions = conditionTarget;
                    valueViewModel = propertySourceValue;

                    if (propInfo != null)
                    {
                        // propInfo is still null for manual properties at this point, so only
                        // bindable properties get their current value copied.
                        propertySourceValue.ViewModelValue = propInfo.GetValue(_control, null);
                    }

                    List<ViewModel> queryEnumPropertyVM = new List<ViewModel>();
                    foreach (ConditionViewModel condition in conditionTarget.Conditions)
                    {
                        // This is a prefix match: a condition bound to "Address" collects queried
                        // properties named "Address", "Address.City" or "AddressLine". Conditions
                        // with no bound name contribute nothing.
                        queryEnumPropertyVM.AddRange(_control.QueriedProperties.Where(pair => condition.BoundPropertyName != null && pair.PropertyName.StartsWith(condition.BoundPropertyName))
                            .Select(pair => pair.QueryProperty));
                    }

                    // These are lazy OfType sequences over the list, evaluated each time they are
                    // read.
                    propertySourceValue.PropertiesForConditions = queryEnumPropertyVM.OfType<QueryPropertyViewModel>();
                    propertySourceValue.EnumPropertiesForConditions = queryEnumPropertyVM.OfType<QueryEnumPropertyViewModel>();

                    // Succeeds when any plain or enum queried property was found, or when every
                    // condition has no bound property name; relationship properties alone do not
                    // count.
                    if ((propertySourceValue.PropertiesForConditions != null && propertySourceValue.PropertiesForConditions.Any()) ||
                        (propertySourceValue.EnumPropertiesForConditions != null && propertySourceValue.EnumPropertiesForConditions.Any()) ||
                        (conditionTarget.Conditions.All(con => string.IsNullOrEmpty(con.BoundPropertyName))))
                    {
                        return true;
                    }
                    return false;
                }
            }
            // Localization applies only to bindable properties. SingleOrDefault throws
            // InvalidOperationException if two localization targets share the key.
            if (propInfo != null && _control.Localizations != null && _control.Localizations.Count > 0)
            {
                LocalizationTargetViewModel localizationTarget = _control.Localizations.SingleOrDefault(target => target.Name == key);
                if (localizationTarget != null)
                {
                    propertySourceValue.Type = PropertySourceType.Localization;
                    propertySourceValue.Localizations = localizationTarget;
                    valueViewModel = propertySourceValue;
                    return true;
                }
            }
            if (propInfo == null)
            {
                propInfo = _manualProperties.FirstOrDefault(prop => prop.Name == key);
            }
            if (propInfo != null)
            {
                propertySourceValue.Type = PropertySourceType.ViewModelProperty;
                propertySourceValue.TargetType = propInfo.PropertyType;
                // The value is read by reflection at build time; later changes reach the cache
                // only through the PropertyChanged handler clearing it.
                propertySourceValue.ViewModelValue = propInfo.GetValue(_control, null);
                valueViewModel = propertySourceValue;
                return true;
            }
            return false;
        }

        public bool IsValid()
        {
            // Checks cached entries only, so an empty cache counts as valid.
            return _propertySourceValueCache.All(c => c.Value.IsValid);
        }

        public List<string> GetValidationErrors()
        {
            List<string> validationErrors = new List<string>();
            foreach (KeyValuePair<string, PropertySourceValueViewModel> propertyValuePair in _propertySourceValueCache)
            {
                foreach (string error in propertyValuePair.Value.GetValidationErrors())
                {
                    // Each error is prefixed with BoundPropertyKey, which
                    // CreatePropertySourceValue sets only for binding entries.
                    validationErrors.Add(($"{propertyValuePair.Value.BoundPropertyKey}: {error}"));
                }
            }
            return validationErrors;
        }
    }
}
