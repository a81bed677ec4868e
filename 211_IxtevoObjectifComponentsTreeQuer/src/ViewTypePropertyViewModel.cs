/*
 * Represents one property of a view type: its name, attribute identifier, kind, type details,
 * accepted values, key flag and localization data, copied to and from view data. Loading assigns
 * every stored value through its setter and then derives the localized display name. If the view
 * data carried no description, loading also builds a default one from the localization key. Saving
 * writes the stored values back and leaves out the derived LocalizedName. Each stored setter runs
 * the full Validate before raising its change notification, while the localized name setter only
 * notifies.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// Pairs this view model with ViewTypePropertyViewData, the type that both copy methods cast
    /// their argument to.
    /// </summary>
    [ViewModel( typeof( ViewTypePropertyViewData ) )]
    public class ViewTypePropertyViewModel : ValidatingViewModel
    {
        private string _propertyName;
        /// <summary>
        /// Nullable, so a property without an attribute identifier holds null; the setter's != uses
        /// lifted comparison, so null to null is no change and null to a value is a change.
        /// </summary>
        private Guid? _attributeUuid;
        private ViewAttributeKind _propertyKind;

        /// <summary>
        /// PropertyName of the ViewTypeProperty.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                // String comparison is ordinal, so a change only in letter case counts as a change
                // and triggers validation.
                if( _propertyName != value )
                {
                    _propertyName = value;
                    Validate();
                    FirePropertyChanged( "PropertyName" );
                }
            }
        }

        /// <summary>
        /// AttributeUuid of the ViewTypeProperty.
        /// </summary>
        public Guid? AttributeUuid
        {
            get { return _attributeUuid; }
            set
            {
                if( _attributeUuid != value )
                {
                    _attributeUuid = value;
                    Validate();
                    FirePropertyChanged( "AttributeUuid" );
                }
            }
        }

        /// <summary>
        /// PropertyKind of the ViewTypeProperty.
        /// </summary>
        public ViewAttributeKind PropertyKind
        {
            get { return _propertyKind; }
            set
            {
                if( _propertyKind != value )
                {
                    _propertyKind = value;
                    Validate();
                    FirePropertyChanged( "PropertyKind" );
                }
            }
        }

        /// <summary>
        /// One check per stored or derived value; each writes only its own key, so the order
        /// carries no dependency.
        /// </summary>
        protected override void Validate()
        {         
            ValidatePropertyName();
            ValidateAttributeUuid();
            ValidatePropertyKind();
            ValidateAcceptedValues();
            ValidatePropertyTypeKind();
            ValidatePropertyType();
            ValidateLocalizationKey();
            ValidateLocalizedName();
            ValidateIsTableKeyProperty();
            ValidateCalculatedPropertyFullTypeName();
            ValidatePropertyDescription();
        }

        private void ValidatePropertyName()
        {
            string errorMessage = null;
            SetValidationError("PropertyName", errorMessage);
        }

        private void ValidateAttributeUuid()
        {
            string errorMessage = null;
            SetValidationError("AttributeUuid", errorMessage);
        }

        private void ValidatePropertyKind()
        {
            string errorMessage = null;
            SetValidationError("PropertyKind", errorMessage);
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var typedViewData = (ViewTypePropertyViewData)viewData;
            // Each assignment goes through its setter, so every loaded value that differs from the
            // current one re-runs the whole Validate, eleven checks, and raises a notification.
            PropertyName = typedViewData.PropertyName;
            AttributeUuid = typedViewData.AttributeUuid;
            PropertyKind = typedViewData.PropertyKind;
            AcceptedValues = typedViewData.AcceptedValues;
            PropertyTypeKind = typedViewData.PropertyTypeKind;
            PropertyType = typedViewData.PropertyType;
            LocalizationKey = typedViewData.LocalizationKey;
            IsTableKeyProperty = typedViewData.IsTableKeyProperty;
            CalculatedPropertyFullTypeName = typedViewData.CalculatedPropertyFullTypeName;
            PropertyDescription = typedViewData.PropertyDescription;
            // This must follow the assignments above because it reads LocalizationKey,
            // IsTableKeyProperty and PropertyName; for a table key property the second argument is
            // the fixed text "Id" whatever the name, so a key property named "OrderId" passes
            // "Id".
            LocalizedName = LocalizationKey.GetLocalizedString( IsTableKeyProperty ? "Id" : PropertyName );
            // A description supplied by the view data is kept; only a null one is replaced by the
            // default, which may itself be null.
            if( PropertyDescription == null )
            {
                SetPropertyDescription();
            }
        }

        protected override void CopyToViewData( ViewData viewData )
        {
            var typedViewData = (ViewTypePropertyViewData)viewData;
            // LocalizedName is not written back; CopyFromViewData rebuilds it from the stored
            // values on every load.
            typedViewData.PropertyName = PropertyName;
            typedViewData.AttributeUuid = AttributeUuid;
            typedViewData.PropertyKind = PropertyKind;
            typedViewData.AcceptedValues = AcceptedValues;
            typedViewData.PropertyTypeKind = PropertyTypeKind;
            typedViewData.PropertyType = PropertyType;
            typedViewData.LocalizationKey = LocalizationKey;
            typedViewData.IsTableKeyProperty = IsTableKeyProperty;
            typedViewData.CalculatedPropertyFullTypeName = CalculatedPropertyFullTypeName;
            typedViewData.PropertyDescription = PropertyDescription;
        }

        /// <summary>
        /// EntityId is read lazily when the sequence is enumerated; a null EntityId gives an empty
        /// sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if( EntityId != null )
            {
                yield return EntityId;
            }
        }

        private List<string> _acceptedValues;

        /// <summary>
        /// AcceptedValues of the ViewTypeProperty.
        /// </summary>
        public List<string> AcceptedValues
        {
            get { return _acceptedValues; }
            set
            {
                // Compared by reference, not by contents: assigning the same list instance does
                // nothing, a different list with equal items still validates and notifies, and
                // edits made inside the current list raise no notification.
                if( !ReferenceEquals( _acceptedValues, value ) )
                {
                    _acceptedValues = value;
                    Validate();
                    FirePropertyChanged( "AcceptedValues" );
                }
            }
        }

        private string _propertyTypeKind;

        /// <summary>
        /// PropertyTypeKind of the ViewTypeProperty.
        /// </summary>
        public string PropertyTypeKind
        {
            get { return _propertyTypeKind; }
            set
            {
                if( _propertyTypeKind != value )
                {
                    _propertyTypeKind = value;
                    Validate();
                    FirePropertyChanged( "PropertyTypeKind" );
                }
            }
        }

        private void ValidateAcceptedValues()
        {
            string errorMessage = null;
            SetValidationError("AcceptedValues", errorMessage);
        }

        private void ValidatePropertyTypeKind()
        {
            string errorMessage = null;
            SetValidationError("PropertyTypeKind", errorMessage);
        }

        private string _propertyType;

        /// <summary>
        /// PropertyType of the ViewTypeProperty.
        /// </summary>
        public string PropertyType
        {
            get { return _propertyType; }
            set
            {
                if( _propertyType != value )
                {
                    _propertyType = value;
                    Validate();
                    FirePropertyChanged( "PropertyType" );
                }
            }
        }

        private void ValidatePropertyType()
        {
            string errorMessage = null;
            SetValidationError("PropertyType", errorMessage);
        }

        private string _localizationKey;

        /// <summary>
        /// LocalizationKey of the ViewTypeProperty.
        /// </summary>
        public string LocalizationKey
        {
            get { return _localizationKey; }
            set
            {
                if( _localizationKey != value )
                {
                    _localizationKey = value;
                    Validate();
                    FirePropertyChanged( "LocalizationKey" );
                }
            }
        }

        private void ValidateLocalizationKey()
        {
            string errorMessage = null;
            SetValidationError("LocalizationKey", errorMessage);
        }

        private string _localizedName;

        /// <summary>
        /// LocalizedName of the ViewTypeProperty.
        /// </summary>
        public string LocalizedName
        {
            get { return _localizedName; }
            set
            {
                // Derived display value; its setter skips Validate and only raises the
                // notification.
                if( _localizedName != value )
                {
                    _localizedName = value;
                    FirePropertyChanged( "LocalizedName" );
                }
            }
        }

        private bool _isTableKeyProperty;

        /// <summary>
        /// IsTableKeyProperty of the ViewTypeProperty.
        /// </summary>
        public bool IsTableKeyProperty
        {
            get { return _isTableKeyProperty; }
            set
            {
                if( _isTableKeyProperty != value )
                {
                    _isTableKeyProperty = value;
                    Validate();
                    FirePropertyChanged( "IsTableKeyProperty" );
                }
            }
        }

        private void ValidateLocalizedName()
        {
            string errorMessage = null;
            SetValidationError("LocalizedName", errorMessage);
        }

        private void ValidateIsTableKeyProperty()
        {
            string errorMessage = null;
            SetValidationError("IsTableKeyProperty", errorMessage);
        }

        private string _calculatedPropertyFullTypeName;

        /// <summary>
        /// CalculatedPropertyFullTypeName of the ViewTypeProperty.
        /// </summary>
        public string CalculatedPropertyFullTypeName
        {
            get { return _calculatedPropertyFullTypeName; }
            set
            {
                if( _calculatedPropertyFullTypeName != value )
                {
                    _calculatedPropertyFullTypeName = value;
                    Validate();
                    FirePropertyChanged( "CalculatedPropertyFullTypeName" );
                }
            }
        }

        private void ValidateCalculatedPropertyFullTypeName()
        {
            string errorMessage = null;
            SetValidationError("CalculatedPropertyFullTypeName", errorMessage);
        }

        private string _propertyDescription;

        /// <summary>
        /// PropertyDescription of the ViewTypeProperty.
        /// </summary>
        public string PropertyDescription
        {
            get { return _propertyDescription; }
            set
            {
                if( _propertyDescription != value )
                {
                    _propertyDescription = value;
                    Validate();
                    FirePropertyChanged( "PropertyDescription" );
                }
            }
        }

        private void ValidatePropertyDescription()
        {
            string errorMessage = null;
            SetValidationError("PropertyDescription", errorMessage);
        }

        /// <summary>
        /// The default is built only when both LocalizationKey and PropertyName have non-whitespace
        /// text; otherwise the description is cleared to null.
        /// </summary>
        private void SetPropertyDescription()
        {
            // Create default property description out of localization key and property name
            if( !string.IsNullOrWhiteSpace( LocalizationKey ) && !string.IsNullOrWhiteSpace( PropertyName ) )
            {
                // With LocalizationKey "Invoice" and PropertyName "Total", the lookup key is
                // "Invoice|Description" and the second argument is "Total".
                PropertyDescription = string.Format( "{0}|Description", LocalizationKey ).GetLocalizedString( PropertyName );
                // A result identical to PropertyName counts as no description, so a lookup
                // returning "Total" leaves PropertyDescription null; each assignment goes through
                // the setter and so validates and notifies on change.
                if (PropertyDescription == PropertyName)
                {
                    PropertyDescription = null;
                }
            }
            else
            {
                PropertyDescription = null;                
            }            
        }
    }
}
