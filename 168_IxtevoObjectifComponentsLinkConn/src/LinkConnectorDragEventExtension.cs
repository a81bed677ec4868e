using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices
{
	/// <summary>
	/// Adds link files to drag data so dragged artefacts can be dropped as files and removes those
	/// temporary files once the drag ends.
	/// </summary>
	public class LinkConnectorDragEventExtension : IDragEventExtension, IViewModelExtension
    {
		public Dictionary<string, object> GetExtendedDragDataObjects(IEnumerable<ViewModel> dragViewModels)
		{
			List<string> filePathNames = new List<string>();

            foreach (ProductlineLink productlineLink in LinkCreatorService.GetProductlineLinks(dragViewModels))
            {
				// filter the file name from possibly restricted characters
				string filteredFileName = null;
				if (!string.IsNullOrEmpty(productlineLink.ReferencedElementName))
				{
					// Removes characters that file names may not contain and turns tabs into
					// spaces, then keeps at most 50 characters.
					filteredFileName = Regex.Replace(productlineLink.ReferencedElementName, @"[\\/:*?""<>|]", string.Empty);
					filteredFileName = filteredFileName.Replace('\t', ' ');
					// limit the name length
					if (filteredFileName.Length > 50)
						filteredFileName = filteredFileName.Remove(50);
				}

				// create a file name for the temp directory
				var fileExtension = LinkFileInfo.GetFileExtension();
				// With no element name the file is named by the extension alone; a number is
				// appended when a path is already used in this drag.
				var baseFilePathName = System.IO.Path.GetTempPath() + filteredFileName;
				var filePathName = baseFilePathName + fileExtension;
				for (int i = 2; filePathNames.Contains(filePathName, StringComparer.OrdinalIgnoreCase); i++)
					filePathName = baseFilePathName + " (" + i + ")" + fileExtension;

				// create the ProductlineLink
				XElement xElement = null;
				if (productlineLink.TryCreateXElement(out xElement))
				{
					xElement.Save(filePathName);
					filePathNames.Add(filePathName);
				}
			}

			var dataObjects = new Dictionary<string, object>();
			// The FileDrop entry is added only when at least one file was written.
			if (filePathNames.Any())
				dataObjects.Add(DataFormats.FileDrop, filePathNames.ToArray());

			return dataObjects;
		}

		public void CleanUpExtendedDragDataObjects(DataObject dataObject)
		{
			var dragFileList = dataObject.GetFileDropList();
			var userTempDir = NormalizePath(System.IO.Path.GetTempPath());
            foreach (var dragFile in dragFileList)
			{
				FileInfo dragFileInfo = new FileInfo(dragFile);
				// ensure that the file is a created ProductlineLink and located in the user temp directory
				if (dragFileInfo.Exists && NormalizePath(dragFileInfo.Directory.FullName) == userTempDir)
				{
					try
					{
						dragFileInfo.Delete();
					}
					catch
					{
						// it is OK to ignore any failures when deleting a temporary file. 
						// This is a recommended approach in Microsoft as described in:
						// https://msdn.microsoft.com/en-us/library/system.io.file.gettempfilename(v=vs.110).aspx
					}
				}
			}
		}

		private string NormalizePath(string path)
        {
            // Case-insensitive comparison with trailing separators removed, so "C:\Temp\" and
            // "c:\temp" compare equal.
            return System.IO.Path.GetFullPath(new Uri(path).LocalPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar).ToUpperInvariant();
        }
	}
}
