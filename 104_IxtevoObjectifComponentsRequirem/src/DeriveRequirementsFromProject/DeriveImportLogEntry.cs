/*
 * Builds one log entry for a derive import: a result, an optional message and a growing list of
 * detail lines. The localizable variants put a fixed marker in front of the text and join any
 * substitution values with "|", so the text and its arguments travel as one string. The message
 * setters replace the current message and return the entry so calls can be chained; the detail
 * adders only append.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveImportLogEntry
    {
        private const string MessagePrefix = "_MESSAGE_|";    
        public DeriveImportLogEntry(DeriveImportResult result) : this(result, null) { }
        public DeriveImportLogEntry(DeriveImportResult result, string message)
        {
            Result = result;
            Message = message;
            Details = new List<string>();
        }
        public DeriveImportResult Result { get; }
        public string Message { get; private set; }
        public List<string> Details { get; }

        public DeriveImportLogEntry AddMessage(string message)
        {
            Message = message;
            return this;
        }
        public DeriveImportLogEntry AddLocalizableMessage(string message)
        {
            Message = MessagePrefix + message;
            return this;
        }   
        public DeriveImportLogEntry AddLocalizableMessage(string message, params string[] values)
        {
            // For example, AddLocalizableMessage("Key", "a", "b") stores "_MESSAGE_|Key|a|b". With
            // no values, the string ends in a trailing "|", unlike the single-argument overload.
            Message = MessagePrefix + message + "|" + string.Join("|", values);
            return this;
        }
        public void AddDetail(string detail)
        {
            Details.Add(detail);
        }

        public void AddLocalizableDetail(string detail)
        {
            Details.Add(MessagePrefix + detail);
        }
        
        public void AddLocalizableDetail(string message, params string[] values)
        {
            Details.Add(MessagePrefix + message + "|" + string.Join("|", values));
        }
    }
}
