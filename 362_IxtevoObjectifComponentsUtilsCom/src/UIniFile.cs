/*
 * Loads an ini file into memory, answers lookups and writes changes back by regenerating the whole
 * file. The constructor parses the file into three parallel lists: section names, plus a key list
 * and a value list per section whose positions match. Every method that adds an entry appends to
 * the matching lists together, so indexes stay aligned. Writes change only the in-memory model
 * until UpdateFile rewrites the file in UTF-8. The static helpers build a fresh instance per call,
 * so each call re-reads the file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils
{
    /// <summary>
    /// Represents an ini file.
    /// </summary>
	public class UIniFile
	{
        #region methods

        /// <summary>
        /// Read a string value.
        /// </summary>
        /// <param name="iniFilePath">The path to the ini file.</param>
        /// <param name="section">The section of the requested value.</param>
        /// <param name="key">The key of the requested value.</param>
		public static string ReadValue(string iniFilePath, string section, string key)
		{
            UIniFile iniFile = new UIniFile(iniFilePath);
			// Each '=' in the key is replaced by "*3D", matching how WriteValue stores it, because
			// parsing splits a line at its first '='. For example, key "a=b" is looked up as
			// "a*3Db". A missing section or key yields an empty string.
			return iniFile.ReadString(section, key.Replace("=", "*3D"), string.Empty);
		}

		/// <summary>
        /// Writes a string value.
        /// </summary>
        /// <param name="iniFilePath">The path to the ini file.</param>
		/// <param name="section">The section of the value to write.</param>
        /// <param name="key">The key of the value to write.</param>
		/// <param name="value">The value to write.</param>
        public static void WriteValue(string iniFilePath, string section, string key, string value)
		{
            UIniFile iniFile = new UIniFile(iniFilePath);
			iniFile.WriteString(section, key.Replace("=", "*3D"), value);
            // Rewrites the whole file, so lines the parser dropped are lost, such as lines without
            // '=' or lines before the first section.
            iniFile.UpdateFile();
		}

        /// <summary>
        /// Test if a value exists.
        /// </summary>
        /// <param name="iniFilePath">The path to the ini file.</param>
        /// <param name="section">The section of the requested value.</param>
        /// <param name="key">The key of the requested value.</param>
		public static bool ValueExists(string iniFilePath, string section, string key)
		{
            UIniFile iniFile = new UIniFile(iniFilePath);
			return iniFile.ValueExists(section, key);
		}
		#endregion

		#region fields

		/// <summary>
		/// UpdateFile writes back to this same path.
		/// </summary>
		private string iniFilePath;
		/// <summary>
		/// sectionNames[i] owns sectionKeys[i] and sectionValues[i]. Within a section, keys[j]
		/// pairs with values[j].
		/// </summary>
		private List<string> sectionNames;
		private List<List<string>> sectionKeys;
		private List<List<string>> sectionValues;

		#endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UIniFile"/> class.
        /// </summary>
        /// <param name="iniFilePath">The path to the ini file.</param>
		public UIniFile(string iniFilePath)
		{
            this.iniFilePath = iniFilePath;

            string content = string.Empty;
            // A missing file leaves the content empty, so the instance starts with no sections and
            // the file is only created by UpdateFile.
            if (File.Exists(iniFilePath))
            {
                using (FileStream fs = File.Open(iniFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The encoding is guessed from the byte order mark before the reader is built;
                    // without a mark the platform default is used.
                    Encoding encoding = UEncoding.GuessEncodingFromFile(fs);
                    using (StreamReader reader = new StreamReader(fs, encoding))
                    {
                        content = reader.ReadToEnd();
                    }
                }
            }
			this.ParseContent(content);
		}
        #endregion

        #region operations

        private void ParseContent(string content)
		{
			sectionNames = new List<string>();
			sectionKeys = new List<List<string>>();
			sectionValues = new List<List<string>>();

			// Blank lines are dropped here, and whitespace-only lines are dropped after trimming
			// below.
			string[] lines = content.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

			// Stays -1 until the first header, so key lines before any section are ignored.
			int currentSectionIndex = -1;

			foreach (var line in lines)
			{
				string tmpLine = line.Trim();
				if (tmpLine.StartsWith("["))
				{
					// The name runs from after '[' to the first ']', so "[db] ; note" gives "db".
					// A header without ']' gives Substring a negative length, and Substring
					// throws.
					int endIndex = tmpLine.IndexOf(']');
					string sectionName = tmpLine.Substring(1, endIndex - 1);
					// A repeated header reopens the existing section instead of adding a second
					// one, so the keys of both headers merge.
					int currIndex = sectionNames.IndexOf(sectionName);
					if (currIndex < 0)
					{
						sectionNames.Add(sectionName);
						sectionKeys.Add(new List<string>());
						sectionValues.Add(new List<string>());

						currentSectionIndex = sectionNames.Count - 1;
					}
					else
					{
						currentSectionIndex = currIndex;
					}
				}
				else if (!string.IsNullOrEmpty(tmpLine))
				{
					if (currentSectionIndex > -1)
					{
						int startIndex = tmpLine.IndexOf('=');
						// The split is at the first '=', and a line starting with '=' is skipped.
						// Key and value are not trimmed, so "a = b" gives key "a " and value " b".
						if (startIndex > 0)
						{
							string key = tmpLine.Substring(0, startIndex);
							string value = string.Empty;
							if (tmpLine.Length > startIndex + 1)
							{
								value = tmpLine.Substring(startIndex + 1, tmpLine.Length - startIndex - 1);

							}
							// For a repeated key within a section the first value wins, and later
							// ones are discarded.
							if (sectionKeys[currentSectionIndex].IndexOf(key) < 0)
							{
								sectionKeys[currentSectionIndex].Add(key);
								sectionValues[currentSectionIndex].Add(value);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Update the ini file.
		/// </summary>
		public void UpdateFile()
		{
			string content = this.CreateContent();

            // FileMode.Create truncates an existing file, and FileShare.None keeps other openers
            // out during the write.
            using (FileStream fs = File.Open(iniFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                // Encoding.UTF8 writes a byte order mark, so the next load detects UTF-8.
                using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                {
                    writer.Write(content);
                    writer.Flush();
                }
            }
		}

        private string CreateContent()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sectionNames.Count; i++)
            {
                sb.AppendLine(string.Format("[{0}]", sectionNames[i]));
                for (int j = 0; j < sectionKeys[i].Count; j++)
                {
                    // A null value formats as empty text, giving "key=".
                    sb.AppendLine(string.Format("{0}={1}", sectionKeys[i][j], sectionValues[i][j]));
                }
                sb.AppendLine(); // new line as separator between sections
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes a string value for a given key in a given section.
        /// </summary>
        /// <param name="section">The section name.</param>
        /// <param name="key">The key of the string value.</param>
        /// <param name="value">The string value to write.</param>
		public void WriteString(string section, string key, string value)
		{
			// Null or empty section and key names are refused, so no nameless entry is ever
			// created.
			if (string.IsNullOrEmpty(section))
			{
				throw new ArgumentException("section must not be null or empty");
			}
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException("key must not be null or empty");
			}

			// List.IndexOf uses ordinal, case-sensitive string equality, so "Main" and "main" are
			// different sections.
			int sectionIndex = sectionNames.IndexOf(section);
			if (sectionIndex < 0)
			{
				// No section found
				sectionNames.Add(section);
				sectionKeys.Add(new List<string>());
				sectionValues.Add(new List<string>());

				sectionIndex = sectionNames.Count - 1;
			}

			int keyIndex = sectionKeys[sectionIndex].IndexOf(key);
			// A new key is appended to both lists together, which keeps the key and value
			// positions aligned.
			if (keyIndex < 0)
			{
				// No key found
				sectionKeys[sectionIndex].Add(key);
				sectionValues[sectionIndex].Add(value);
			}
			else
			{
				// Overwrite value
				sectionValues[sectionIndex][keyIndex] = value;
			}
		}

        /// <summary>
        /// Read a string value from ini file.
        /// </summary>
        /// <param name="section">The section where the value can be found.</param>
        /// <param name="key">The key of the value.</param>
        /// <param name="def">The default string value to return if the value could not be found.</param>
		public string ReadString(string section, string key, string def)
		{
			if (string.IsNullOrEmpty(section))
			{
				throw new ArgumentException("section must not be null or empty");
			}
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException("key must not be null or empty");
			}

			// Lookups are case-sensitive, and the caller's default is returned for an unknown
			// section or key.
			int sectionIndex = sectionNames.IndexOf(section);
			if (sectionIndex < 0)
			{
				return def;
			}

			int keyIndex = sectionKeys[sectionIndex].IndexOf(key);
			if (keyIndex < 0)
			{
				return def;
			}

			return sectionValues[sectionIndex][keyIndex];
		}

        /// <summary>
        /// Test if a value exists in the ini file.
        /// </summary> 
        /// <param name="section">The section of the requested value.</param>
        /// <param name="key">The key of the requested value.</param>
		public bool ValueExists(string section, string key)
		{
			// No argument checks are made here; an unknown or null section simply gives false.
			int sectionIndex = sectionNames.IndexOf(section);
			if (sectionIndex < 0)
			{
				return false;
			}

			int keyIndex = sectionKeys[sectionIndex].IndexOf(key);
			if (keyIndex < 0)
			{
				return false;
			}

			return true;
		}
		#endregion
    }

}
