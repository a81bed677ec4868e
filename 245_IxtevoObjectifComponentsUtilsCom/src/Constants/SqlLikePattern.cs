/*
 * LIKE wildcards: OneChar becomes '_', ManyChars becomes '%' via LikePattern.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlLikePattern
    {
        OneChar,
        ManyChars
    }
}
