/*
 * Container data with a list of child controls typed by the base control class, plus an
 * orientation; group box, tab page and form layout data extend it to get this nesting.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
  using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlPanelViewData : FormControlViewData
	{
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<FormControlViewData> Controls { get; set; }

    [DataMember]
    public OrientationKind Orientation { get; set; }
  }
}
