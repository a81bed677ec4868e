/*
 * Defines a serializable entry naming an owner property, together with the stereotype hierarchy
 * string of its owner element and a localization key. All three members are string auto-properties
 * marked DataMember with no checks, so any of them may arrive null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class AvailableOwnerPropertyViewData : ViewData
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
  // Name OwnerElementStereoTypeHierarchy
  /////////////////////////////////////////////////////////////////////////////////
  #region OwnerElementStereoTypeHierarchy Property

  [DataMember]
  public string OwnerElementStereoTypeHierarchy
  { 
    // The hierarchy is held as one string, so any structure inside it is encoded and decoded by
    // the callers, not by this class.
    get;
    set;
  }

  #endregion OwnerElementStereoTypeHierarchy Property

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
