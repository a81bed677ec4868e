using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseAttachRshipViewData : ViewData
{
    [DataMember]
    public string FileProductCheckOutUserFullName { get; set; }

    [DataMember]
    public string FileProductName { get; set; }

    [DataMember]
    public string FileProductStereoTypeName { get; set; }

    [DataMember]
    public byte[] FileProductCurrentStateIcon { get; set; }

    [DataMember]
    public string FileProductCurrentStateName { get; set; }

    [DataMember]
    public EntityId ClientTestCaseId { get; set; }

    [DataMember]
    public EntityId ServerFileProductId { get; set; }

    [DataMember]
    public EntityId FileProductCheckOutUserId { get; set; }

    [DataMember]
    public EntityId FileProductStereoTypeId { get; set; }

    [DataMember]
    public EntityId FileProductCurrentStateId { get; set; }
}
