/*
 * Exposes a fixed set of localized strings as static read-only properties. Each property hands its
 * own name to Localize, which asks the shared LocalizationManager instance for the text.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Localization
{
	/// <summary>
	/// Localized texts that views read through x:Static; each is looked up under its own name as
	/// the localization key, in the culture current when the view loads.
	/// </summary>
	public static class LocalizationConstants
	{
		/// <summary>
		/// nameof ties each key to its property name, so renaming a property also changes the key
		/// it looks up.
		/// </summary>
		public static string CallUsers => Localize(nameof(CallUsers));
		public static string Cancel => Localize(nameof(Cancel));
		public static string ClickIconToResize => Localize(nameof(ClickIconToResize));
		public static string ConferenceName => Localize(nameof(ConferenceName));
		public static string ConferenceNotPossible => Localize(nameof(ConferenceNotPossible));
		public static string ConferenceNotPossibleBecauseUserHasNotVideoConferenceLink => Localize(nameof(ConferenceNotPossibleBecauseUserHasNotVideoConferenceLink));
		public static string Export => Localize(nameof(Export));
		public static string File => Localize(nameof(File));
		public static string MyAccountDashBoard => Localize(nameof(MyAccountDashBoard));
		public static string NameOfChat => Localize(nameof(NameOfChat));
		public static string OpeningVideoConferenceInDefaultInternetBrowser => Localize(nameof(OpeningVideoConferenceInDefaultInternetBrowser));
		public static string Properties => Localize(nameof(Properties));
		public static string ResizeImage => Localize(nameof(ResizeImage));
		public static string StartingVideoConferance => Localize(nameof(StartingVideoConferance));
		public static string VideoConference => Localize(nameof(VideoConference));
		public static string VideoConferenceNotPossible => Localize(nameof(VideoConferenceNotPossible));
		public static string VideoConferenceWithXUsers => Localize(nameof(VideoConferenceWithXUsers));

		/// <summary>
		/// Nothing is cached here, so every read of a property makes a fresh lookup.
		/// </summary>
		private static string Localize(string key)
		{
			// The key is passed on unchanged, and the result for an unknown key is whatever
			// LocalizationManager returns.
			return LocalizationManager.Instance.LocalizeString(key);
		}
	}
}
