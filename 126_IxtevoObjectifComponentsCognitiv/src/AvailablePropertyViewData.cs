/*
 * Defines a serializable description of one selectable property: its name, a large-text flag, a
 * localized display name, and the localization key behind that name. Every member is an
 * auto-property marked DataMember, and no member is derived from another. LocalizedName is
 * therefore not computed from LocalizationKey here, and the sender must set both.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class AvailablePropertyViewData : ViewData
{
  #region Properties

  /////////////////////////////////////////////////////////////////////////////////
  // Name Name
  /////////////////////////////////////////////////////////////////////////////////
  #region Name Property

  [DataMember]
  public string Name
  { 
    get;
    set;
  }

  #endregion Name Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name IsLargeText
  /////////////////////////////////////////////////////////////////////////////////
  #region IsLargeText Property

  [DataMember]
  public bool IsLargeText
  { 
    // The flag defaults to false, so for a property sent without setting it, any reader checking
    // the flag gets false.
    get;
    set;
  }

  #endregion IsLargeText Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name LocalizedName
  /////////////////////////////////////////////////////////////////////////////////
  #region LocalizedName Property

  [DataMember]
  public string LocalizedName
  { 
    get;
    set;
  }

  #endregion LocalizedName Property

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
