/*
 * Declares two callback shapes that take a GridColumnViewModel, one updating its data type and one
 * returning a value converter for it, plus the XamGridFilterType enumeration.
 */
using Infragistics;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Infragistics.Controls.Menus;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
	public delegate void UpdateColumnDataTypeHandler(GridColumnViewModel gridColumnViewModel);

	public delegate System.Windows.Data.IValueConverter GetValueConverterHandler(
		GridColumnViewModel gridColumnViewModel);

	public enum XamGridFilterType
	{
		FilterAsString,
		FilterAsDouble,
		RangeFromTo,
		IntegerDefault
	}
}
