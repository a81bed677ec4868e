/*
 * Upgrades a 2.0.0 layout to 2.0.1 in place. It enables save-and-new and replaces every Cancel
 * button with a Close button.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Upgrades
{
	[SupportedLayoutVersion("2.0.0")]
	[SupportedLayoutVersionTarget("2.0.1")]
	internal sealed class From_2_0_0_To_2_0_1 : FormUpgradeBase
	{
		protected override FormLayoutViewData Execute(FormLayoutViewData layoutToUpgrade)
		{
			layoutToUpgrade.AllowSaveAndNew = true;

			// Change Cancel button to new close button type
			List<FormLayoutButtonViewData> cancelButtons = layoutToUpgrade.Buttons.Items.Where(button => button.Type == FormLayoutButtonType.Cancel).ToList();
			// The Cancel buttons are copied to a list first, because removing from Buttons.Items
			// while enumerating it would fail. Replacements are appended at the end, so button
			// order changes.
			foreach (FormLayoutButtonViewData cancelButton in cancelButtons)
			{
				layoutToUpgrade.Buttons.Items.Remove(cancelButton);
				var closeButton = new FormLayoutCloseButtonViewData
				{
					Type = FormLayoutButtonType.Close,
					CancelCaption = cancelButton.Caption,
					CloseCaption = ConvertCancelaption(cancelButton.Caption),
				};
				layoutToUpgrade.Buttons.Add(closeButton);
			}

			return layoutToUpgrade;
		}

		/// <summary>
		/// Maps the exact captions "Cancel" and "Abbrechen". Any other caption, including null, is
		/// returned unchanged.
		/// </summary>
		private string ConvertCancelaption(string cancelCaption)
		{
			if (cancelCaption == "Cancel")
			{
				return "Close";
			}
			if (cancelCaption == "Abbrechen")
			{
				return "Schließen";
			}
			return cancelCaption;
		}
	}
}
