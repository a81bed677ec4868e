using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Attribute for customizable propertys, providing additional informations.
    /// This diff. between Property, Binding und Condition which are optional, and this information
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CustomizablePropertyAttribute : Attribute
    {
        private readonly PropertyGroupKind _propertyGroup;
        private readonly string _propertySubGroup;
        private readonly bool _isFrequentlyUsed;
        private readonly ValueSourceKind _valueSource;
        private readonly RelationshipPropertyKind _relationshipProperty;
        private readonly RelationshipPropertyDirectionKind _relationshipPropertyDirection;
        private readonly string[] _acceptedTypes;
        private readonly string[] _blacklistedStereoTypeHierarchies;
        private readonly string[] _rejectedTypesFormats;
        private readonly PreferedControlKind _preferedControl;
        /// <summary>
        /// These two stay at false unless a derived attribute sets them. The constructor never
        /// assigns them.
        /// </summary>
        protected bool _isDefaultProperty;
        protected bool _isEditableProperty;
        private readonly FormControlSupportedUsageKind _supportedUsageKind;

        /// <summary>
        /// Every argument is optional. The default value source allows manual, property,
        /// localization and condition, so an unparameterized attribute is fully customizable.
        /// </summary>
        public CustomizablePropertyAttribute(PropertyGroupKind propertyGroup = PropertyGroupKind.Common, string propertySubGroup = null,
            bool isFrequentlyUsed = false, ValueSourceKind valueSource = ValueSourceKind.Manual | ValueSourceKind.Property | ValueSourceKind.Localization | ValueSourceKind.Condition,
            string[] acceptedTypes = null, string[] rejectedTypeFormats = null,
            RelationshipPropertyKind relationshipProperty = RelationshipPropertyKind.None,
            RelationshipPropertyDirectionKind relationshipPropertyDirection = RelationshipPropertyDirectionKind.None,
            PreferedControlKind preferedControl = PreferedControlKind.None,
            FormControlSupportedUsageKind supportedUsageKind = FormControlSupportedUsageKind.EditElementProperties | FormControlSupportedUsageKind.EditQueryFilter,
            string[] blacklistedStereoTypeHierarchies = null)
        {
            _propertyGroup = propertyGroup;
            _propertySubGroup = propertySubGroup;
            _isFrequentlyUsed = isFrequentlyUsed;
            _valueSource = valueSource;
            // Null type lists become empty arrays, so AcceptedTypes and RejectedTypesFormats never
            // return null and callers can enumerate them without checks.
            _acceptedTypes = acceptedTypes ?? new string[0];
            _rejectedTypesFormats = rejectedTypeFormats ?? new string[0];
            _relationshipProperty = relationshipProperty;
            _relationshipPropertyDirection = relationshipPropertyDirection;
            _preferedControl = preferedControl;
            _supportedUsageKind = supportedUsageKind;
            // A null blacklist is normalized to an empty array, like the type lists above.
            _blacklistedStereoTypeHierarchies = blacklistedStereoTypeHierarchies ?? Array.Empty<string>();
        }

        /// <summary>
        /// Checks whether the customizable property is disabled.
        /// </summary>
        public bool IsDisabled
        {
            // Disabled means no value source at all. A property that allows only Manual is not
            // disabled.
            get { return (_valueSource == ValueSourceKind.None); }
        }

        /// <summary>
        /// The group for the customizable property, used to group the cell in the property editor.
        /// </summary>
        public PropertyGroupKind PropertyGroup 
        {
            get 
            { 
                return _propertyGroup; 
            }
        }

        /// <summary>
        /// Returns a list of stereotypes that the element and not element.typetype has to have. e.g. We dont want Interaction Action interactions
        /// </summary>
        public string[] BlacklistedStereoTypeHierarchies
        {
            get { return _blacklistedStereoTypeHierarchies; }
        }

        /// <summary>
        /// The common name of the sub group (may be used by all groups).
        /// </summary>
        public string PropertySubGroup 
        {
            get
            {
                return _propertySubGroup;
            }       
        }

        /// <summary>
        /// Determines whether the property is frequently used (or only occasionally).
        /// </summary>
        public bool IsFrequentlyUsed
        {
            get
            {
                return _isFrequentlyUsed;
            }
        }

        /// <summary>
        /// The sources from which the value can be filled (e.g. manual or property binding).
        /// </summary>
        public ValueSourceKind ValueSource
        {
            get 
            { 
                return _valueSource; 
            }
        }

        /// <summary>
        /// The accepted types.
        /// </summary>
        public IEnumerable<string> AcceptedTypes
        {
            get 
            { 
                return _acceptedTypes; 
            }
        }

        /// <summary>
        /// Rejected type formats
        /// </summary>
        public IEnumerable<string> RejectedTypesFormats
        {
            get
            {
                return _rejectedTypesFormats;
            }
        }

        /// <summary>
        /// Determines whether the property references a relationship from the model.
        /// </summary>
        public RelationshipPropertyKind RelationshipProperty
        {
            get 
            { 
                return _relationshipProperty; 
            }
        }

        /// <summary>
        /// Determines the direction of a relationship property.
        /// </summary>
        public RelationshipPropertyDirectionKind RelationshipPropertyDirection
        {
            get 
            { 
                return _relationshipPropertyDirection; 
            }
        }

        /// <summary>
        /// The preference type of the control type to this property.
        /// </summary>
        public PreferedControlKind PreferedControl 
        {
            get 
            { 
                return _preferedControl; 
            }
        }

        /// <summary>
        /// Determines whether the property is a default property.
        /// </summary>
        public bool IsDefaultProperty
        {
            get
            {
                return _isDefaultProperty;
            }
        }

        /// <summary>
        /// Determines whether the property value of some form controls could be explicitly set to empty.
        /// </summary>
        public bool IsEditableProperty
        {
            get
            {
                return _isEditableProperty;
            }
        }

        /// <summary>
        /// Gets the supported form control usage kinds, which determines, whether a form control for the client, or for the designer or for both is available.
        /// </summary>
        public FormControlSupportedUsageKind SupportedUsageKind
        {
            get
            {
                return _supportedUsageKind;
            }
        }
    }
}
