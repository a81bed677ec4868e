/*
 * Presents one import log entry, filled from ImportLogEntryViewData. CopyFromViewData assigns each
 * raw value through its setter, then derives LocalizedLogText from LogText with
 * LocalizationService. It builds LocalizedDetailMessages by localizing every detail line and
 * joining them with newlines. Only Name and StereoTypeId go back into view data. LogTextBrush
 * turns the stored System.Drawing color into a WPF brush on each read. Validate runs the
 * per-property validators of both parts, each passing a null error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ImportLogEntryViewData))]
    [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind)14)]
    public partial class ImportLogEntryViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _logText;
        private System.Drawing.Color _logTextColor;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }


        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter with no Validate call; it only raises a notification on change.
            internal set
            {
                if (_stereoTypeName == value)
                {
                    return;
                }
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }


        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Validate runs on every assignment, but the notification fires only when the id
                // really changes ignoring version: null to an id fires, null to null does not, and
                // the same entity with a newer version is stored silently.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && (oldValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }


        public string LogText
        {
            get { return _logText; }
            set
            {
                if (_logText == value)
                {
                    return;
                }

                var oldValue = _logText;
                _logText = value;

                // Null or empty input keeps the previous text, yet validation and the notification
                // still run; for example, "Done" followed by "" leaves "Done" in place.
                if (value == null || value == "")
                {
                    _logText = oldValue;
                }

                Validate();
                FirePropertyChanged("LogText");
            }
        }


        public System.Drawing.Color LogTextColor
        {
            get { return _logTextColor; }
            set
            {
                if (_logTextColor == value)
                {
                    return;
                }

                System.Drawing.Color originalLogTextColor = _logTextColor;
                _logTextColor = value;

                // A fully transparent color, alpha 0, is refused and the previous color kept, yet
                // validation and the notification still run.
                if (value.A == 0)
                {
                    _logTextColor = originalLogTextColor;
                }

                Validate();
                FirePropertyChanged("LogTextColor");
            }
        }


        public SolidColorBrush LogTextBrush
        {
            get
            {
               // Builds a new brush on every read by copying the A, R, G and B channels across.
               return new SolidColorBrush(System.Windows.Media.Color.FromArgb(_logTextColor.A, _logTextColor.R, _logTextColor.G, _logTextColor.B));
            }
        }


        public ImportLogEntryViewModel()
        {
        }


        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateLogText();
            ValidateLogTextColor();
            ValidateLocalizedLogText();
            ValidateDetails();
            ValidateLocalizedDetailMessages();
        }


        private void ValidateName()
        {
            string nameVar = null;

            SetValidationError("Name", nameVar);
        }

        private void ValidateStereoTypeName()
        {
            string stereoTypeNameVar = null;

            SetValidationError("StereoTypeName", stereoTypeNameVar);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdVar = null;

            SetValidationError("StereoTypeId", stereoTypeIdVar);
        }

        private void ValidateLogText()
        {
            string logTextVar = null;

            SetValidationError("LogText", logTextVar);
        }

        private void ValidateLogTextColor()
        {
            string logTextColorVar = null;

            SetValidationError("LogTextColor", logTextColorVar);
        }


        protected override void
        CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var ViewDataToCopyFrom = (ImportLogEntryViewData)viewData;
            Name = ViewDataToCopyFrom.Name;
            StereoTypeName = ViewDataToCopyFrom.StereoTypeName;
            StereoTypeId = ViewDataToCopyFrom.StereoTypeId;
            LogText = ViewDataToCopyFrom.LogText;
            LogTextColor = ViewDataToCopyFrom.LogTextColor;
            Details = ViewDataToCopyFrom.Details;

            // Reads LogText after its setter ran, so view data with empty text localizes the
            // earlier text.
            LocalizedLogText = LocalizationService.Localize(LogText);

            // With null Details the previous LocalizedDetailMessages stays as it was.
            if (Details != null)
            {
                // Each detail is localized on its own and the results joined by
                // Environment.NewLine; two details "a" and "b" give their localized forms on two
                // lines.
                LocalizedDetailMessages = string.Join(Environment.NewLine, Details
                    .Select(d => LocalizationManager.Instance.LocalizeString(d, false, true, false)).ToList());
            }
        }


        protected override void
        CopyToViewData(ViewData viewData)
        {
            // Only Name and StereoTypeId are written back; the other values flow in one direction
            // only.
            var viewDataToCopyTo = (ImportLogEntryViewData)viewData;
            viewDataToCopyTo.Name = Name;
            viewDataToCopyTo.StereoTypeId = StereoTypeId;
        }


        protected override IEnumerable<EntityId>
        GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Also yields the stereotype id when set, after the model's own id.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
