/*
 * Defines a serializable grouping of a parent type string with the collection of
 * ArtifactParentRootStereoTypeData entries that belong to it. The class holds data only, and both
 * members are auto-properties marked DataMember.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class ArtifactParentTypeData : ViewData
{
  #region Properties

  /////////////////////////////////////////////////////////////////////////////////
  // Name ArtifactParentRootStereoTypes
  /////////////////////////////////////////////////////////////////////////////////
  #region ArtifactParentRootStereoTypes Property

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ArtifactParentRootStereoTypeData> ArtifactParentRootStereoTypes
  {  
    // There is no initializer, so the collection stays null until set, and readers must treat a
    // null collection and an empty one as two distinct states.
    get;
    set;
  }

  #endregion ArtifactParentRootStereoTypes Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name ParentType
  /////////////////////////////////////////////////////////////////////////////////
  #region ParentType Property

  [DataMember]
  public string ParentType
  {  
    get;
    set;
  }

  #endregion ParentType Property
  #endregion Properties
}
