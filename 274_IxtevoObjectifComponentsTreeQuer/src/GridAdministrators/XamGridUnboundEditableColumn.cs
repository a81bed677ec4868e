/*
 * Unbound counterpart of the editable query-grid column: it reads no bound data key. It holds a
 * GridColumnViewModel dependency property and a container set once through Init. That container is
 * fed to the cell control factory of its generated content provider. Data rows get virtualized
 * XamGridEditableCell instances, and editability is taken from the column's own IsReadOnly.
 */
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  public class XamGridUnboundEditableColumn : UnboundColumn
  {
    #region Public Properties

    public static readonly DependencyProperty GridColumnViewModelProperty =
      DependencyProperty.Register("ColumnViewModel",
        typeof(GridColumnViewModel),
        typeof(XamGridUnboundEditableColumn),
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

      // The first non-null container wins; repeated Init calls with a different object leave it
      // unchanged.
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
      // A new provider and factory are built per call, each getting the container currently
      // stored, null when Init was never called.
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
      if (row.RowType == RowType.DataRow)
        return new XamGridEditableCell(row, this);
      return base.GenerateDataCell(row);
    }

    /// <summary>
    /// A column with IsReadOnly true reports itself not editable, any other reports editable.
    /// </summary>
    protected override bool IsEditable
    {
      get
      {
        return !IsReadOnly;
      }
    }
    #endregion Protected Methods
  }
}
