/*
 * Upgrades a 2.0.3 layout to 2.0.4 in place. It recursively walks the layout panel, nested panels
 * and tab pages, and turns on IsAddButtonWithCreateVisible for every References control.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Upgrades
{
	[SupportedLayoutVersion("2.0.3")]
	[SupportedLayoutVersionTarget("2.0.4")]
	internal sealed class From_2_0_3_To_2_0_4 : FormUpgradeBase
	{
		protected override FormLayoutViewData Execute(FormLayoutViewData layoutToUpgrade)
		{
			SetReferencesIsAddWithCreateButtonVisibleDefaultValue(layoutToUpgrade);
			return layoutToUpgrade;
		}

		/// <summary>
		/// The three checks are independent. A control matching more than one is both updated and
		/// descended into.
		/// </summary>
		private void SetReferencesIsAddWithCreateButtonVisibleDefaultValue(FormControlPanelViewData formPanel)
		{
			foreach (FormControlViewData control in formPanel.Controls.Items)
			{
				if (control is FormControlReferencesViewData reference)
				{
					reference.IsAddButtonWithCreateVisible = true;
				}
				if (control is FormControlTabControlViewData tabControl)
				{
					foreach (FormControlTabPageViewData tabPage in tabControl.TabPages.Items)
					{
						SetReferencesIsAddWithCreateButtonVisibleDefaultValue(tabPage);
					}
				}
				if (control is FormControlPanelViewData panelControl)
				{
					SetReferencesIsAddWithCreateButtonVisibleDefaultValue(panelControl);
				}
			}
		}
	}
}
