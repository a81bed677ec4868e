/*
 * Builds a ZIP archive with UTF-8 entry names in memory and writes it to the path given to the
 * constructor only on Save. Dispose saves and then releases the archive.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public class ZipWriter : IDisposable
    {
        private readonly ZipFile _zip;
        private readonly string _zipPath;

        public ZipWriter(string filePath)
        {
            _zip = new ZipFile(Encoding.UTF8);
            _zipPath = filePath;
        }

        public void AddFile(string filePath, Stream content)
        {
            _zip.AddEntry(filePath, content);
        }

        /// <summary>
        /// Each call writes the whole archive to disk again.
        /// </summary>
        public void AddFileAndSave(String filePath, Stream content)
        {
            _zip.AddEntry(filePath, content);
            Save();
        }

        public void AddDirectory(string directoryPath)
        {
            _zip.AddDirectoryByName(directoryPath);
        }

        public void Save()
        {
            _zip.Save(_zipPath);
        }

        /// <summary>
        /// Runs without saving, unlike Dispose.
        /// </summary>
        ~ZipWriter()
        {
            _zip.Dispose();
        }

        /// <summary>
        /// Saves unconditionally, so disposing always writes the file, even when nothing was added.
        /// </summary>
        public void Dispose()
        {
            Save();
            this._zip.Dispose();
        }
    }
}
