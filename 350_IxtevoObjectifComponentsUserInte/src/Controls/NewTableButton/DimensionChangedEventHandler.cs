/*
 * Declares the callback signature for reporting a chosen table dimension and table width.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.NewTableButton
{
    public delegate void DimensionChangedEventHandler(TableDimension dimensions, int tableWidth);
}
