/*
 * Where content is kept: FileStream (0, the default) or Blob.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ContentKind
    {
		FileStream ,
		Blob
    }
}
