/*
 * Check box data that adds a caption, the current checked state and a default state to the labeled
 * control fields.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlCheckBoxViewData : FormControlLabeledViewData
	{
    [DataMember]
    public string Caption { get; set; }

    [DataMember]
    public bool IsChecked { get; set; }

    [DataMember]
    public bool DefaultValue { get; set; }
  }
}
