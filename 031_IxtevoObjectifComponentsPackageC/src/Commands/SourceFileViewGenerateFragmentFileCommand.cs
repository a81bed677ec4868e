/*
 * Source file command at position 1100 whose Execute is empty; CreateFragmentXML builds the text
 * of a WiX fragment document named after the source file. The fragment holds two DirectoryRef
 * elements, for INSTALLDIR and TARGETDIR. Each carries only XML comments showing where
 * directories, components and features go, and the returned string carries a windows-1252 encoding
 * declaration.
 */
using System.IO;
using System.Xml;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SourceFileViewGenerateFragmentFileCommand : ViewModelCommand<SourceFileViewModel>
	{
		public override void Execute(SourceFileViewModel contextViewModel, object contextView)
		{
		}

		private string CreateFragmentXML(SourceFileViewModel contextViewModel)
		{
			StringWriter sw = new StringWriter();
			// Writing to a StringWriter makes the XML declaration state utf-16, which the final
			// Replace rewrites.
			XmlTextWriter xw = new XmlTextWriter(sw);
			xw.Formatting = Formatting.Indented;

			xw.WriteStartDocument();
			xw.WriteStartElement("Wix");
			xw.WriteAttributeString("xmlns", "http://schemas.microsoft.com/wix/2006/wi");

			xw.WriteStartElement("Fragment");
			// The fragment Id is the source file's Name, written unchanged.
			xw.WriteAttributeString("Id", contextViewModel.Name);

			xw.WriteStartElement("DirectoryRef");
			xw.WriteAttributeString("Id", "INSTALLDIR");
			xw.WriteComment("Add addditional directories/components here for the choosen install path");
			xw.WriteComment("<Directory Id=\"MYID\" Name=\"SubFolderName\"> " + "\r\n\t\t\t" +
			                   "<Component Id=\"MYCOMPONENTID\" Guid=\"MYGUID-0509-4635-9598-4929f9026c6e\">" + "\r\n\t\t\t\t"
			                 + "<File Id=\"MYFILEID\" Name=\"FILENAME\" DiskId=\"1\" Source=\"FILEPATH\" KeyPath=\"yes\" />"
			                + "\r\n\t\t\t" + "</Component>" + "\r\n\t\t" + "</Directory>");
			xw.WriteEndElement(); // DirectoryRef INSTALLDIR

			xw.WriteStartElement("DirectoryRef");
			xw.WriteAttributeString("Id", "TARGETDIR");
			xw.WriteComment("Add addditional directories/components here for a custom path");
			xw.WriteComment("System Folder Names: http://msdn.microsoft.com/en-us/library/aa372057.aspx");
			xw.WriteEndElement(); // DirectoryRef TARGETDIR

			xw.WriteComment("Add addditional Features here");
			xw.WriteComment("<Feature Id=\"ID\" Title=\"TITLE\" Description=\"DESCRIPTION\" Level=\"1\">" + "\r\n\t\t"
							+ "<ComponentRef Id=\"MYCOMPONENTID\" />" + "\r\n\t" + "</Feature>");

			xw.WriteEndElement(); // Fragment

			xw.WriteEndElement(); // Wix
			xw.WriteEndDocument();

			// Only the declaration text changes and the returned string is not re-encoded, so it
			// has to be written out with the windows-1252 code page for the header to match the
			// bytes.
			return sw.ToString().Replace("encoding=\"utf-16\"", "encoding=\"windows-1252\"");
		}
	}
}
