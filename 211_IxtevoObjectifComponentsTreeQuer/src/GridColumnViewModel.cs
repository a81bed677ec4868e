/*
 * Describes one column of a tree-query result grid: its key, display name, type name, presentation
 * formats, sort settings, visibility and position. A column is either built directly through one
 * of the three constructors, or loaded from and saved to a GridColumnViewData; both copy methods
 * move the same eighteen fields. Every property setter is internal and raises PropertyChanged only
 * when the value actually differs, and a few public Set methods expose some of them to other
 * callers. The date helpers combine TreeQueryPropertyTypeKind with DateTimeFormat to decide
 * whether a value is shown as a plain date.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    [ViewModel(typeof(GridColumnViewData))]
    public class GridColumnViewModel : ValidatingViewModel, IGridColumn
    {
        public GridColumnViewModel()
        {
        }

        /// <summary>
        /// Delegates to the five-argument constructor with isBuiltIn false, so columns built this
        /// way are never marked as built-in.
        /// </summary>
        public GridColumnViewModel(String key, String fullTypeName, String displayName, Boolean isReadOnly)
            : this(key, fullTypeName, displayName, isReadOnly, false)
        {
        }

        /// <summary>
        /// Assigns through the internal setters, so any argument that differs from the field's
        /// default raises PropertyChanged during construction. For example, a null key or a false
        /// isReadOnly matches the default and raises nothing.
        /// </summary>
        public GridColumnViewModel(String key, String fullTypeName, String displayName, Boolean isReadOnly, Boolean isBuiltIn)
        {
            Key = key;
            DisplayName = displayName;
            IsReadOnly = isReadOnly;
            FullTypeName = fullTypeName;
            IsBuiltInProperty = isBuiltIn;
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type.
            GridColumnViewData source = (GridColumnViewData)viewData;

            // Each assignment goes through its setter, so only fields that differ from their
            // current value raise notifications. Nothing here calls Validate, because these
            // setters never do.
            Key = source.Key;
            DisplayName = source.DisplayName;
            IsBuiltInProperty = source.IsBuiltInProperty;
            IsReadOnly = source.IsReadOnly;
            FullTypeName = source.FullTypeName;
            ColumnWidth = source.ColumnWidth;
            IsHidden = source.IsHidden;
            Index = source.Index;
            LargeTextFormat = source.LargeTextFormat;
            ByteArrayFormat = source.ByteArrayFormat;
            TreeQueryPropertyTypeKind = source.TreeQueryPropertyTypeKind;
            // EnumValues is assigned by reference, so this model and the source view data share
            // one dictionary afterwards.
            EnumValues = source.EnumValues;
            SortIndex = source.SortIndex;
            SortOrder = source.SortOrder;
            DateTimeFormat = source.DateTimeFormat;
            IsUserDefinedProperty = source.IsUserDefinedProperty;
            IsUtc = source.IsUtc;
            IsRevisionContext = source.IsRevisionContext;
        }

        /// <summary>
        /// Yields this model's EntityId, or an empty sequence while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        private String _key;
        public String Key
        {
            get { return _key; }
            internal set
            {
                // String inequality compares contents, so assigning an equal key held in a
                // different string instance raises no event.
                if (_key != value)
                {
                    _key = value;
                    FirePropertyChanged("Key");
                }
            }
        }

        private String _displayName;
        public String DisplayName
        {
            get { return _displayName; }
            internal set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    FirePropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Public wrapper over the internal setter, so callers outside the assembly can rename the
        /// column. It raises PropertyChanged only when the name differs.
        /// </summary>
        public void SetDisplayName(String displayName)
        {
            DisplayName = displayName;
        }

        Boolean _isBuiltInProperty;
        public Boolean IsBuiltInProperty
        {
            get { return _isBuiltInProperty; }
            internal set
            {
                if (_isBuiltInProperty != value)
                {
                    _isBuiltInProperty = value;
                    FirePropertyChanged("IsBuiltInProperty");
                }
            }
        }

        Boolean _isReadOnly;
        public Boolean IsReadOnly
        {
            get { return _isReadOnly; }
            internal set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private String _fullTypeName;
        public String FullTypeName
        {
            get { return _fullTypeName; }
            internal set
            {
                if (_fullTypeName != value)
                {
                    _fullTypeName = value;
                    FirePropertyChanged("FullTypeName");
                }
            }
        }

        /// <summary>
        /// Writes the field directly and bypasses the setter, so no PropertyChanged is raised and
        /// listeners are not told the type name changed. EnumTypeName, which reads FullTypeName,
        /// changes silently with it.
        /// </summary>
        public void InternalSetFullTypeName(String fullTypeName)
        {
            _fullTypeName = fullTypeName;
        }

        /// <summary>
        /// Null means no width is stored. Nullable inequality treats null and any number as
        /// different, so switching between null and a width raises an event, while null to null
        /// does not.
        /// </summary>
        private Nullable<Double> _columnWidth;
        public Nullable<Double> ColumnWidth
        {
            get { return _columnWidth; }
            internal set
            {
                if (_columnWidth != value)
                {
                    _columnWidth = value;
                    FirePropertyChanged("ColumnWidth");
                }
            }
        }

        /// <summary>
        /// Public route to the internal setter. Passing the current width, including null when the
        /// width is already null, raises nothing.
        /// </summary>
        public void SetColumnWidth(Nullable<Double> columnWidth)
        {
            ColumnWidth = columnWidth;
        }

        private Boolean _isHidden;

        public Boolean IsHidden
        {
            get { return _isHidden; }
            internal set
            {
                if (_isHidden != value)
                {
                    _isHidden = value;
                    FirePropertyChanged("IsHidden");
                }
            }
        }

        /// <summary>
        /// Public route to the internal IsHidden setter, notifying only on a real change.
        /// </summary>
        public void SetIsHidden(Boolean isHidden)
        {
            IsHidden = isHidden;
        }

        private Int64 _index;

        public Int64 Index
        {
            get { return _index; }
            internal set
            {
                if (_index != value)
                {
                    _index = value;
                    FirePropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// Public route to the internal Index setter. Index is an Int64 and is stored as given,
        /// with no range check.
        /// </summary>
        public void SetIndex(Int64 index)
        {
            Index = index;
        }

        /// <summary>
        /// Public route to the internal IsReadOnly setter, which can change the flag after
        /// construction.
        /// </summary>
        public void SetIsReadOnly(Boolean isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        private LargeTextFormat _largeTextFormat;
        public LargeTextFormat LargeTextFormat
        {
            get { return _largeTextFormat; }
            internal set
            {
                if (_largeTextFormat != value)
                {
                    _largeTextFormat = value;
                    FirePropertyChanged("LargeTextFormat");
                }
            }
        }

        private ByteArrayFormat _byteArrayFormat;
        public ByteArrayFormat ByteArrayFormat
        {
            get { return _byteArrayFormat; }
            internal set
            {
                if (_byteArrayFormat != value)
                {
                    _byteArrayFormat = value;
                    FirePropertyChanged("ByteArrayFormat");
                }
            }
        }

        /// <summary>
        /// Drives IsDateColumn, IsDateTimeColumn and, through them, ShowAsDate.
        /// </summary>
        TreeQueryPropertyTypeKind _treeQueryPropertyTypeKind;
        public TreeQueryPropertyTypeKind TreeQueryPropertyTypeKind
        {
            get { return _treeQueryPropertyTypeKind; }
            internal set
            {
                if (_treeQueryPropertyTypeKind != value)
                {
                    _treeQueryPropertyTypeKind = value;
                    FirePropertyChanged("TreeQueryPropertyTypeKind");
                }
            }
        }

        /// <summary>
        /// Compared by reference. Replacing it with an equal but distinct dictionary raises an
        /// event, while adding or removing entries in the current dictionary raises nothing.
        /// </summary>
        Dictionary<Int64, String> _enumValues;
        public Dictionary<Int64, String> EnumValues
        {
            get { return _enumValues; }
            internal set
            {
                if (_enumValues != value)
                {
                    _enumValues = value;
                    FirePropertyChanged("EnumValues");
                }
            }
        }

        /// <summary>
        /// Null means the column carries no sort position. As with ColumnWidth, moving between null
        /// and a number counts as a change.
        /// </summary>
        Nullable<Int64> _sortIndex;
        public Nullable<Int64> SortIndex
        {
            get { return _sortIndex; }
            internal set
            {
                if (_sortIndex != value)
                {
                    _sortIndex = value;
                    FirePropertyChanged("SortIndex");
                }
            }
        }

        SortOrderKind _sortOrder;
        public SortOrderKind SortOrder
        {
            get { return _sortOrder; }
            internal set
            {
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    FirePropertyChanged("SortOrder");
                }
            }
        }

        /// <summary>
        /// Within this class, DateTimeFormat affects the result only in ShowAsDate, and only for
        /// columns whose kind is DateTime.
        /// </summary>
        DateTimeFormat _dateTimeFormat;
        public DateTimeFormat DateTimeFormat
        {
            get { return _dateTimeFormat; }
            internal set
            {
                if (_dateTimeFormat != value)
                {
                    _dateTimeFormat = value;
                    FirePropertyChanged("DateTimeFormat");
                }
            }
        }

        /// <summary>
        /// A date column is one whose kind is Date. Plain DateTime is handled by
        /// IsDateTimeColumn.
        /// </summary>
        public bool IsDateColumn()
        {
            return TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Date;
        }

        public bool IsDateTimeColumn()
        {
            return TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.DateTime;
        }

        /// <summary>
        /// True for exactly the two kinds Date and DateTime; every other kind returns false.
        /// </summary>
        public bool IsDateOrDateTimeColumn()
        {
            return IsDateColumn() || IsDateTimeColumn();
        }

        /// <summary>
        /// True for every Date column. For a DateTime column it is true only when
        /// DateTimeFormat is Date, so a DateTime column with any other format returns false.
        /// Non-date kinds always return false.
        /// </summary>
        public bool ShowAsDate()
        {
            // Reads the backing field, which always holds the same value as the DateTimeFormat
            // property.
            return IsDateColumn() || (IsDateTimeColumn() && _dateTimeFormat == EntityComponent.EntityEnums.DateTimeFormat.Date);
        }

        Boolean _isUserDefinedProperty;
        public Boolean IsUserDefinedProperty
        {
            get { return _isUserDefinedProperty; }
            internal set
            {
                if (_isUserDefinedProperty != value)
                {
                    _isUserDefinedProperty = value;
                    FirePropertyChanged("IsUserDefinedProperty");
                }
            }
        }

        Boolean _isUtc;
        public Boolean IsUtc
        {
            get { return _isUtc; }
            internal set
            {
                if (_isUtc != value)
                {
                    _isUtc = value;
                    FirePropertyChanged("IsUtc");
                }
            }
        }

        Boolean _isRevisionContext;
        public Boolean IsRevisionContext
        {
            get { return _isRevisionContext; }
            internal set
            {
                if (_isRevisionContext != value)
                {
                    _isRevisionContext = value;
                    FirePropertyChanged("IsRevisionContext");
                }
            }
        }

        /// <summary>
        /// Always returns null, whatever the column's type.
        /// </summary>
        public Object DefaultValue
        {
            get { return null; }
        }

        /// <summary>
        /// Returns FullTypeName unchanged, so for an enum column the stored type name also serves
        /// as the enum type name. It raises no notification of its own.
        /// </summary>
        public String EnumTypeName
        {
            get { return FullTypeName; }
        }

        /// <summary>
        /// Runs each per-property check in declaration order, and each one passes its property name
        /// with a null message to SetValidationError. The setters in this class never call it.
        /// </summary>
        protected override void Validate()
        {
            ValidateKey();
            ValidateDisplayName();
            ValidateIsBuiltInProperty();
            ValidateIsReadOnly();
            ValidateFullTypeName();
            ValidateColumnWidth();
            ValidateIsHidden();
            ValidateIndex();
            ValidateLargeTextFormat();
            ValidateByteArrayFormat();
            ValidateTreeQueryPropertyTypeKind();
            ValidateEnumValues();
            ValidateSortIndex();
            ValidateSortOrder();
            ValidateDateTimeFormat();
            ValidateIsUserDefinedProperty();
            ValidateIsUtc();
            ValidateIsRevisionContext();
        }

        private void ValidateKey()
        {
            String propertyName = "Key";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateDisplayName()
        {
            String propertyName = "DisplayName";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIsBuiltInProperty()
        {
            String propertyName = "IsBuiltInProperty";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIsReadOnly()
        {
            String propertyName = "IsReadOnly";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFullTypeName()
        {
            String propertyName = "FullTypeName";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateColumnWidth()
        {
            String propertyName = "ColumnWidth";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIsHidden()
        {
            String propertyName = "IsHidden";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIndex()
        {
            String propertyName = "Index";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateLargeTextFormat()
        {
            String propertyName = "LargeTextFormat";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateByteArrayFormat()
        {
            String propertyName = "ByteArrayFormat";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateTreeQueryPropertyTypeKind()
        {
            String propertyName = "TreeQueryPropertyTypeKind";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateEnumValues()
        {
            String propertyName = "EnumValues";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateSortIndex()
        {
            String propertyName = "SortIndex";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateSortOrder()
        {
            String propertyName = "SortOrder";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateDateTimeFormat()
        {
            String propertyName = "DateTimeFormat";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIsUserDefinedProperty()
        {
            String propertyName = "IsUserDefinedProperty";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIsUtc()
        {
            String propertyName = "IsUtc";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateIsRevisionContext()
        {
            String propertyName = "IsRevisionContext";
            string errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type.
            GridColumnViewData target = (GridColumnViewData)viewData;

            // Copies the same eighteen fields, in the same order, that CopyFromViewData reads, so
            // a save followed by a load returns every value.
            target.Key = Key;
            target.DisplayName = DisplayName;
            target.IsBuiltInProperty = IsBuiltInProperty;
            target.IsReadOnly = IsReadOnly;
            target.FullTypeName = FullTypeName;
            target.ColumnWidth = ColumnWidth;
            target.IsHidden = IsHidden;
            target.Index = Index;
            target.LargeTextFormat = LargeTextFormat;
            target.ByteArrayFormat = ByteArrayFormat;
            target.TreeQueryPropertyTypeKind = TreeQueryPropertyTypeKind;
            // EnumValues is passed by reference, so the view data and this model share one
            // dictionary after the copy.
            target.EnumValues = EnumValues;
            target.SortIndex = SortIndex;
            target.SortOrder = SortOrder;
            target.DateTimeFormat = DateTimeFormat;
            target.IsUserDefinedProperty = IsUserDefinedProperty;
            target.IsUtc = IsUtc;
            target.IsRevisionContext = IsRevisionContext;
        }
    }
}
