/*
 * Client kinds with explicit values listed out of order; Undefined is 0, the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum LoginClientKind
    {
        MobileClient = 3,
	    ApplicationService = 4,
	    WebClient = 2,
	    DesktopClient = 1,
	    Undefined = 0
    }
}
