/*
 * Data for a labeled references control: visibility of its add, remove and add-with-create
 * buttons, the bound property, query instance and selection, query columns, sorting, a mandatory
 * flag and a validation message.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
  using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlReferencesViewData : FormControlLabeledViewData
	{
    [DataMember]
    public bool IsAddButtonVisible { get; set; }

    [DataMember]
    public bool IsRemoveButtonVisible { get; set; }

    /// <summary>
    /// Like QueryInstance and QueryInstanceSelection, typed as object, so its runtime type must be
    /// primitive or known to the serializer.
    /// </summary>
    [DataMember]
    public object Property { get; set; }

    [DataMember]
    public object QueryInstance { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryInstanceQueryPropertyViewData> QueryColumns { get; set; }

    [DataMember]
    public RelationshipSortingKind Sorting { get; set; }

    [DataMember]
    public object QueryInstanceSelection { get; set; }

    [DataMember]
    public bool IsMandatory { get; set; }

    [DataMember]
    public string ValidationError { get; set; }

    [DataMember]
    public bool IsAddButtonWithCreateVisible { get; set; }
  }
}
