/*
 * Form layout data that extends panel data, whose Controls list holds the form's controls, and
 * adds a title, a layout version string, layout buttons, a save-and-new flag and a container kind.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
  using Ixtevo.RiaFramework.RiaViewData;

  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormLayoutViewData : FormControlPanelViewData
	{
    [DataMember]
    public string Title { get; set; }

    [DataMember]
    public string LayoutVersion { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<FormLayoutButtonViewData> Buttons { get; set; }

    [DataMember]
    public bool AllowSaveAndNew { get; set; }

    /// <summary>
    /// Fully qualified, although the namespace is already imported by a using directive.
    /// </summary>
    [DataMember]
    public Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.FormLayoutContainerKind ContainerType { get; set; }
  }
}
