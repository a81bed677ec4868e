/*
 * Opens the newsfeed's latest unseen entry as a dialog when the newsfeed exists and that entry is
 * a ViewModel, setting the shown-on-startup flag before the dialog call.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers
{
    public static class NewsfeedHelper
    {
        /// <summary>
        /// Shows the latest unseen newsfeed entry
        /// </summary>
        public static void ShowLatestUnseenNewsfeedEntry()
        {
            if (ApplicationService.Newsfeed?.LatestUnseenNewsfeedEntryForPopUp is ViewModel panel)
            {
                ApplicationService.Newsfeed.HasAlreadyShownLatestUnseenEntryOnStartUp = true;
                ViewModelService.ViewService.ShowDialog(panel);
            }
        }
    }
}
