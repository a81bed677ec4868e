/*
 * Use case fields that a diagram node shows: the name; the stereotype id and name; the current
 * state's id, name and icon bytes; the IsQueryOnly flag; and a ViewDataCollection of
 * UseCaseNodeExtensionPointViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseNodeUseCaseViewData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<UseCaseNodeExtensionPointViewData> ExtensionPoints {
      get; set;
    }
    [DataMember()]
    public string UseCaseName { get; set; }
    [DataMember()]
    public EntityId StereoTypeId { get; set; }
    [DataMember()]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// The icon bytes travel whole with each node, and a null array stays null after
    /// deserialization.
    /// </summary>
    [DataMember()]
    public byte[] CurrentStateIcon { get; set; }
    [DataMember()]
    public EntityId CurrentStateId { get; set; }
    [DataMember()]
    public string CurrentStateName { get; set; }
    [DataMember()]
    public bool IsQueryOnly { get; set; }
  }
}
