/*
 * A package node of the select relationship dialog tree. It carries name and stereotype data, a
 * lazy collection of requirements and a lazy collection of child packages of this same type, so
 * packages nest to any depth. Each requirement in turn holds its depends relationships lazily.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SelectRelationshipDialogPackageViewData: ViewData
{
  [DataMember]
  public string? Name { get; set; }
  
  [DataMember]
  public string? StereoTypeName { get; set; }
  
  [DataMember]
  public EntityId? StereoTypeId { get; set; }

  [DataMember]
  [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
  [LazyViewDataChildViewCollection]
  public LazyViewDataCollection<SelectRelationshipDialogRequirementViewData>? Requirements { get; set; }
  
  [DataMember]
  public string? StereoTypeHierarchy { get; set; }
  
  /// <summary>
  /// A self-referencing collection; a null or empty value ends the nesting at this package.
  /// </summary>
  [DataMember]
  [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
  [LazyViewDataChildViewCollection]
  public LazyViewDataCollection<SelectRelationshipDialogPackageViewData>? Packages { get; set; }
}
