/*
 * Extension point entry for the extends dialog that serializes only a Name, with no id declared
 * here.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseExtendsDialogExtensionPointViewData : ViewData
  {
    [DataMember]
    public string Name { get; set; }
  }
}
