using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Upgrades
{
    [SupportedLayoutVersion("2.0.1")]
    [SupportedLayoutVersionTarget("2.0.2")]
    internal sealed class From_2_0_1_To_2_0_2 : FormUpgradeBase
    {
        protected override FormLayoutViewData Execute(FormLayoutViewData layoutToUpgrade)
        {
            SetControlSizingToOldValue(layoutToUpgrade);
            return layoutToUpgrade;
        }

        /// <summary>
        /// Since 2.0.2 the default ControlSizing value is <see cref="ControlSizingKind.Fit"/> instead of <see cref="ControlSizingKind.Control"/>.
        /// In previous validated layouts the value is empty, i.e. null and will therefore be deserialized with <see cref="ControlSizingKind.Fit"/> set.
        /// To preserve the established size values in each control all validated layouts must be updated with this method.
        /// </summary>
        private void SetControlSizingToOldValue(FormControlPanelViewData formPanel)
        {
            // Walks the whole tree: tab pages and nested panels are visited recursively, so fixed
            // sizing reaches labeled controls at any depth.
            foreach (FormControlViewData control in formPanel.Controls.Items)
            {
                if (control is FormControlLabeledViewData labeledControl)
                {
                    labeledControl.ControlSizing = ControlSizingKind.Control;
                }
                // The checks are independent ifs, so a control matching several types gets every
                // matching treatment.
                if (control is FormControlTabControlViewData tabControl)
                {
                    foreach (FormControlTabPageViewData tabPage in tabControl.TabPages.Items)
                    {
                        SetControlSizingToOldValue(tabPage);
                    }
                }
                if (control is FormControlPanelViewData panelControl)
                {
                    SetControlSizingToOldValue(panelControl);
                }
            }
        }
    }
}
