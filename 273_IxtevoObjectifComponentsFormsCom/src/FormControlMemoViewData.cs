/*
 * Memo control data: the text with read-only, formatted and mandatory flags, a default value and
 * default style, formatting switches, a validation message and a maximum length.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlMemoViewData : FormControlLabeledViewData
	{
    [DataMember]
    public string Text { get; set; }

    [DataMember]
    public bool IsReadOnly { get; set; }

    [DataMember]
    public bool IsFormatted { get; set; }

    [DataMember]
    public bool IsMandatory { get; set; }

    [DataMember]
    public string DefaultValue { get; set; }

    [DataMember]
    public bool UseFormattings { get; set; }

    [DataMember]
    public string DefaultStyle { get; set; }

    [DataMember]
    public bool WordConnection { get; set; }

    [DataMember]
    public string ValidationError { get; set; }

    /// <summary>
    /// Sent as a 64-bit value; an instance where it was never set carries 0.
    /// </summary>
    [DataMember]
    public long MaxLength { get; set; }
  }

}
