/*
 * Device kind; Desktop is 0 and therefore the default value.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum DeviceKind
    {
        Desktop,
        Mobile
    }
}
