namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// One property the client asks for; relationship settings apply only when the property is a
	/// relationship.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class RequestedPropertyViewData : ViewData
	{
    [DataMember]
    public string PropertyName { get; set; }

    /// <summary>
    /// Nullable: null leaves the relationship direction open, true or false fixes whether the
    /// context is the source end.
    /// </summary>
    [DataMember]
    public bool? ContextIsSource { get; set; }

    [DataMember]
    public RelationshipPropertyKind RelationshipPropertyType { get; set; }

    [DataMember]
    public bool RecursiveSearch { get; set; }

    [DataMember]
    public EntityId QueryInstanceId { get; set; }

    /// <summary>
    /// Extra property names to load on each relationship target, in addition to the requested
    /// property itself.
    /// </summary>
    [DataMember]
    public List<string> RequestedAdditionalProperties { get; set; }

    [DataMember]
    public bool GetAllReachableStates { get; set; }

		/// <summary>
		/// Gets or sets a flag which indicates whether a property is bound to a form control that only displays information.
		/// </summary>
		[DataMember]
    public bool IsReadOnlyBinding { get; set; }

    /// <summary>
    /// Set when the bound control shows several values, so the result is expected as a list, not a
    /// single value.
    /// </summary>
    [DataMember]
    public bool IsBoundToMultipleValueControl { get; set; }
  }

}
