using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseNodeDialogData : ViewData
{
    /// <summary>
    /// The dialog for a diagram node wraps the full test case dialog payload under SemanticElement
    /// rather than repeating its members.
    /// </summary>
    [DataMember]
    public TestCaseDialogData SemanticElement { get; set; }

    [DataMember]
    public long ZIndex { get; set; }

    [DataMember]
    public double Width { get; set; }

    [DataMember]
    public double X { get; set; }

    [DataMember]
    public double Y { get; set; }

    [DataMember]
    public double Height { get; set; }
}
