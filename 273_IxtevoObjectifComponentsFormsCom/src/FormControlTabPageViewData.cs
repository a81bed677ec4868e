/*
 * Tab page data: extends panel data, so each page holds its own controls, and adds a header, a
 * meta type path, a property type group and visibility settings.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlTabPageViewData : FormControlPanelViewData
	{
    [DataMember]
    public string Header { get; set; }

    [DataMember]
    public string MetaTypePath { get; set; }

    [DataMember]
    public string PropertyTypeGroup { get; set; }

    [DataMember]
    public string VisibilityProperty { get; set; }

    [DataMember]
    public string VisibilityPropertyValue { get; set; }

    /// <summary>
    /// Written with its fully qualified name, although the using directive above already imports
    /// this namespace.
    /// </summary>
    [DataMember]
    public Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.TabPageVisibilityBehaviour VisibilityBehaviour { get; set; }
  }

}
