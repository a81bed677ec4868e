/*
 * Groups query data in one serialized object. It holds plain, enum and relationship property lists
 * plus data extensions as child collections, context, current stereotype and element ids, a
 * create-with-form-context flag and a parent id used when creating a reference. ModifiedProperties
 * and LastModifiedProperty record changes by property name.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class QueryPropertiesViewData : ViewData
	{
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryPropertyViewData> Properties { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryEnumPropertyViewData> EnumProperties { get; set; }

    [DataMember]
    public EntityId ContextStereoTypeId { get; set; }

    [DataMember]
    public EntityId CurrentStereoTypeId { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryRelationshipPropertyViewData> Relationships { get; set; }

    [DataMember]
    public EntityId ContextElementId { get; set; }

    [DataMember]
    public bool IsCreateWithFormContext { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryDataExtensionData> DataExtensions { get; set; }

    [DataMember]
    public EntityId ParentIdForCreateReference { get; set; }

    /// <summary>
    /// A plain List&lt;string&gt; rather than a child view collection, so it is serialized as a
    /// simple string list, where null and empty are different values.
    /// </summary>
    [DataMember]
    public List<string> ModifiedProperties { get; set; }

    [DataMember]
    public string LastModifiedProperty { get; set; }

}

}
