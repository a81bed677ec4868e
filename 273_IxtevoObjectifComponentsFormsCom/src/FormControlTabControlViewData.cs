/*
 * Tab control data that holds its tab pages as a child collection, plus a TabOrderHash value, both
 * serialized with the base control fields.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlTabControlViewData : FormControlViewData
	{
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<FormControlTabPageViewData> TabPages { get; set; }

    [DataMember]
    public long TabOrderHash { get; set; }

}

}
