/*
 * Base data for controls that carry labels; the check box, combo box, memo, references and text
 * box data all derive from it.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlLabeledViewData : FormControlViewData
	{
    [DataMember]
    public string LeftLabelSharedSizeGroup { get; set; }

    [DataMember]
    public ControlSizingKind ControlSizing { get; set; }

    [DataMember]
    public string RightLabelSharedSizeGroup { get; set; }

    /// <summary>
    /// The label entries, marked as a child view collection and serialized together with the
    /// control.
    /// </summary>
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<FormControlLabelViewData> Labels { get; set; }
  }
}
