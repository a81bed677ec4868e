/*
 * One selectable enum value: a key, a display value, icon bytes, the stereotype id it is available
 * in, a position, a selected flag and a localization key; it implements IQueryPropertyValue.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class QueryEnumPropertyValueViewData : ViewData, IQueryPropertyValue
	{
    [DataMember]
    public string Key { get; set; }

    [DataMember]
    public string Value { get; set; }

    /// <summary>
    /// Raw bytes, where null and an empty array are different values.
    /// </summary>
    [DataMember]
    public byte[] Icon { get; set; }

    [DataMember]
    public string AvailableInStereoTypeId { get; set; }

    [DataMember]
    public long Position { get; set; }

    [DataMember]
    public bool IsValueSelected { get; set; }

    [DataMember]
    public string LocalizationKey { get; set; }
  }
}
