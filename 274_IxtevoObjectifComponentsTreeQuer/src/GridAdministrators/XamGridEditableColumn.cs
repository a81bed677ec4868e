/*
 * Column type for editable query grids. It carries a GridColumnViewModel as a dependency property
 * and keeps one container object handed in through Init. It passes that container to the
 * XamGridCellControlFactory inside the content provider it generates for its cells. Data rows get
 * XamGridEditableCell instances built with virtualization on, so their recycling identifier is
 * shared per row data type. Every other row type falls back to the base cells.
 */
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  /// <summary>
  /// Implements the grid's column model for query grids. Several feature columns may be added to this.
  /// </summary>
  public class XamGridEditableColumn : EditableColumn
  {
    #region Public Properties

    public static readonly DependencyProperty GridColumnViewModelProperty =
      DependencyProperty.Register("ColumnViewModel",
        typeof(GridColumnViewModel),
        typeof(XamGridEditableColumn),
        new UIPropertyMetadata(default(PropertyChangedCallback)));

    #endregion Public Properties

    #region Fields

    private DependencyObject _container;

    #endregion Fields

    #region Properties

    protected DependencyObject Container => _container;

    #endregion Properties

    #region Public Methods

    public void Init(DependencyObject container)
    {
      if (container == null)
        throw new ArgumentNullException("container", "container is null.");

      // Only the first non-null container is kept; later calls with another container are ignored,
      // so content providers built afterwards still use the first one.
      if (_container == null)
      {
        _container = container;
      }
    }

    public GridColumnViewModel ColumnViewModel
    {
      get
      {
        return (GridColumnViewModel)GetValue(GridColumnViewModelProperty);
      }
      set
      {
        SetValue(GridColumnViewModelProperty, value);
      }
    }

    #endregion Public Methods

    #region Protected Methods

    protected override Infragistics.Controls.Grids.Primitives.ColumnContentProviderBase GenerateContentProvider()
    {
      // The factory receives the container as stored at this moment, which is null if Init has not
      // run yet.
      return new XamCellContentProvider(new XamGridCellControlFactory(_container));
    }

    protected override bool RequiresBoundDataKey
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a flag indicating if the column should use the <see cref="CellBase">CellBase’s/see> ReadOnly property or the column’s.
    /// </summary>
    protected override bool UseReadOnlyFlag
    {
      get
      {
        return false;
      }
    }

    protected override CellBase GenerateDataCell(RowBase row)
    {
      // The two-argument constructor turns virtualization on, so cells are recycled by base
      // identifier plus the row data's type name.
      if (row.RowType == RowType.DataRow)
        return new XamGridEditableCell(row, this);
      return base.GenerateDataCell(row);
    }
    #endregion Protected Methods
  }
}
