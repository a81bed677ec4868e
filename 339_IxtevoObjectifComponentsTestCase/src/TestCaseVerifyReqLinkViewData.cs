using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseVerifyReqLinkViewData : ViewData
{
    /// <summary>
    /// The property keeps the name TestCaseVerifyReqRshp while its type is the link semantic view,
    /// and the member name is what goes on the wire.
    /// </summary>
    [DataMember]
    public TestCaseVerifyReqLinkSemanticViewData TestCaseVerifyReqRshp { get; set; }

    /// <summary>
    /// The edge label view comes from the diagram component, so changes to that contract also
    /// affect this link.
    /// </summary>
    [DataMember]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
}
