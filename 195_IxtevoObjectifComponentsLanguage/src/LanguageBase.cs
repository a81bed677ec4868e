/*
 * Gives each language its name, display name and type by reading attributes from the runtime
 * subclass, and lazily builds a StringTemplate group on first use of TemplateLib. The template
 * file is looked up first in a Grammar folder beside the calling assembly, then as an embedded
 * resource of that assembly, and the resulting group is cached for later calls.
 * CalculateContentIndex turns a line and column position into an offset within a string.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Antlr3.ST;
using System;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Common base for all languages
    /// </summary>
    public class LanguageBase
    {
        /// <summary>
        /// Base file name shared by the disk path and the resource name, so one value selects the
        /// same template either way.
        /// </summary>
        private string TemplateLibName { get; set; }
        /// <summary>
        /// Null until the first TemplateLib read; after that the same group is returned without
        /// reading the file again.
        /// </summary>
        private StringTemplateGroup templateLib;

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="templateLibName"></param>
        protected LanguageBase(string templateLibName)
        {
            this.TemplateLibName = templateLibName;
        }

        /// <summary>
        /// Returns the languages name
        /// </summary>
        public string LanguageName
        {
            get
            {
                // GetType() yields the concrete subclass, and inherit=false means the attribute
                // counts only if declared on that most-derived class.
                LanguageNameAttribute languageNameAttribute = GetType().GetCustomAttributes(typeof(LanguageNameAttribute), false).FirstOrDefault() as LanguageNameAttribute;
                if (languageNameAttribute == null)
                    return null;
                return languageNameAttribute.Value;
            }
        }

        /// <summary>
        /// Returns the display name of the language
        /// </summary>
        public string LanguageDisplayName
        {
            get
            {
                LanguageNameAttribute languageNameAttribute = GetType().GetCustomAttributes(typeof(LanguageNameAttribute), false).FirstOrDefault() as LanguageNameAttribute;
                if (languageNameAttribute == null)
                    return null;
                return languageNameAttribute.DisplayValue;
            }
        }

        /// <summary>
        /// Returns the languages type
        /// </summary>
        public LanguageType LanguageType
        {
            get
            {
                // Unlike the two name properties, a missing attribute here throws instead of
                // returning null.
                LanguageTypeAttribute languageTypeAttribute = GetType().GetCustomAttributes(typeof(LanguageTypeAttribute), false).FirstOrDefault() as LanguageTypeAttribute;
                if (languageTypeAttribute == null)
                    throw new Exception("LanguageType cannot be resolved.");
                return languageTypeAttribute.Value;
            }
        }

        /// <summary>
        /// Returns StringTemplateGroup of language
        /// </summary>
        protected StringTemplateGroup TemplateLib
        {
            get
            {
                if (templateLib == null)
                {
                    // Both lookups below use the assembly of the code that called this getter, not
                    // necessarily the subclass's assembly.
                    Assembly callingAssembly = Assembly.GetCallingAssembly();
                    StreamReader reader;
                    // A file on disk wins, so placing a .stg in the Grammar folder takes
                    // precedence over the embedded copy.
                    if (!TryGetGrammarFileStreamReaderFromDisk(callingAssembly, out reader))
                        reader = GetGrammarFileStreamReaderFromResource(callingAssembly);

                    templateLib = new StringTemplateGroup(reader);
                }
                return templateLib;
            }
        }

        private bool TryGetGrammarFileStreamReaderFromDisk(Assembly assembly, out StreamReader reader)
        {
            // For example, TemplateLibName "X" with the assembly in C:\app gives
            // C:\app\Grammar\X.stg.
            string fileLocation = Path.GetDirectoryName(assembly.Location) +
                "\\Grammar\\" + TemplateLibName + ".stg";
            if (File.Exists(fileLocation))
            {
                reader = File.OpenText(fileLocation);
                return true;
            }
            else
            {
                reader = null;
                return false;
            }
        }

        private StreamReader GetGrammarFileStreamReaderFromResource(Assembly assembly)
        {
            // Uses the subclass namespace, so namespace N and name X give the resource
            // "N.Grammar.X.stg".
            string resourceName = String.Format("{0}.Grammar.{1}.stg", GetType().Namespace, TemplateLibName);
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
                throw new Exception(String.Format("Resource {0} was not found.", resourceName));
            return new StreamReader(stream);
        }

        /// <summary>
        /// Calculates the index of a character in the content.
        /// </summary>
        /// <param name="content">The content search in.</param>
        /// <param name="line">The line/row of the character.</param>
        /// <param name="charPositionInLine">The column of the character.</param>
        /// <returns>The calculated zero-based index of the character.</returns>
        protected int CalculateContentIndex(string content, int line, int charPositionInLine)
        {
            string[] lines = content.Split('\n');
            int index = 0;
            for (int i = 0; i < line - 1; i++)
            {
                index += lines[i].Length + 1;
            }
            return index + charPositionInLine;
        }
    }
}
