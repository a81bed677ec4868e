using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseVerifyReqRshpViewData : ViewData
{
    [DataMember]
    public string RequirementName { get; set; }

    [DataMember]
    public EntityId TestCaseId { get; set; }

    [DataMember]
    public EntityId RequirementId { get; set; }

    [DataMember]
    public string RequirementStereoTypeName { get; set; }

    [DataMember]
    public EntityId RequirementStereoTypeId { get; set; }

    [DataMember]
    public string RequirementStereoTypeHierarchy { get; set; }
}
