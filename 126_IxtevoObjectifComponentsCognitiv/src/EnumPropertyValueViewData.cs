/*
 * Defines a serializable choice for an enum-typed property, pairing an untyped key with a string
 * value, a localization key and a position. Instances fill AvailableEnumValues on
 * AiAssistantItemElementPropertyViewData. All members are auto-properties marked DataMember with
 * no checks.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class EnumPropertyValueViewData : ViewData
{
  #region Properties

  /////////////////////////////////////////////////////////////////////////////////
  // Name Key
  /////////////////////////////////////////////////////////////////////////////////
  #region Key Property

  [DataMember]
  public object Key
  { 
    // The key is typed object, so under data contract serialization it survives only if its
    // runtime type is a primitive or a known type of the contract.
    get;
    set;
  }

  #endregion Key Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name Value
  /////////////////////////////////////////////////////////////////////////////////
  #region Value Property

  [DataMember]
  public string Value
  { 
    get;
    set;
  }

  #endregion Value Property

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

  /////////////////////////////////////////////////////////////////////////////////
  // Name Position
  /////////////////////////////////////////////////////////////////////////////////
  #region Position Property

  [DataMember]
  public long Position
  { 
    // Position defaults to 0 and is not kept unique here, so two entries left unset tie on
    // position.
    get;
    set;
  }

  #endregion Position Property
  #endregion Properties
}
