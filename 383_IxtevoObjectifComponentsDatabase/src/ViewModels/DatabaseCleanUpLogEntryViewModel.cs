/*
 * View model for one clean-up log entry: raw log text, project, identifier, an error flag, and a
 * list of detail messages, each with a localized counterpart. The localized properties stay empty
 * until LocalizeEntry runs. It translates the log text and each detail, then joins the detail
 * texts into LocalizedMessagesText. HasErrors decides which template
 * CleanUpRevisionsLogEntryTemplateSelector picks.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Extensions;
using System.Collections.Generic;
using System.Text;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels
{
    public class DatabaseCleanUpLogEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor and exposed only through a getter, so Details is never null;
        /// callers fill the list itself.
        /// </summary>
        private List<DatabaseCleanUpLogEntryDetailViewModel> _details;
        private bool _hasErrors;
        private string _localizedLogText;
        private string _localizedMessagesText;
        private string _logText;
        private string _projectName;
        private string _uniqueIdentifier;

        public DatabaseCleanUpLogEntryViewModel() : base()
        {
            _details = new List<DatabaseCleanUpLogEntryDetailViewModel>();
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                if(_hasErrors == value)
                {
                    return;
                }
                _hasErrors = value;
                FirePropertyChanged("HasErrors");
            }
        }

        public string LocalizedLogText
        {
            get { return _localizedLogText; }
            set
            {
                if(_localizedLogText == value)
                {
                    return;
                }
                _localizedLogText = value;
                FirePropertyChanged("LocalizedLogText");
            }
        }

        public string LocalizedMessagesText
        {
            get { return _localizedMessagesText; }
            set
            {
                if(_localizedMessagesText == value)
                {
                    return;
                }
                _localizedMessagesText = value;
                FirePropertyChanged("LocalizedMessagesText");
            }
        }

        public string LogText
        {
            get { return _logText; }
            set
            {
                if(_logText == value)
                {
                    return;
                }
                _logText = value;
                FirePropertyChanged("LogText");
            }
        }

        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                if(_projectName == value)
                {
                    return;
                }
                _projectName = value;
                FirePropertyChanged("ProjectName");
            }
        }

        public string UniqueIdentifier
        {
            get { return _uniqueIdentifier; }
            set
            {
                if(_uniqueIdentifier == value)
                {
                    return;
                }
                _uniqueIdentifier = value;
                FirePropertyChanged("UniqueIdentifier");
            }
        }
        public List<DatabaseCleanUpLogEntryDetailViewModel> Details
        {
            get { return _details; }
        }

        /// <summary>
        /// Translates LogText and every detail, then joins the detail texts with a blank line
        /// between them and a line break after each. For example, details "A" and "B" give "A",
        /// newline, newline, "B", newline. No details give an empty string.
        /// </summary>
        public void LocalizeEntry()
        {
            // A null LogText leaves LocalizedLogText null.
            LocalizedLogText = LogText.GetLocalizedErrorMessage();

            StringBuilder localizedMessages = new StringBuilder();
            bool firstEntry = true;
            foreach(DatabaseCleanUpLogEntryDetailViewModel cleanUpLogEntryDetailViewModel in Details)
            {
                // Each detail is localized first, so its LocalizedMessage is current when it is
                // appended.
                cleanUpLogEntryDetailViewModel.LocalizeMessage();
                if(firstEntry)
                {
                    firstEntry = false;
                }
                else
                {
                    // The extra line break before every entry except the first produces the blank
                    // separator line.
                    localizedMessages.AppendLine();
                }
                localizedMessages.AppendLine(cleanUpLogEntryDetailViewModel.LocalizedMessage);
            }
            LocalizedMessagesText = localizedMessages.ToString();
        }
    }
}
