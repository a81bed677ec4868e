/*
 * Names four resource extension kinds; the resource loader matches a culture only for
 * Localization.
 */
namespace Ixtevo.RiaFramework.RiaResources
{
    public enum ResourceExtensionType
	{
		UiExtension,
		CoreComponent,
		Localization,
		Custom
	}
}
