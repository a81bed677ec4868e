using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions
{
	public static class FormControlPanelViewDataExtensions
	{
		/// <summary>
		/// Tries to find children in root panel and all inner panels recursive. Repeat again recursively in tabControls.
		/// </summary>
		/// <param name="predicate">Tries to find a specific formControlViewData by type or name depending on the predicate.</param>
		/// <returns>All formControlViewData found with the given predicate inside all nested formPanel.</returns>
		public static IEnumerable<FormControlViewData> TryFindChildren(this FormControlPanelViewData panelViewData, Predicate<FormControlViewData> predicate)
		{
			// Each control is tested before its contents, so results come depth-first in layout
			// order.
			foreach (FormControlViewData formControlViewData in panelViewData.Controls.Items)
			{
				if (predicate(formControlViewData))
				{
					yield return formControlViewData;
				}
				//inner panels
				if (formControlViewData is FormControlTabControlViewData tabControlViewData)
				{
					foreach (FormControlTabPageViewData tabPage in tabControlViewData.TabPages.Items)
					{
						// Tab pages are themselves tested against the predicate, then searched
						// like panels.
						if (predicate(tabPage))
						{
							yield return tabPage;
						}

						foreach (FormControlViewData tabPageViewData in TryFindChildren(tabPage, predicate))
						{
							yield return tabPageViewData;
						}
					}
				}
				// A control that is a panel and matches the predicate is yielded and then also
				// searched, so both it and its matching children appear.
				if (formControlViewData is FormControlPanelViewData childFormPanelViewData)
				{
					foreach (FormControlViewData childFormPanelControlViewData in TryFindChildren(childFormPanelViewData, predicate))
					{
						yield return childFormPanelControlViewData;
					}
				}
			}
		}
	}
}
