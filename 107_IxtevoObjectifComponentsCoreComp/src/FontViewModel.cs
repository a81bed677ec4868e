/*
 * Holds a font family name and a font size as bindable properties mirrored to and from
 * FontViewData. Setters ignore equal values; otherwise they store the value, revalidate and
 * notify, in that order. No validation rule exists for either property, so no error messages are
 * produced.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(FontViewData))]
    public class FontViewModel : ValidatingViewModel
    {
        private string _fontFamily;
        private double _fontSize;

        #region Properties

        public string FontFamily
        {
            get { return _fontFamily; }
            set
            {
                if (_fontFamily != value)
                {
                    string oldValue = _fontFamily;
                    _fontFamily = value;
                    Validate();
                    FirePropertyChanged("FontFamily");
                }
            }
        }

        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                // Uses the double != operator, under which NaN is never equal to itself: assigning
                // NaN again revalidates and notifies each time, while 12.0 replacing 12.0 does
                // nothing.
                if (_fontSize != value)
                {
                    double oldValue = _fontSize;
                    _fontSize = value;
                    Validate();
                    FirePropertyChanged("FontSize");
                }
            }
        }

        #endregion

        #region Initialization

        public FontViewModel()
        {
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateFontFamily();
            ValidateFontSize();
        }

        /// <summary>
        /// No rule applies here; a null message is set for FontFamily, and likewise for FontSize
        /// below.
        /// </summary>
        private void ValidateFontFamily()
        {
            string message = null;

            SetValidationError("FontFamily", message);
        }

        private void ValidateFontSize()
        {
            string message = null;

            SetValidationError("FontSize", message);
        }

        #endregion

        #region Copy/Paste

        /// <summary>
        /// Copies through the setters, so a changed family or size each triggers Validate and a
        /// change event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            FontViewData viewDataCasted = (FontViewData)viewData;

            FontFamily = viewDataCasted.FontFamily;
            FontSize = viewDataCasted.FontSize;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            FontViewData viewDataCasted = (FontViewData)viewData;

            viewDataCasted.FontFamily = FontFamily;
            viewDataCasted.FontSize = FontSize;
        }

        #endregion

        /// <summary>
        /// Only the model's own id is observed, and nothing at all is yielded when EntityId is
        /// null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId; // this viewmodel.);
            }
        }
    }
}
