/*
 * Items in a view group, with explicit values 0 to 2.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ViewGroupItemType
    {
        CustomizedViewType = 0,
        View = 1,
        ViewGroupLink = 2,
    }
}
