/*
 * Extends panel data, and so keeps its child controls and orientation, with a group box header, a
 * header visibility flag, a transparent background flag and a style kind.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlGroupBoxViewData : FormControlPanelViewData
	{
    [DataMember]
    public string Header { get; set; }

    [DataMember]
    public bool IsHeaderVisible { get; set; }

    [DataMember]
    public bool TransparentBackground { get; set; }

    [DataMember]
    public FormControlGroupBoxStyleKind Style { get; set; }
  }
}
