/*
 * Models a class through collections of type LazyViewDataCollection: embedded classes of this same
 * type, attributes, properties, methods, events, delegates, embedded enumerations and
 * uninterpreted text fields, alongside names, stereotype, language, position and a syntax tree.
 * Because EmbeddedClasses holds SystemClassViewData, one instance can nest classes to any depth.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
  [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
  public class SystemClassViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.SystemClassViewData> EmbeddedClasses { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.AttributeViewData> Attributes { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassPropertyViewData> ClassProperties { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.MethodViewData> Methods { get; set; }
    [DataMember]
    public string TechnicalName { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    /// <summary>
    /// The syntax tree is a list of plain objects; the data contract serializer can only write
    /// element types it knows, so putting an unknown type in it makes serialization fail.
    /// </summary>
    [DataMember]
    public List<object> SyntaxTree { get; set; }
    [DataMember]
    public string AssignedLanguage { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassEventViewData> ClassEvents { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.DelegateViewData> Delegates { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.EnumerationViewData> EmbeddedEnumerations { get; set; }
    /// <summary>
    /// Position and ElementPositionId are carried as given; nothing in this type orders sibling
    /// elements by them.
    /// </summary>
    [DataMember]
    public long Position { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId ElementPositionId { get; set; }
    /// <summary>
    /// Template parameters come as one string, not as a list.
    /// </summary>
    [DataMember]
    public string TemplateParameterString { get; set; }
    [DataMember]
    public bool IsPartial { get; set; }
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassUninterpretedTextFieldViewData> UninterpretedTextFields { get; set; }
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }
}
