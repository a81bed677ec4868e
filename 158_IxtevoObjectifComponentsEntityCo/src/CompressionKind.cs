/*
 * Compression choices: None, which is 0 and the default, or Zlib.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum CompressionKind
    {
        None,
        Zlib
    }
}
