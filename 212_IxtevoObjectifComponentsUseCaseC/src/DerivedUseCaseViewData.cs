/*
 * Lists one use case as serializable data: its EntityId, a separate UseCaseIdentifier string, its
 * name, and its stereotype id, name and hierarchy string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class DerivedUseCaseViewData : ViewData
  {
    [DataMember]
    public EntityId UseCaseId { get; set; }
    /// <summary>
    /// This string is kept apart from UseCaseId, and nothing here ties the two together.
    /// </summary>
    [DataMember]
    public string UseCaseIdentifier { get; set; }
    [DataMember]
    public string UseCaseName { get; set; }
    [DataMember]
    public EntityId UseCaseStereoTypeId { get; set; }
    [DataMember]
    public string UseCaseStereoTypeName { get; set; }
    [DataMember]
    public string UseCaseStereoTypeHierarchy { get; set; }
  }
}
