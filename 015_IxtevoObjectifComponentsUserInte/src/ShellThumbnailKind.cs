namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon
{
	/// <summary>
	/// Thumbnail sizes: Large 128 and Jumbo 256 pixels, the others 48, as for icon files.
	/// </summary>
	public enum ShellThumbnailKind
	{
		Small,
		Large,
		ExtraLarge,
		Jumbo
	}
}
