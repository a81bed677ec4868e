/*
 * Exports elements as iCalendar (.ics) files into a project's directory tree and reports whether
 * such exports already exist. IsAnyIcsFileProductExistant, reached through ExecuteCommand, loads
 * the input elements and checks the project's configured ICS directory for files with matching
 * sanitized names. CreateOrUpdateIcsFileProduct builds an event description, organizer and
 * attachment list, writes the .ics to a temporary file through OutlookEmailService, then copies
 * that file into an existing FileProduct of the same name or into a newly inserted one. Every
 * content write goes through the entity's "Content" stream, then rewinds it to record an MD5
 * checksum and the byte size before the session is saved and flushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	public class IcsFileService : IModelService
	{
        /// <summary>
        /// Returns a ResultViewData whose BooleanResult is set to true as soon as one element's
        /// cleaned name matches a file in the ICS directory; with no match it is left at its
        /// default.
        /// </summary>
        public ViewData IsAnyIcsFileProductExistant(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Input view datas whose entity id no longer resolves are dropped here, so the loop
            // below only sees loaded elements.
            var elements = GetContextElements(session, inputViewDatas);
            var firstElement = elements.FirstOrDefault();
            // Settings come only from the first element's project, so all elements are assumed to
            // share it; with no elements firstElement is null and the check below throws.
            var projectIcsFileSettings = firstElement?.GetElementContext().GetProject().GetProjectIcsFileSettings(session).FirstOrDefault();

            if (projectIcsFileSettings == null)
            {
                throw new Exception("_MESSAGE_|CalendarExport_Error_IcsSettingsNotFound");
            }
            var parentDirectory = projectIcsFileSettings.IcsDirectoryProduct;

            if (parentDirectory == null)
            {
                throw new Exception("_MESSAGE_|CalendarExport_Error_IcsSettingsNotFound");
            }

            var result = new ResultViewData();

            foreach (var element in elements)
            {
                var icsFileName = GetCleanIcsFileName(element.Name);
                // The comparison is an exact, case-sensitive Equals against the name produced by
                // GetCleanIcsFileName, the same rule CreateOrUpdateIcsFileProduct uses to decide
                // between update and create.
                if (parentDirectory.FileProducts.Any(fp => fp.Name.Equals(icsFileName)))
                {
                    result.BooleanResult = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Loads each view data's entity as an IElement in input order, skipping ids the query
        /// cannot resolve.
        /// </summary>
        private List<IElement> GetContextElements(RiaSession session, IEnumerable<ViewData> inputViewDatas)
        {
            var elements = new List<IElement>();

            foreach (var inputViewData in inputViewDatas)
            {
                var element = EntityService.QueryEntity<IElement>(session, inputViewData.EntityId);
                if (element != null)
                {
                    elements.Add(element);
                }
            }

            return elements;
        }

        /// <summary>
        /// Dispatches by operation id; any id other than "IsAnyIcsFileProductExistant" throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "IsAnyIcsFileProductExistant")
            {
                result = IsAnyIcsFileProductExistant(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Returns a localizable message key with the file name appended, telling whether an
        /// existing file was overwritten or a new one created. Matching is by cleaned name, so
        /// elements whose names differ only in stripped characters write to the same file.
        /// </summary>
        public static string CreateOrUpdateIcsFileProduct(RiaSession session, string elementName, string rtfNote, DateTime elementCreationDate, DateTime startDate, DateTime endDate, IEnumerable<DatabaseUser> attendees, IEnumerable<IElement> attachments, DirectoryProduct parentDirectory)
        {
            string icsFileName = null;
            string icsFilePath = null;

            try
            {
                // The temporary path is assigned inside the try so the finally block can delete
                // the file even when creation or the copy into the FileProduct fails.
                icsFileName = GetCleanIcsFileName(elementName);
                icsFilePath = GetTempFilePath(icsFileName);

                CreateIcsFile(session, icsFilePath, elementName, rtfNote, elementCreationDate, startDate, endDate, attendees, attachments);

                // Only the first file with this exact name is updated when several exist.
                var fileToUpdate = parentDirectory.FileProducts.FirstOrDefault(fp => fp.Name.Equals(icsFileName));

                if (fileToUpdate != null)
                {
                    UpdateExistingFileProduct(session, fileToUpdate, icsFileName, icsFilePath);
                    return "_MESSAGE_|CalendarExport_Info_UpdatedFile|" + icsFileName;

                }
                else
                {
                    CreateFileProduct(session, icsFileName, icsFilePath, parentDirectory);
                    return "_MESSAGE_|CalendarExport_Info_CreatedFile|" + icsFileName;
                }
            }
            finally
            {
                // cleanup temp files
                if (!string.IsNullOrEmpty(icsFilePath) && File.Exists(icsFilePath))
                {
                    File.Delete(icsFilePath);
                }
            }
        }

        private static string GetCleanIcsFileName(string fileName)
        {
            // Splitting on the invalid characters and joining with nothing removes them; for
            // example "Q1/Q2" becomes "Q1Q2.ics". A null name throws here.
            return string.Join(string.Empty, fileName.Split(Path.GetInvalidFileNameChars())) + ".ics";
        }

        /// <summary>
        /// The temp path uses the cleaned name unchanged, so the file lands directly in the system
        /// temp folder.
        /// </summary>
        private static string GetTempFilePath(string icsFileName)
        {
            string myTemp = Path.GetTempPath();

            if (!Directory.Exists(myTemp))
            {
                Directory.CreateDirectory(myTemp);
            }

            return Path.Combine(myTemp, icsFileName);
        }

        private static void CreateIcsFile(RiaSession session, string icsFilePath, string elementName, string rtfNote, DateTime elementCreationDate, DateTime startDate, DateTime endDate, IEnumerable<DatabaseUser> attendees, IEnumerable<IElement> attachments)
        {
            List<string> attendeeMailAdresses = null;
            if (attendees != null)
            {
                // Attendees without an e-mail address are left out of the invitation list but
                // still appear by name in the description.
                attendeeMailAdresses = attendees.Where(ae => !string.IsNullOrEmpty(ae.EMail)).Select(ae => ae.EMail).ToList();
            }

            IList<MailAttachment> attachmentStreams = null;
            if (attachments != null)
            {
                attachmentStreams = GetAttachmentStreams(attachments);
            }

            string organizerMailAdress = GetOrganizerMailAdress(session);

            string eventDescription = GetEventDescription(rtfNote, elementCreationDate, attendees);

            // A false return from the save is turned into an exception carrying the element name,
            // so CreateOrUpdateIcsFileProduct never copies a missing or partial file.
            bool success = OutlookEmailService.TrySaveAsISC(icsFilePath, elementName, eventDescription, startDate,
                                                         endDate, organizerMailAdress, attendeeMailAdresses, attachmentStreams);

            if (!success)
            {
                throw new Exception("_MESSAGE_|CalendarExport_Error_CannotSaveAsIsp|" + elementName);
            }
        }

        /// <summary>
        /// Only FileProduct and Document attachments are kept; any other element type is skipped.
        /// Distinct removes repeated entries before streams are opened.
        /// </summary>
        private static IList<MailAttachment> GetAttachmentStreams(IEnumerable<IElement> attachments)
        {
            var attachmentStreams = new List<MailAttachment>();

            foreach (var attachment in attachments.Distinct())
            {
                var doumentInfo = attachment as FileProduct;
                if (doumentInfo != null)
                {
                    // The content is copied into a MemoryStream so it stays readable after the
                    // entity's file stream is disposed at the end of this block.
                    using (var fileStream = doumentInfo.GetContentFileStream(FileAccess.Read))
                    {
                        Stream copyStream = new MemoryStream();

                        fileStream.CopyTo(copyStream);

                        attachmentStreams.Add(new MailAttachment(doumentInfo.Name, copyStream));
                    }
                    continue;
                }

                var document = attachment as Document;
                if (document != null)
                {
                    using (var fileStream = document.GetContentFileStream(FileAccess.Read))
                    {
                        Stream copyStream = new MemoryStream();

                        fileStream.CopyTo(copyStream);

                        // Documents get their DataFormat appended to the name so the attachment
                        // carries a file extension.
                        attachmentStreams.Add(new MailAttachment(document.Name + document.DataFormat, copyStream));
                    }
                    continue;
                }
            }

            return attachmentStreams;
        }

        /// <summary>
        /// Picks the first non-empty of the endpoint's sender address, the current user's e-mail
        /// and a fixed fallback address, so the organizer is never empty.
        /// </summary>
        private static string GetOrganizerMailAdress(RiaSession session)
        {
            string organizerMailAdress = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.CurrentEndpoint.SenderMailAdress;

            if (string.IsNullOrEmpty(organizerMailAdress))
            {
                organizerMailAdress = session.GetDatabaseUser().EMail;
            }

            if (string.IsNullOrEmpty(organizerMailAdress))
            {
                organizerMailAdress = "noreply@sender.example";
            }

            return organizerMailAdress;
        }

        private static string GetEventDescription(string rtfNote, DateTime elementCreationDate, IEnumerable<DatabaseUser> attendees)
        {
            var eventDescriptionBuilder = new StringBuilder();
            // The creation date is formatted into the message key before localization; for example
            // 5 March 2024 becomes "05.03.2024".
            eventDescriptionBuilder.AppendLine(LocalizationManager.Instance.Localize("_MESSAGE_|CalendarExport_CreationDateHeading|" + elementCreationDate.ToString("dd.MM.yyyy")) as string);
            eventDescriptionBuilder.AppendLine(string.Empty);

            // The assigned-employees block appears only when an attendee list was passed; an empty
            // list still prints the heading.
            if (attendees != null)
            {
                eventDescriptionBuilder.AppendLine(LocalizationManager.Instance.Localize("_MESSAGE_|CalendarExport_AssignedEmployeesHeading") as string);
                foreach (DatabaseUser attendee in attendees)
                {
                    eventDescriptionBuilder.Append("● " + attendee.FullName);
                    if (!string.IsNullOrEmpty(attendee.EMail))
                    {
                        eventDescriptionBuilder.Append(" (" + attendee.EMail + ")");
                    }
                    eventDescriptionBuilder.AppendLine(string.Empty);
                }

                eventDescriptionBuilder.AppendLine(string.Empty);
            }

            // The RTF note is converted to plain text and placed after the headings.
            eventDescriptionBuilder.AppendLine(RtfConverter.GetRtfAsPlainText(rtfNote, false));

            return eventDescriptionBuilder.ToString();
        }

        /// <summary>
        /// The record is inserted and flushed first so the entity exists before its content stream
        /// is opened and filled from the temporary .ics file.
        /// </summary>
        private static void CreateFileProduct(RiaSession session, string icsFileName, string icsFilePath, DirectoryProduct parentDirectory)
        {
            FileProduct fileToInsert = InsertFileProduct(session, icsFileName, false, parentDirectory);

            using (Stream fileProductStream = fileToInsert.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                using (Stream directoryStream = File.OpenRead(icsFilePath))
                {
                    directoryStream.CopyTo(fileProductStream);
                }
                // Rewinding to 0 makes the MD5 cover the whole stored content;
                // BitConverter.ToString yields hyphen-separated hex pairs such as "0A-1B-…".
                fileProductStream.Position = 0;
                using (var md5 = MD5.Create())
                {
                    fileToInsert.Checksum = BitConverter.ToString(md5.ComputeHash(fileProductStream));
                }
                fileToInsert.FileSizeInBytes = fileProductStream.Length;
            }

            // DirectoryProduct is the aggregation root. Inserting the file is only possible, 
            // by adding it to the OwnedElements collection. The session saves files only
            // in their current location, but has no knowledge of parent directories.
            parentDirectory.AddItemToOwnedElements(fileToInsert);
        }

        /// <summary>
        /// Same flow as CreateFileProduct but takes the content from a caller-owned stream, which
        /// is read from its current position and not disposed, and lets InsertFileProduct adjust
        /// the name.
        /// </summary>
        public static FileProduct CreateFileProductWithNameCheck(RiaSession session, string icsFileName, Stream content, DirectoryProduct parentDirectory)
        {
            FileProduct fileToInsert = InsertFileProduct(session, icsFileName, true, parentDirectory);

            using (Stream fileProductStream = fileToInsert.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                content.CopyTo(fileProductStream);
                fileProductStream.Position = 0;
                using (var md5 = MD5.Create())
                {
                    fileToInsert.Checksum = BitConverter.ToString(md5.ComputeHash(fileProductStream));
                }
                fileToInsert.FileSizeInBytes = fileProductStream.Length;
            }

            // DirectoryProduct is the aggregation root. Inserting the file is only possible, 
            // by adding it to the OwnedElements collection. The session saves files only
            // in their current location, but has no knowledge of parent directories.
            parentDirectory.AddItemToOwnedElements(fileToInsert);
            return fileToInsert;
        }

        /// <summary>
        /// Creates and persists an empty FileProduct with the global FileProduct stereotype and its
        /// initial state; size and checksum start at 0 and empty and are filled in by the caller
        /// after the content is written.
        /// </summary>
        private static FileProduct InsertFileProduct(RiaSession session, string icsFileName, bool checkName, DirectoryProduct parentDirectory)
        {
            // One captured UTC instant keeps the creation, access and modification dates
            // identical.
            DateTime now = DateTime.UtcNow;
            IStereoType theStereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));
            IState stateForNew = theStereoType.GetContextStateMachine(session, session.GetContext()).GetInitialState();

            FileProduct fileToInsert = new FileProduct
            {
                Name = checkName ? DragDropService.GetFileProductNewName(parentDirectory, icsFileName) : icsFileName,
                StereoType = theStereoType,
                CurrentState = stateForNew,
                FileCreationDate = now,
                FileAccessDate = now,
                FileModificationDate = now,
                FileSizeInBytes = 0,
                Checksum = string.Empty
            };

            session.Save(fileToInsert);
            session.Flush();

            return fileToInsert;
        }

        /// <summary>
        /// Overwrites the content of an existing file from the temporary path, refreshes checksum
        /// and size, and stamps access and modification dates with local time before saving and
        /// flushing.
        /// </summary>
        private static void UpdateExistingFileProduct(RiaSession session, FileProduct fileProductToUpdate, string icsFileName, string icsFilePath)
        {
            using (Stream fileProductStream = fileProductToUpdate.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                using (Stream directoryStream = File.OpenRead(icsFilePath))
                {
                    directoryStream.CopyTo(fileProductStream);
                }
                fileProductStream.Position = 0;
                using (var md5 = MD5.Create())
                {
                    fileProductToUpdate.Checksum = BitConverter.ToString(md5.ComputeHash(fileProductStream));
                }
                fileProductToUpdate.FileSizeInBytes = fileProductStream.Length;
            }

            DateTime now = DateTime.Now;
            fileProductToUpdate.FileAccessDate = now;
            fileProductToUpdate.FileModificationDate = now;

            session.Save(fileProductToUpdate);
            session.Flush();
        }

        /// <summary>
        /// Public overload of the update that reads content from a caller-supplied stream instead
        /// of a temporary file; the stream is not disposed here.
        /// </summary>
        public static void UpdateExistingFileProduct(RiaSession session, FileProduct fileProductToUpdate, Stream content)
        {
            using (Stream fileProductStream = fileProductToUpdate.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                content.CopyTo(fileProductStream);
                fileProductStream.Position = 0;
                using (var md5 = MD5.Create())
                {
                    fileProductToUpdate.Checksum = BitConverter.ToString(md5.ComputeHash(fileProductStream));
                }
                fileProductToUpdate.FileSizeInBytes = fileProductStream.Length;
            }

            DateTime now = DateTime.Now;
            fileProductToUpdate.FileAccessDate = now;
            fileProductToUpdate.FileModificationDate = now;

            session.Save(fileProductToUpdate);
            session.Flush();
        }

	}
}
