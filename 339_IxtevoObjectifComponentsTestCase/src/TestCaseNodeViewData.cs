using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseNodeViewData : ViewData
{
    /// <summary>
    /// A node refers to its test case through a node-specific view type, which keeps the node
    /// payload separate from the dialog data.
    /// </summary>
    [DataMember]
    public TestCaseNodeTestCaseViewData TestCase { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public long? StereoTypeCustomColor { get; set; }

    [DataMember]
    public double Height { get; set; }

    [DataMember]
    public bool IsExpanded { get; set; }

    [DataMember]
    public string RelativeCompartmentHeightsAsString { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public double Width { get; set; }

    [DataMember]
    public double X { get; set; }

    [DataMember]
    public double Y { get; set; }

    [DataMember]
    public long ZIndex { get; set; }

    [DataMember]
    public string IntermediaryId { get; set; }
}
