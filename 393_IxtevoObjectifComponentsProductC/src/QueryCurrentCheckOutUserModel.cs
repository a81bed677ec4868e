/*
 * Carries who currently has an item checked out: the user's entity id and full name, the path, the
 * date and the computer, all copied to and from QueryCurrentCheckOutUserData. Every setter runs
 * Validate, but none of the checks produces a message. The user id setter differs from the rest:
 * it always stores and validates the new id and decides whether to raise a change by comparing
 * with EqualsIgnoreVersion. The observed ids include the checked-out user as well as the view
 * model's own entity.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    [ViewModel(typeof(QueryCurrentCheckOutUserData))]
    public class QueryCurrentCheckOutUserModel
        : ValidatingViewModel
    {
        #region Member Fields

        /// <summary>
        /// Entity id of the checked-out user; GetObservedEntityIds also returns it when it is set.
        /// </summary>
        private EntityId _checkOutUserId;
        private string _checkOutUserFullName;
        private string _checkOutPath;
        private DateTime? _checkOutDate;
        private string _checkOutComputer;
        #endregion // Member Fields

        #region Constructor

        public QueryCurrentCheckOutUserModel()
        {
        }
        #endregion // Constructor

        #region CheckOutUserId Property

        public EntityId CheckOutUserId
        {
            get
            {
                return _checkOutUserId;
            }
            set
            {
                // Unlike the other setters there is no early return, so the id is stored and
                // validated even when it equals the old one.
                EntityId previousValue = _checkOutUserId;
                _checkOutUserId = value;
                Validate();
                // A change is raised when the id goes from null to non-null, or when a previous id
                // exists and EqualsIgnoreVersion reports it differs from the new one. Two nulls,
                // or ids that EqualsIgnoreVersion treats as equal, raise nothing.
                if ((previousValue == null && _checkOutUserId != null)
                    || (previousValue != null
                        && !previousValue.EqualsIgnoreVersion(_checkOutUserId)))
                {
                    FirePropertyChanged(nameof(CheckOutUserId));
                }
            }
        }

        #endregion // CheckOutUserId Property

        #region CheckOutUserFullName Property

        public string CheckOutUserFullName
        {
            get
            {
                return _checkOutUserFullName;
            }
            set
            {
                // The string setters use C# string value equality, then store, validate and raise
                // the change in that order.
                if (_checkOutUserFullName != value)
                {
                    string previousValue = _checkOutUserFullName;
                    _checkOutUserFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(CheckOutUserFullName));
                }
            }
        }

        #endregion // CheckOutUserFullName Property

        #region CheckOutPath Property

        public string CheckOutPath
        {
            get
            {
                return _checkOutPath;
            }
            set
            {
                if (_checkOutPath != value)
                {
                    string previousValue = _checkOutPath;
                    _checkOutPath = value;
                    Validate();
                    FirePropertyChanged(nameof(CheckOutPath));
                }
            }
        }

        #endregion // CheckOutPath Property

        #region CheckOutDate Property

        public DateTime? CheckOutDate
        {
            get
            {
                return _checkOutDate;
            }
            set
            {
                // Lifted comparison on the nullable date: moving between null and a value counts
                // as a change, and two nulls do not.
                if (_checkOutDate != value)
                {
                    DateTime? previousValue = _checkOutDate;
                    _checkOutDate = value;
                    Validate();
                    FirePropertyChanged(nameof(CheckOutDate));
                }
            }
        }

        #endregion // CheckOutDate Property

        #region CheckOutComputer Property

        public string CheckOutComputer
        {
            get
            {
                return _checkOutComputer;
            }
            set
            {
                if (_checkOutComputer != value)
                {
                    string previousValue = _checkOutComputer;
                    _checkOutComputer = value;
                    Validate();
                    FirePropertyChanged(nameof(CheckOutComputer));
                }
            }
        }

        #endregion // CheckOutComputer Property

        #region Validation

        /// <summary>
        /// Each of the five checks passes a null message for its key, so this view model reports no
        /// errors of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateCheckOutUserId();
            ValidateCheckOutUserFullName();
            ValidateCheckOutPath();
            ValidateCheckOutDate();
            ValidateCheckOutComputer();
        }

        private void ValidateCheckOutUserId()
        {
            string message = null;

            SetValidationError("CheckOutUserId", message);
        }

        private void ValidateCheckOutUserFullName()
        {
            string message = null;

            SetValidationError("CheckOutUserFullName", message);
        }

        private void ValidateCheckOutPath()
        {
            string message = null;

            SetValidationError("CheckOutPath", message);
        }

        private void ValidateCheckOutDate()
        {
            string message = null;

            SetValidationError("CheckOutDate", message);
        }

        private void ValidateCheckOutComputer()
        {
            string message = null;

            SetValidationError("CheckOutComputer", message);
        }
        #endregion // Validation

        #region Copying to/from ViewData

        /// <summary>
        /// The id is copied first. Every assignment goes through its setter, so loading runs
        /// Validate once for the id and once more for each other field that differs, and raises
        /// changes only for those fields.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryCurrentCheckOutUserData typedViewData = (QueryCurrentCheckOutUserData)viewData;
            this.CheckOutUserId = typedViewData.CheckOutUserId;
            this.CheckOutUserFullName = typedViewData.CheckOutUserFullName;
            this.CheckOutPath = typedViewData.CheckOutPath;
            this.CheckOutDate = typedViewData.CheckOutDate;
            this.CheckOutComputer = typedViewData.CheckOutComputer;
            // default view model code
        }

        /// <summary>
        /// Writes all five fields back without conversion.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryCurrentCheckOutUserData typedViewData = (QueryCurrentCheckOutUserData)viewData;
            typedViewData.CheckOutUserId = this.CheckOutUserId;
            typedViewData.CheckOutUserFullName = this.CheckOutUserFullName;
            typedViewData.CheckOutPath = this.CheckOutPath;
            typedViewData.CheckOutDate = this.CheckOutDate;
            typedViewData.CheckOutComputer = this.CheckOutComputer;

            // default view model code
        }

        /// <summary>
        /// Yields up to two ids, the own EntityId first and then CheckOutUserId, skipping any that
        /// is null; with neither set the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.CheckOutUserId != null)
            {
                yield return this.CheckOutUserId;
            }
        }
        #endregion // Copying to/from ViewData

    }
}
