/*
 * Holds one cell of a query result: its value, the column it belongs to, the entity the value
 * comes from, and a flag asking for the value to be written back. Each setter stores the value,
 * re-runs validation and raises a change notification. Changing CellValue also marks the model
 * dirty. CopyFromViewData loads all four values and then clears the dirty flag, so loading does
 * not count as an edit. CopyToViewData writes them back and turns DoUpdate on when the cell was
 * edited since loading. IsEditable depends on the source entity being present, in the current
 * session context and writable.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// Binds this view model to CellValueViewData, the type that CopyFromViewData and
    /// CopyToViewData cast to.
    /// </summary>
    [ViewModel(typeof(CellValueViewData))]
    public class CellValueViewModel : ValidatingViewModel
    {
        public CellValueViewModel()
        {
        }

        /// <summary>
        /// Runs the check for each mapped property; each check passes a null error for its property
        /// name.
        /// </summary>
        protected override void Validate()
        {
            ValidateCellValue();
            ValidateColumnKey();
            ValidateSourceEntityId();
            ValidateDoUpdate();
        }

        private object _cellValue;

        public object CellValue
        {
            get => _cellValue;
            set
            {
                // CellValue is typed object, so != compares references: boxing the number 5 twice
                // gives two distinct objects, which counts as a change and marks the model dirty.
                if (_cellValue != value)
                {
                    object old = _cellValue;
                    _cellValue = value;
                    // Only this setter sets IsDirty, so edits to the other properties alone do not
                    // make CopyToViewData request an update.
                    IsDirty = true;
                    Validate();
                    FirePropertyChanged(nameof(CellValue));
                }
            }
        }


        private void ValidateCellValue()
        {
            string validationError = null;
            SetValidationError(nameof(CellValue), validationError);
        }



        private string _columnKey;

        public string ColumnKey
        {
            get => _columnKey;
            set
            {
                if (_columnKey != value)
                {
                    string old = _columnKey;
                    _columnKey = value;
                    Validate();
                    FirePropertyChanged(nameof(ColumnKey));
                }
            }
        }


        private void ValidateColumnKey()
        {
            string validationError = null;
            SetValidationError(nameof(ColumnKey), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            CellValueViewData data = (CellValueViewData)viewData;
            CellValue = data.CellValue;
            ColumnKey = data.ColumnKey;
            SourceEntityId = data.SourceEntityId;
            DoUpdate = data.DoUpdate;
            // Reset after the assignments because the CellValue setter above marks the model
            // dirty; without this every loaded cell would be sent back with DoUpdate true.
            IsDirty = false;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            CellValueViewData data = (CellValueViewData)viewData;
            data.CellValue = CellValue;
            data.ColumnKey = ColumnKey;
            data.SourceEntityId = SourceEntityId;
            data.DoUpdate = DoUpdate;
            // The value sent is true when DoUpdate was already set or CellValue changed since the
            // last load.
            data.DoUpdate = DoUpdate || IsDirty;
        }

        /// <summary>
        /// Observes both this model's own entity and the entity the cell value comes from; null ids
        /// are skipped.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceEntityId != null)
            {
                yield return SourceEntityId;
            }
        }

        private EntityId _sourceEntityId;

        public EntityId SourceEntityId
        {
            get => _sourceEntityId;
            set
            {
                // Unlike the other setters, this one stores and validates on every assignment and
                // decides afterwards whether to notify.
                EntityId old = _sourceEntityId;
                _sourceEntityId = value;
                Validate();
                // Notifies when a null id becomes non-null, or when a non-null id differs ignoring
                // version; the same id with only a new version raises nothing.
                if (old == null && _sourceEntityId != null || old != null && !old.EqualsIgnoreVersion(_sourceEntityId))
                {
                    FirePropertyChanged(nameof(SourceEntityId));
                }
            }
        }

        /// <summary>
        /// The checks short-circuit, so the session service and the write-access check only see a
        /// non-null id.
        /// </summary>
        public bool IsEditable()
        {
            return SourceEntityId != null && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(SourceEntityId) && SourceEntityId.HasWriteAccessKind();
        }

        private void ValidateSourceEntityId()
        {
            string validationError = null;
            SetValidationError(nameof(SourceEntityId), validationError);
        }

        private bool _doUpdate;

        public bool DoUpdate
        {
            get => _doUpdate;
            set
            {
                if (_doUpdate != value)
                {
                    bool old = _doUpdate;
                    _doUpdate = value;
                    Validate();
                    FirePropertyChanged(nameof(DoUpdate));
                }
            }
        }

        private void ValidateIsDirty()
        {
            string validationError = null;
            SetValidationError(nameof(IsDirty), validationError);
        }

        private void ValidateDoUpdate()
        {
            string validationError = null;
            SetValidationError(nameof(DoUpdate), validationError);
        }
    }
}
