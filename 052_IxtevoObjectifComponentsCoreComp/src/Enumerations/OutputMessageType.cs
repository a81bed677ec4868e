/*
 * Output message levels, numbered Info 0, Warning 1, Error 2.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum OutputMessageType
    {
        Info,
        Warning,
        Error
    }
}
