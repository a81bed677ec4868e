/*
 * Text box data: the text with read-only, multi-line and mandatory flags, a calculated column id,
 * default, minimum and maximum values, border and background flags, a validation message and a
 * maximum length.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlTextBoxViewData : FormControlLabeledViewData
	{
    [DataMember]
    public string Text { get; set; }

    [DataMember]
    public bool IsReadOnly { get; set; }

    [DataMember]
    public bool IsMultiLine { get; set; }

    [DataMember]
    public bool IsMandatory { get; set; }

    [DataMember]
    public string CalculatedColumnProgID { get; set; }

    [DataMember]
    public string DefaultValue { get; set; }

    /// <summary>
    /// MinValue and MaxValue are strings, so any parsing or comparison of them has to happen
    /// outside this class.
    /// </summary>
    [DataMember]
    public string MaxValue { get; set; }

    [DataMember]
    public string MinValue { get; set; }

    [DataMember]
    public bool ShowBorder { get; set; }

    [DataMember]
    public bool TransparentBackground { get; set; }

    [DataMember]
    public string ValidationError { get; set; }

    [DataMember]
    public long MaxLength { get; set; }

}

}
