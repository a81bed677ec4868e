/*
 * Date-time text formats; GermanDateTime maps to style 104 or an Oracle mask.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlDateTimeFormat
    {
        GermanDateTime
    }
}
