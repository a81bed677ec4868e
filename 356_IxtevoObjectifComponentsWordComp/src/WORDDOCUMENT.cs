/*
 * Finds the folder holding this assembly and the path of the base template document beside it,
 * once when the type loads or again on each call.
 */
using System;
using System.Reflection;
using System.IO;

namespace Ixtevo.Objectif.Components.WordComponent.WordConstants
{
    public class WORDDOCUMENT
    {
        public static readonly string BASE_TEMPLATE_FILE_NAME = "WordDocumentAddin.BaseTemplate.docx";
        public static readonly string WORD_ADDIN_NAME = "WordDocumentAddin";
        public static readonly string WORD_COMPONENT_DIRECTORY = new FileInfo(typeof(WORDDOCUMENT).Assembly.Location).Directory.FullName;
        /// <summary>
        /// Must stay below the directory field, since static initializers run in textual order.
        /// </summary>
        public static readonly string BASE_TEMPLATE_FILE_FULL_NAME = Path.Combine(WORD_COMPONENT_DIRECTORY, BASE_TEMPLATE_FILE_NAME);

        public static string GetWorkComponentDirectory()
        {
            // LocalPath turns the CodeBase URI into a plain file path.
            var localPath = new Uri(Assembly.GetAssembly(typeof(WORDDOCUMENT)).CodeBase).LocalPath;
            return new FileInfo(localPath).Directory.FullName;
        }

        public static string GetBaseTemplateFileFullName()
        {
            return Path.Combine(GetWorkComponentDirectory(), BASE_TEMPLATE_FILE_NAME);
        }
    }
}
