/*
 * Client kinds; after RiaWpf = 8, the unvalued Any and Server take 9 and 10.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum ClientKind
    {
        Client,
        WebClient,
        TabletClient,
        SingleUser,
        RiaOpen = 4,
        RiaWpf = 8,
        Any,
        Server,
    }
}
