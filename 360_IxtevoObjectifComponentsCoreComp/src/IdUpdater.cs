/*
 * Rewrites references of the form "Table_ID= 123" inside setting values and parameter strings,
 * asking a caller-supplied callback for each reference's new id. Whole setting values go straight
 * to GetNewPID. Parameter strings are first scanned by ExtractPIDs for every reference, and each
 * is mapped through GetNewPID. Only the references whose text changes are then replaced, in one
 * regex pass. Rebuilt references take the "Table_ID= id" form, except a "PropertyType_ID" written
 * without '='.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public static class IdUpdater
    {
        /// <summary>
        /// Receives the table name and the old id and returns the id to use; returning the old id
        /// leaves that reference as it was.
        /// </summary>
        public delegate long GetNewEntityId(string tableName, long oldId);
        public static string UpdateProjectSettingValue(string projectSettingValue, GetNewEntityId getNewEntityId)
        {
            if (string.IsNullOrEmpty(projectSettingValue))
                return projectSettingValue;
            
            // Only a value that is nothing but one reference is rewritten; a value with any other
            // text is returned unchanged.
            if (Regex.IsMatch(projectSettingValue, "^[a-zA-Z_]*_ID= [0-9]*$"))
            {
                return GetNewPID(projectSettingValue, getNewEntityId);
            }
            
            return projectSettingValue;
        }

        public static string UpdateParameterString(string parameterString, GetNewEntityId getNewEntityId)
        {
            var output = parameterString;
            if (string.IsNullOrEmpty(output))
                return output;
            
            IList<string> extractedPIDs = ExtractPIDs(output);
            if (extractedPIDs.Count == 0)
                return output;

            // Keyed by the old reference text, so a reference repeated in the string is stored
            // once with the same new text.
            var newPIDs = new Dictionary<string, string>();
            foreach (var extractedPID in extractedPIDs)
            {
                var newPID = GetNewPID(extractedPID, getNewEntityId);
                if (newPID != extractedPID)
                {
                    // Every occurrence of a whole reference is rewritten in a single pass below,
                    // so repeated references are handled together.
                    newPIDs[extractedPID] = newPID;
                }
            }

            if (newPIDs.Count > 0)
            {
                var keys = new List<string>(newPIDs.Keys);
                // Longest keys come first so the alternation prefers the fuller reference where
                // two keys share a start.
                keys.Sort((a, b) => b.Length.CompareTo(a.Length));
                // The lookbehind stops a match inside a longer table name, so "Element_ID= 5" is
                // not matched within "SubElement_ID= 5". The lookahead stops a match on a shorter
                // id, so "A_ID= 4" is not matched within "A_ID= 42". Because replaced text is not
                // scanned again, a 5→7 mapping and a 7→9 mapping do not chain.
                var pattern = "(?<![\\p{L}_])(?:" + string.Join("|", keys.ConvertAll(k => Regex.Escape(k))) + ")(?!\\p{N})";
                // Each match is the literal text of one key, so the dictionary lookup always finds
                // it.
                output = Regex.Replace(output, pattern, m => newPIDs[m.Value]);
            }

            return output;
        }

        private static IList<string> ExtractPIDs(string parameterString)
        {
            IList<string> pids = new List<string>();

            // Each "_ID" found restarts the search three characters later, so every occurrence is
            // checked once.
            for (int index = parameterString.IndexOf("_ID", 0); index >= 0; index = parameterString.IndexOf("_ID", index + 3))
            {
                int firstChar = 0;
                int lastChar = -1;
                bool foundNumber;

                //find first char of PID
                for (int i = index; i >= 0; i--)
                {
                    char currentChar = parameterString[i];
                    if (char.IsLetter(currentChar) == false && currentChar != '_')
                    {
                        break;
                    }

                    firstChar = i;
                }

                //move to next char after ID
                foundNumber = false;
                // Skips '=' and whitespace after "_ID" and stops on the first other character; if
                // "_ID" ends the string, lastChar stays -1 and the occurrence is skipped.
                for (int i = index + 3; i < parameterString.Length; i++)
                {
                    lastChar = i;
                    char currentChar = parameterString[i];
                    if (currentChar != '=' && currentChar.ToString().Trim() != string.Empty)
                    {
                        break;
                    }
                }

                if (lastChar < 0)
                    continue;

                //now find the last number after PID
                for (int i = lastChar; i <= parameterString.Length; i++)
                {
                    lastChar = i;
                    if (i == parameterString.Length || char.IsNumber(parameterString[i]) == false)
                        break;

                    foundNumber = true;
                }
                
                // A "_ID" with no digits after it, such as a plain word, is not a reference.
                if (foundNumber)
                {
                    pids.Add(parameterString.Substring(firstChar, lastChar - firstChar));
                }
            }
            return pids;
        }

        private static string GetNewPID(string oldPID, GetNewEntityId getNewEntityId)
        {
            var oldPIDExtended = oldPID;

            // add a space if the original string are missing one.
            bool addSpace = false;
            // Inserts "= " when "PropertyType_ID" is not followed by '=', so the id parsing below
            // works on the same shape as other references.
            if (!oldPIDExtended.StartsWith("PropertyType_ID=") &&
                 oldPIDExtended.StartsWith("PropertyType_ID"))
            {
                oldPIDExtended = oldPIDExtended.Replace("PropertyType_ID", "PropertyType_ID= ");
                addSpace = true;
            }

            int idIndex = oldPIDExtended.LastIndexOf("_ID");
            // The text before the last "_ID" is the table name and the digits after the '=' and
            // whitespace are the id: "Element_ID= 42" gives "Element" and 42.
            string tableName = oldPIDExtended.Substring(0, idIndex);
            long oldId = long.Parse(oldPIDExtended.Substring(idIndex + 3).Replace("=", string.Empty).Trim());
            long newId = getNewEntityId(tableName, oldId);
            if (newId != oldId)
            {
                // The compact form without '=' is kept for references that arrived without it,
                // e.g. "PropertyType_ID7".
                if (addSpace)
                    return $"{tableName}_ID{newId}";
                
                return BuildInStepPID(newId.ToString(), tableName);
            }

            // An unchanged id returns the original text, which lets callers detect "no change" by
            // comparing strings.
            return oldPID;

        }

        private static string BuildInStepPID(string id, string entityName)
        {
            return entityName + "_ID= " + id;
        }
    }
}
