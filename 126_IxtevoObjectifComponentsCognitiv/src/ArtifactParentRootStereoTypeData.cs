/*
 * Defines a serializable pair of strings, a hierarchical stereotype id and a stereotype hierarchy,
 * used as the entries of the ArtifactParentRootStereoTypes collection in ArtifactParentTypeData.
 * Both members are plain auto-properties marked DataMember with no validation, so either may be
 * null or empty.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class ArtifactParentRootStereoTypeData : ViewData
{
  #region Properties

  /////////////////////////////////////////////////////////////////////////////////
  // Name HierarchicalStereoTypeId
  /////////////////////////////////////////////////////////////////////////////////
  #region HierarchicalStereoTypeId Property

  [DataMember]
  public string HierarchicalStereoTypeId
  {  
    // Typed as string rather than EntityId, so it passes through serialization as plain text.
    get;
    set;
  }

  #endregion HierarchicalStereoTypeId Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name StereoTypeHierarchy
  /////////////////////////////////////////////////////////////////////////////////
  #region StereoTypeHierarchy Property

  [DataMember]
  public string StereoTypeHierarchy
  {  
    get;
    set;
  }

  #endregion StereoTypeHierarchy Property
  #endregion Properties
}
