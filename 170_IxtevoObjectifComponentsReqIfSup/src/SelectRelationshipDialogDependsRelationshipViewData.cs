/*
 * A depends relationship listed in the select relationship dialog. It names the client element,
 * the relationship and its stereotype, and carries the ids of the client element, the server
 * element and the stereotype, along with the stereotype hierarchy text.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SelectRelationshipDialogDependsRelationshipViewData: ViewData
{
  [DataMember]
  public string? ClientElementName { get; set; }
  
  [DataMember]
  public string? Name { get; set; }

  [DataMember]
  public string? DependsRelationshipName { get; set; }

  [DataMember]
  public string? StereoTypeName { get; set; }

  [DataMember]
  public EntityId? ClientElementId { get; set; }

  /// <summary>
  /// Only the server side is given by id here; there is no server element name member.
  /// </summary>
  [DataMember]
  public EntityId? ServerElementId { get; set; }

  [DataMember]
  public EntityId? StereoTypeId { get; set; }
  
  [DataMember]
  public string? StereoTypeHierarchy { get; set; }
}
