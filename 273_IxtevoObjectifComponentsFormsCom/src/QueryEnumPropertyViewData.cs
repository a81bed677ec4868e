/*
 * Describes an enum-valued query property: its key, type name and read-only flag, the selected and
 * default entries, and the list of available entries, each held as QueryEnumPropertyValueViewData.
 * It also carries context stereotype and entity ids, stereotype availability and hierarchy
 * strings, a property source kind, an owner flag, filter condition settings and a form
 * notification flag. It implements IQueryProperty.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
  using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class QueryEnumPropertyViewData : ViewData, IQueryProperty
	{
    [DataMember]
    public string Key { get; set; }

    [DataMember]
    public string TypeName { get; set; }

    [DataMember]
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// A child object of its own, separate from the AvailableValues collection; DefaultValue below
    /// follows the same pattern.
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public QueryEnumPropertyValueViewData SelectedValue { get; set; }

    [DataMember]
    [ViewDataChildView]
    public QueryEnumPropertyValueViewData DefaultValue { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryEnumPropertyValueViewData> AvailableValues { get; set; }

    [DataMember]
    public EntityId ContextStereoTypeId { get; set; }

    [DataMember]
    public EntityId ContextEntityId { get; set; }

    [DataMember]
    public string AvailableInStereoTypeId { get; set; }

    /// <summary>
    /// A nullable bool, so three states can travel: true, false and unset.
    /// </summary>
    [DataMember]
    public bool? InitiallyEmptyOrDefault { get; set; }

    [DataMember]
    public string ContextStereoTypeHierarchy { get; set; }

    [DataMember]
    public QueryPropertySourceKind PropertySource { get; set; }

    [DataMember]
    public bool IsOwnerProperty { get; set; }

    /// <summary>
    /// Fully qualified type taken from the core component's view data enumerations.
    /// </summary>
    [DataMember]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.QueryFilterConditionType FilterConditionType { get; set; }

    [DataMember]
    public string FilterPropertyNavigationPath { get; set; }

    [DataMember]
    public bool RequiresFormNotification { get; set; }


  }

}
