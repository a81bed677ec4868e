/*
 * Adds the localized display texts and the raw detail list to the import log entry view model. The
 * two localized properties only raise change notifications when their text changes, while Details
 * also revalidates first. The private validators here are called from Validate in the other part
 * of the class, and each passes a null error for its property.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class ImportLogEntryViewModel
    {
        public string _localizedDetailMessages;
        public string LocalizedDetailMessages
        {
            get
            {
                return _localizedDetailMessages;
            }

            set
            {
                // The assignment shares the line with the return but runs only when the value
                // differs.
                if (_localizedDetailMessages == value)
                    return; _localizedDetailMessages = value;
                FirePropertyChanged("LocalizedDetailMessages");
            }
        }


        public string _localizedLogText;
        public string LocalizedLogText
        {
            get
            {
                return _localizedLogText;
            }

            set
            {
                if (_localizedLogText == value)
                    return; _localizedLogText = value;
                FirePropertyChanged("LocalizedLogText");
            }
        }
		

		private void ValidateLocalizedLogText()
		{
			string localizedLogText = null;
			SetValidationError("LocalizedLogText", localizedLogText);
		}


		private List<string> _details;
        public List<string> Details
        {
            get { return _details; }
            set
            {
                // Reference comparison: assigning a new list with the same items counts as a
                // change, while editing the current list in place raises no notification.
                if (_details == value)
                {
                    return;
                }
                _details = value;
                Validate();
                FirePropertyChanged("Details");
            }
        }


		private void ValidateDetails()
		{
			string details = null;
			SetValidationError("Details", details);
		}


		private void ValidateLocalizedDetailMessages()
		{
			string localizedDetailMessages = null;
			SetValidationError("LocalizedDetailMessages", localizedDetailMessages);
		}
	}
}
