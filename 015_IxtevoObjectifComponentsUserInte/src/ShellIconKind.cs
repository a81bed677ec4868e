namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon
{
	/// <summary>
	/// The shell's icon sizes: Small 16, Large 32, ExtraLarge 48 and Jumbo 256 pixels.
	/// </summary>
	public enum ShellIconKind
	{
		Small,
		Large,
		ExtraLarge,
		Jumbo
	}
}
