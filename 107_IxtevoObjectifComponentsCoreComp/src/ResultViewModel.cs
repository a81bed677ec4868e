/*
 * Carries a result in five bindable forms (boolean, long, string, string list and date/time),
 * copied in from and out to ResultViewData. Every setter that sees a new value stores it, runs
 * Validate across all five per-property validators, and only then raises the change notification.
 * Each validator passes a null message to SetValidationError, so this class applies no rule to any
 * of the five values.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ResultViewData))]
    public class ResultViewModel : ValidatingViewModel
    {
        public ResultViewModel()
        {
        }

        #region Validation related things

        protected override void Validate()
        {
            // Runs the validators for all five properties, whichever one changed, so every
            // property's error entry is refreshed on each change.
            ValidateBooleanResult();
            ValidateLongResult();
            ValidateStringResult();
            ValidateStringListResult();
            ValidateDateTimeResult();
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            ResultViewData data = (ResultViewData)viewData;
            // Goes through the setters, so each differing value triggers a full Validate and a
            // notification. Up to five validation passes can run during one copy.
            BooleanResult = data.BooleanResult;
            LongResult = data.LongResult;
            StringResult = data.StringResult;
            StringListResult = data.StringListResult;
            DateTimeResult = data.DateTimeResult;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ResultViewData data = (ResultViewData)viewData;
            data.BooleanResult = BooleanResult;
            data.LongResult = LongResult;
            data.StringResult = StringResult;
            // The string list is handed over as the same list reference, not a copy.
            data.StringListResult = StringListResult;
            data.DateTimeResult = DateTimeResult;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        bool _booleanResult;

        public bool BooleanResult
        {
            get { 
                return _booleanResult; 
            }
            set {
                if (_booleanResult != value)
                {
                    _booleanResult = value;
                    // Validate runs before FirePropertyChanged, so the validation state is already
                    // updated when listeners react to the new value.
                    Validate();
                    FirePropertyChanged("BooleanResult");
                }
            }
        }

        /// <summary>
        /// Validates BooleanResult.
        /// </summary>
        private void ValidateBooleanResult()
        {
            // No rule applies: the message stays null for every value.
            string errorMessage = null;
            SetValidationError("BooleanResult", errorMessage);
        }

        long _longResult;

        public long LongResult
        {
            get { 
                return _longResult; 
            }
            set {
                if (_longResult != value)
                {
                    _longResult = value;
                    Validate();
                    FirePropertyChanged("LongResult");
                }
            }
        }

        /// <summary>
        /// Validates LongResult.
        /// </summary>
        private void ValidateLongResult()
        {
            string errorMessage = null;
            SetValidationError("LongResult", errorMessage);
        }

        string _stringResult;

        public string StringResult
        {
            get { 
                return _stringResult; 
            }
            set {
                if (_stringResult != value)
                {
                    _stringResult = value;
                    Validate();
                    FirePropertyChanged("StringResult");
                }
            }
        }

        /// <summary>
        /// Validates StringResult.
        /// </summary>
        private void ValidateStringResult()
        {
            string errorMessage = null;
            SetValidationError("StringResult", errorMessage);
        }

        List<string> _stringListResult;

        public List<string> StringListResult
        {
            get { 
                return _stringListResult; 
            }
            set {
                // Compared by reference: replacing the list with an equal but different list
                // notifies and revalidates, while adding items to the current list does neither.
                if (_stringListResult != value)
                {
                    _stringListResult = value;
                    Validate();
                    FirePropertyChanged("StringListResult");
                }
            }
        }

        /// <summary>
        /// Validates StringListResult.
        /// </summary>
        private void ValidateStringListResult()
        {
            string errorMessage = null;
            SetValidationError("StringListResult", errorMessage);
        }

        DateTime _dateTimeResult;

        public DateTime DateTimeResult
        {
            get { 
                return _dateTimeResult; 
            }
            set {
                // DateTime inequality compares ticks only, so a value that differs only in Kind
                // counts as unchanged.
                if (_dateTimeResult != value)
                {
                    _dateTimeResult = value;
                    Validate();
                    FirePropertyChanged("DateTimeResult");
                }
            }
        }

        /// <summary>
        /// Validates DateTimeResult.
        /// </summary>
        private void ValidateDateTimeResult()
        {
            string errorMessage = null;
            SetValidationError("DateTimeResult", errorMessage);
        }
    }
}
