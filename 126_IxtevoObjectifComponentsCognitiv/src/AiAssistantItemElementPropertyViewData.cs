/*
 * Defines a serializable data contract for one keyed property entry of an AI assistant item. It
 * holds a string key, an untyped value, an optional unit type, a large-text format, a property
 * kind, a nested list of enum choices and a localization key. Instances are the elements of the
 * Properties collection on AiAssistantItemElementViewData, so each item element carries its own
 * property list. The class has no logic: every member is an auto-property marked DataMember, and
 * only its users fill and read it.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

/// <summary>
/// Only members marked DataMember are serialized under this contract. Both ends of the exchange
/// must use the same Namespace, and changing it breaks any peer that still uses the old contract
/// name.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class AiAssistantItemElementPropertyViewData : ViewData
{
    #region Properties

    /////////////////////////////////////////////////////////////////////////////////
    // Name Key
    /////////////////////////////////////////////////////////////////////////////////
    #region Key Property

    [DataMember]
    public string Key
    {
        get;
        set;
    }

    #endregion Key Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name Value
    /////////////////////////////////////////////////////////////////////////////////
    #region Value Property

    [DataMember]
    public object Value
    {
        // The value is typed object, so under data contract serialization it round-trips only when
        // its runtime type is a primitive or a known type of the contract. A value of any other
        // type fails at serialization.
        get;
        set;
    }

    #endregion Value Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name RelatedUnitType
    /////////////////////////////////////////////////////////////////////////////////
    #region RelatedUnitType Property

    [DataMember]
    public string RelatedUnitType
    {  
        get;
        set;
    }

    #endregion RelatedUnitType Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name LargeTextFormat
    /////////////////////////////////////////////////////////////////////////////////
    #region LargeTextFormat Property

    [DataMember]
    public LargeTextFormat LargeTextFormat
    {  
        get;
        set;
    }

    #endregion LargeTextFormat Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name PropertyTypeKind
    /////////////////////////////////////////////////////////////////////////////////
    #region PropertyTypeKind Property

    [DataMember]
    public PropertyTypeKind PropertyTypeKind
    {  
        get;
        set;
    }

    #endregion PropertyTypeKind Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name AvailableEnumValues
    /////////////////////////////////////////////////////////////////////////////////
    #region AvailableEnumValues Property

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<EnumPropertyValueViewData> AvailableEnumValues
    { 
        // There is no initializer, so the collection is null until assigned, and readers must
        // handle null as well as an empty collection.
        get;
        set;
    }

    #endregion AvailableEnumValues Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name LocalizationKey
    /////////////////////////////////////////////////////////////////////////////////
    #region LocalizationKey Property

    [DataMember]
    public string LocalizationKey
    { 
        get;
        set;
    }

    #endregion LocalizationKey Property
    #endregion Properties
}
