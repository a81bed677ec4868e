using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData
{
    /// <summary>
    /// A import log entry.
    /// </summary>
    [Serializable]
    public class ArtefactImportLogEntry
    {
        /// <summary>
        /// Gets or sets the artefact import result.
        /// </summary>
        /// <value>
        /// The artefact import result.
        /// </value>
        public ArtefactImportResult ArtefactImportResult { get; set; }

        /// <summary>
        /// Gets or sets the artefact identifier.
        /// </summary>
        /// <value>
        /// The artefact identifier.
        /// </value>
        public string ArtefactIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the artefact.
        /// </summary>
        /// <value>
        /// The artefact.
        /// </value>
        public object CreatedOrUpdatedArtefact { get; set; }

        /// <summary>
        /// Gets or sets the name of the artefact.
        /// </summary>
        /// <value>
        /// The name of the artefact.
        /// </value>
        public string ArtefactName { get; set; }

        /// <summary>
        /// Human readable type of the imported artifact.
        /// </summary>
        public string ArtifactType { get; set; }
        
        /// <summary>
        /// Full name of the imported artifact type.
        /// </summary>
        public string ArtifactTypeFullName { get; set; }

        /// <summary>
        /// Collection of messages.
        /// </summary>
        public List<string> Messages { get; private set; }

        /// <summary>
        /// (optional) row index of imported data 
        /// </summary>
        public long? RowIndex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtefactImportLogEntry" /> class.
        /// </summary>
        public ArtefactImportLogEntry()
        {
            this.Messages = new List<string>();
            // The parameterless constructor is the one the serializer uses, so a deserialized
            // entry has a non-null Messages list and "Artefact" as its type label unless the XML
            // supplies another.
            this.ArtifactType = "Artefact";
        }

        /// <summary>
        /// Chaining to this() makes sure Messages is created before the other values are assigned.
        /// </summary>
        public ArtefactImportLogEntry(string artifactType, string artefactIdentifier, string artefactName, ArtefactImportResult artefactImportResult)
            : this()
        {
            this.ArtifactType = artifactType;
            this.ArtefactIdentifier = artefactIdentifier;
            this.ArtefactName = artefactName;
            this.ArtefactImportResult = artefactImportResult;
        }


        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // RowIndex is optional; when it is set it appears in parentheses right after the type,
            // for example "Task (12) CREATED: T-1".
            string rowIndexString = !this.RowIndex.HasValue ? string.Empty : string.Format(" ({0})", this.RowIndex);
            string resultToString;

            switch (this.ArtefactImportResult)
            {
                case ArtefactImportResult.Inserted:
                    resultToString = string.Format("{0}{1} CREATED: {2}", this.ArtifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.Updated:
                    resultToString = string.Format("{0}{1} UPDATED: {2}", this.ArtifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.Unchanged:
                    resultToString = string.Format("{0}{1} UNCHANGED: {2}", this.ArtifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.SkippedDueToAnError:
                    resultToString = string.Format("{0}{1} SKIPPED due to an ERROR: {2}", this.ArtifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.SkippedDueToTheImportSettings:
                    resultToString = string.Format("{0}{1} SKIPPED due to the import settings: {2}", this.ArtifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.Deleted:
                    resultToString = string.Format("{0}{1} DELETED: {2}", this.ArtifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                default:
                    // A result with no case of its own falls back to the enum name in parentheses,
                    // so a value added to the enum later still produces readable text.
                    resultToString = string.Format("{0}{1} ({2}): {3}", this.ArtifactType, rowIndexString, this.ArtefactImportResult, this.ArtefactIdentifier);
                    break;
            }

            if (!string.IsNullOrEmpty(this.ArtefactName))
            {
                resultToString += string.Format(" ({0})", this.ArtefactName);
            }

            if (this.Messages.Any())
            {
                // Messages are joined with newlines and the text ends with a period, so an entry
                // with several messages spans several lines.
                resultToString += string.Format(": {0}.", string.Join(Environment.NewLine, this.Messages));
            }

            return resultToString;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public string ToStringForClientLocalization()
        {
            // This produces the same information as ToString, but as a pipe-separated key plus
            // arguments that the client translates; the order type, row, identifier has to match
            // the localized text.
            string rowIndexString = !this.RowIndex.HasValue ? string.Empty : string.Format(" ({0})", this.RowIndex);

            // Defines a loca key to use for client translation.
            string artifactType = ArtifactType;
            // When a full type name is known, a localization key built from it replaces the
            // readable type label, so the client can show the type name in the user's language.
            if (!string.IsNullOrWhiteSpace(ArtifactTypeFullName))
            {
                artifactType = "_METALOCALIZATIONKEY_" + ArtifactTypeFullName;
            }

            string resultToString;

            switch (this.ArtefactImportResult)
            {
                case ArtefactImportResult.Inserted:
                    resultToString = string.Format("_MESSAGE_|ArtefactImportLogEntryAsString_Inserted|{0}|{1}|{2}", artifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.Updated:
                    resultToString = string.Format("_MESSAGE_|ArtefactImportLogEntryAsString_Updated|{0}|{1}|{2}", artifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.Unchanged:
                    resultToString = string.Format("_MESSAGE_|ArtefactImportLogEntryAsString_Unchanged|{0}|{1}|{2}", artifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.SkippedDueToAnError:
                    resultToString = string.Format("_MESSAGE_|ArtefactImportLogEntryAsString_SkippedDueToAnError|{0}|{1}|{2}", artifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.SkippedDueToTheImportSettings:
                    resultToString = string.Format("_MESSAGE_|ArtefactImportLogEntryAsString_SkippedDueToTheImportSettings|{0}|{1}|{2}", artifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                case ArtefactImportResult.Deleted:
                    resultToString = string.Format("_MESSAGE_|ArtefactImportLogEntryAsString_Deleted|{0}|{1}|{2}", artifactType, rowIndexString, this.ArtefactIdentifier);
                    break;
                default:
                    // The default branch has no message key and gives plain text like ToString,
                    // which means the client gets it untranslated.
                    resultToString = string.Format("{0}{1} ({2}): {3}", artifactType, rowIndexString, this.ArtefactImportResult, this.ArtefactIdentifier);
                    break;
            }

            if (!string.IsNullOrEmpty(this.ArtefactName))
            {
                // Name and messages are appended after the pipe-separated part exactly as in
                // ToString, so they reach the client as they are and are not translated.
                resultToString += string.Format(" ({0})", this.ArtefactName);
            }

            if (this.Messages.Any())
            {
                resultToString += string.Format(": {0}.", string.Join(Environment.NewLine, this.Messages));
            }

            return resultToString;
        }
    }
}
