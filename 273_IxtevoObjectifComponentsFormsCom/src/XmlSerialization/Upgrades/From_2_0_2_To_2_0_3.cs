/*
 * Upgrades a 2.0.2 layout to 2.0.3 in place by setting its container type to ModalDialog,
 * overwriting any earlier value.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Upgrades
{
	[SupportedLayoutVersion("2.0.2")]
	[SupportedLayoutVersionTarget("2.0.3")]
	internal sealed class From_2_0_2_To_2_0_3 : FormUpgradeBase
	{
		protected override FormLayoutViewData Execute(FormLayoutViewData layoutToUpgrade)
		{
			layoutToUpgrade.ContainerType = FormLayoutContainerKind.ModalDialog;
			return layoutToUpgrade;
		}
	}
}
