/*
 * Serializable data for a relation group dialog. It carries a description and name, an element
 * state child view, and stored tab position settings. It gives the source and target specification
 * both as an id and as a display name. It also holds a collection of spec relation references and
 * the dialog settings. Every member is nullable, so a sender may leave any of them unset.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class RelationGroupDialogData: ViewData
{
  [DataMember]
  public string? Description { get; set; }

  [DataMember]
  public string? Name { get; set; }

  [DataMember]
  [ViewDataChildView]
  public ElementStateViewData? Element { get; set; }

  [DataMember]
  public string? TabPositionSettings { get; set; }

  /// <summary>
  /// The source id and SourceSpecificationName are separate members, and nothing here keeps them in
  /// step, so whoever fills one must set the other; the same holds for the target pair.
  /// </summary>
  [DataMember]
  public EntityId? SourceSpecificationId { get; set; } //From where to where is the spec relation.

  [DataMember]
  public string? SourceSpecificationName { get; set; }

  [DataMember]
  public string? TargetSpecificationName { get; set; }

  [DataMember]
  public EntityId? TargetSpecificationId { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecRelationReferenceViewData>? SpecRelationReferences { get; set; }

  [DataMember]
  [ViewDataChildView]
  [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
  public DialogSettingsViewData? DialogSettings { get; set; }
}
