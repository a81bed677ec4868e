/*
 * Base data shared by all form control classes here: it derives from ViewData, implements
 * IFormControlView and serializes enabled and visible state, a name, sizing, alignment and size
 * limits, a tooltip, a design size, and child designer properties, localizations, conditions and
 * bindings. Panel, labeled, button and tab control data extend it. Panel data also hold lists of
 * it, so a whole form becomes a tree of these objects.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
  using System.Runtime.Serialization;

  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
  using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormControlViewData : ViewData, IFormControlView
	{
    [DataMember]
    public bool IsEnabled { get; set; }

    [DataMember]
    public bool IsVisible { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public CellSizingKind HorizontalSizing { get; set; }

    [DataMember]
    public CellSizingKind VerticalSizing { get; set; }

    [DataMember]
    public HorizontalAlignmentKind HorizontalAlignment { get; set; }

    [DataMember]
    public VerticalAlignmentKind VerticalAlignment { get; set; }

    /// <summary>
    /// Nullable, so an unset size stays null and is not the same as an explicit 0; the same holds
    /// for all six width and height limits.
    /// </summary>
    [DataMember]
    public long? Width { get; set; }

    [DataMember]
    public long? MaxWidth { get; set; }

    [DataMember]
    public long? MinWidth { get; set; }

    [DataMember]
    public long? Height { get; set; }

    [DataMember]
    public long? MinHeight { get; set; }

    [DataMember]
    public long? MaxHeight { get; set; }

    [DataMember]
    public string ToolTip { get; set; }

    [DataMember]
    [ViewDataChildView]
    public AttachedDesignerPropertiesViewData AttachedDesignerProperties { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<LocalizationTargetViewData> Localizations { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<ConditionTargetViewData> Conditions { get; set; }

    /// <summary>
    /// DesignWidth and DesignHeight are plain longs, unlike the nullable Width and Height, so they
    /// default to 0 when not set.
    /// </summary>
    [DataMember]
    public long DesignWidth { get; set; }

    [DataMember]
    public long DesignHeight { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<BindingViewData> Bindings { get; set; }
}

}
