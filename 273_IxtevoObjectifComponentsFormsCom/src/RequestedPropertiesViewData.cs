/*
 * Request data: requested property entries and requested data extensions as child collections, a
 * context stereotype id, and a flag that turns off the available-in-stereotype search.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class RequestedPropertiesViewData : ViewData
	{
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<RequestedPropertyViewData> RequestedProperties { get; set; }

    [DataMember]
    public EntityId ContextStereoTypeId { get; set; }

    /// <summary>
    /// A plain bool, so it is false whenever a sender leaves it unset.
    /// </summary>
    [DataMember]
    public bool DisableAvailableInStereotypeSearch { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<RequestedDataExtensionData> RequestedDataExtensions { get; set; }

}

}
