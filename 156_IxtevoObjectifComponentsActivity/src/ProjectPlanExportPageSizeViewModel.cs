/*
 * Describes one page size for project plan export: a name, a width and a height in inches, and a
 * read-only flag. The values travel to and from the paired view data. Setters for the name and the
 * two sizes always store the new value. While IsReadOnly is true, they skip validation and change
 * notification. The IsReadOnly setter itself always validates and notifies on change.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectPlanExportPageSizeViewData))]
    public class ProjectPlanExportPageSizeViewModel : ValidatingViewModel
    {
        #region Name

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if(_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    // The value has already been stored at this point, so a read-only model still
                    // changes its data. Only validation and the change event are suppressed.
                    if(IsReadOnly) return;

                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        #endregion Name

        #region WidthInInch

        private double _widthInInch;
        public double WidthInInch
        {
            get { return _widthInInch; }
            set
            {
                // Exact double comparison. For example, 8.5 assigned over 8.5 is ignored, and 8.5
                // over 8.50001 counts as a change.
                if(_widthInInch != value)
                {
                    var oldValue = _widthInInch;
                    _widthInInch = value;

                    // Same rule as Name: when read-only, the width is stored but no event is
                    // raised.
                    if(IsReadOnly) return;

                    Validate();
                    FirePropertyChanged(nameof(WidthInInch));
                }
            }
        }


        #endregion WidthInInch

        #region HeightInInch

        private double _heightInInch;
        public double HeightInInch
        {
            get { return _heightInInch; }
            set
            {
                if(_heightInInch != value)
                {
                    var oldValue = _heightInInch;
                    _heightInInch = value;

                    // Same rule as Name: when read-only, the height is stored but no event is
                    // raised.
                    if(IsReadOnly) return;

                    Validate();
                    FirePropertyChanged(nameof(HeightInInch));
                }
            }
        }


        #endregion HeightInInch

        #region IsReadOnly

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Unlike the other setters, this one does not consult IsReadOnly, so toggling the
                // flag always validates and notifies.
                if(_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;
                    _isReadOnly = value;

                    Validate();
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }


        #endregion IsReadOnly

        /// <summary>
        /// Calls one validator per property, in declaration order. Each validator passes a null
        /// error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateWidthInInch();
            ValidateHeightInInch();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateWidthInInch()
        {
            string validationError = null;
            SetValidationError(nameof(WidthInInch), validationError);
        }

        private void ValidateHeightInInch()
        {
            string validationError = null;
            SetValidationError(nameof(HeightInInch), validationError);
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }


        #region ViewData handling

        /// <summary>
        /// The order matters here. Name, width and height are assigned before IsReadOnly, so they
        /// are judged against the model's current flag. Trace: a model already read-only loads
        /// width 11.69. The width is stored with no event, and only then is IsReadOnly set from the
        /// data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ProjectPlanExportPageSizeViewData) viewData;
            Name = localViewData.Name;
            WidthInInch = localViewData.WidthInInch;
            HeightInInch = localViewData.HeightInInch;
            IsReadOnly = localViewData.IsReadOnly;
        }

        /// <summary>
        /// Copies all four values back unchanged, including the read-only flag.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (ProjectPlanExportPageSizeViewData) viewData;
            localViewData.Name = this.Name;
            localViewData.WidthInInch = this.WidthInInch;
            localViewData.HeightInInch = this.HeightInInch;
            localViewData.IsReadOnly = this.IsReadOnly;
        }

        #endregion

        /// <summary>
        /// Yields only the model's own EntityId, when set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

        }
    }
}
