using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseVerifyUseCaseRshpViewData : ViewData
{
    [DataMember]
    public string UseCaseName { get; set; }

    [DataMember]
    public string UseCaseStereoTypeName { get; set; }

    [DataMember]
    public EntityId TestCaseId { get; set; }

    [DataMember]
    public EntityId UseCaseId { get; set; }

    [DataMember]
    public EntityId UseCaseStereoTypeId { get; set; }

    [DataMember]
    public string UseCaseStereoTypeHierarchy { get; set; }
}
