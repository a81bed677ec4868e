/*
 * One target of a relationship, held as a query property value. It has a key, a name, type and
 * stereotype names and a hierarchy, target and relationship entity ids, a current state, icons and
 * an optional position. Additional plain, enum and relationship properties nest as child
 * collections, so targets and their relationship data can form a deep tree. It also carries
 * created, removed and read-only context flags.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
  using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class QueryRelationshipTargetViewData : ViewData, IQueryPropertyValue
	{
    [DataMember]
    public string Key { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public string TypeName { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }

    [DataMember]
    public EntityId TargetEntityId { get; set; }

    [DataMember]
    public bool IsRemoved { get; set; }

    [DataMember]
    public EntityId CurrentStateId { get; set; }

    [DataMember]
    public bool IsCreated { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryPropertyViewData> AdditionalProperties { get; set; }

    [DataMember]
    public EntityId RelationshipEntityId { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryEnumPropertyViewData> AdditionalEnumProperties { get; set; }

    [DataMember]
    public string CurrentStateName { get; set; }

    /// <summary>
    /// Icons travel as raw byte arrays, serialized inline with the object.
    /// </summary>
    [DataMember]
    public byte[] CurrentStateIcon { get; set; }

    [DataMember]
    public byte[] StereoTypeIcon { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Nullable, unlike Position on enum values, so a target may arrive without any position.
    /// </summary>
    [DataMember]
    public long? Position { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryRelationshipPropertyViewData> AdditionalRelationships { get; set; }

    [DataMember]
    public bool IsReadOnlyContextRelationship { get; set; }
  }
}
