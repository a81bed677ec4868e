/*
 * Adds a button caption to the form control fields and serializes it under the same contract
 * namespace as the other form data.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlButtonViewData : FormControlViewData
	{
    [DataMember]
    public string Caption { get; set; }
  }
}
