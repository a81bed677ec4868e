/*
 * Three link kinds; Link is the default 0 and ObjectiFElement is 2.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum LinkType
    {
        /// <summary>
        /// I.e. #GotoPage(PageKind.OverviewMenu).
        /// </summary>
        Link,

        Url,

        ObjectiFElement
    }
}
