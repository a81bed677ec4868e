/*
 * Formats of byte-array content; Undefined is 0 and so the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ByteArrayFormat
    {
        Undefined,
        Image,
        Icon,
        Vector,
        Document,
        BASE64,
        BINARY,
        Imageless
    }
}
