/*
 * Holds combo box state on top of the labeled control fields.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlComboBoxViewData : FormControlLabeledViewData
	{
    /// <summary>
    /// Typed as object, so the serializer can carry the runtime value only when its type is
    /// primitive or known to it.
    /// </summary>
    [DataMember]
    public object SelectedValue { get; set; }

    [DataMember]
    public List<object> AvailableValues { get; set; }

    [DataMember]
    public string DefaultValue { get; set; }

    [DataMember]
    public bool IsMandatory { get; set; }

    [DataMember]
    public string ValidationError { get; set; }
  }
}
