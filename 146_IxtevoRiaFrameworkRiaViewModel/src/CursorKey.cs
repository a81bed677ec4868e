using System;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Lookup key made from a cursor state and an optional view model type. A null type is a
    /// separate key that matches only another null type.
    /// </summary>
    public class CursorKey
    {
        private CursorState _state;
        private Type _viewModelType;

        /// <summary>
        /// Initializes a new instance of the CursorKey class.
        /// </summary>
        public CursorKey()
        {
            _state = CursorState.Wait;
            _viewModelType = null;
        }

        /// <summary>
        /// Initializes a new instance of the CursorKey class.
        /// </summary>
        /// <param name="state">Cursor state.</param>
        /// <param name="type">ViewModel type.</param>
        public CursorKey(CursorState state, Type type)
        {
            _state = state;
            _viewModelType = type;
        }

        /// <summary>
        /// Gets or sets the cursor state.
        /// </summary>
        public CursorState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Gets or sets the view model type.
        /// </summary>
        public Type ViewModelType
        {
            get { return _viewModelType; }
            set { _viewModelType = value; }
        }

        public override int GetHashCode()
        {
            // State and type are combined with XOR. Equal keys always hash the same, because
            // Equals compares exactly these two fields.
            if (_viewModelType != null) return _viewModelType.GetHashCode() ^ _state.GetHashCode();
            return _state.GetHashCode();
        }

        /// <summary>
        /// Objects of other types, and null, never compare equal. Because the properties have
        /// setters, a key must not be changed while it is stored in a hash-based collection.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CursorKey)
            {
                CursorKey other = obj as CursorKey;

                return _state == other._state && TypesEqualOrNull(_viewModelType, other._viewModelType);
            }
            return false;
        }

        /// <summary>
        /// Two nulls count as equal, and a null never equals a non-null type.
        /// </summary>
        private bool TypesEqualOrNull(Type type1, Type type2)
        {
            if (type1 == null || type2 == null)
                return type1 == null && type2 == null;
            return type1 == type2;
        }
    }
}
