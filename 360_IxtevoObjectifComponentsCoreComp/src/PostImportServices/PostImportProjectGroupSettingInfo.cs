/*
 * Splits a project group setting string of the form "cuid,uuid,ouid" into its three parts and
 * flags whether all are present. GetSettingKey builds the same comma-joined form from an element
 * or three Guids, so settings can be matched against elements.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    using System;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    public class PostImportProjectGroupSettingInfo
    {
        public PostImportProjectGroupSettingInfo(string projectGroupSetting)
        {
            // SettingKey is kept even for invalid input; the parts stay null and IsValid stays
            // false.
            this.SettingKey = projectGroupSetting;

            if (string.IsNullOrWhiteSpace(projectGroupSetting))
            {
                // Invalid 
                return;
            }

            string[] parts = projectGroupSetting.Split(',');
            // For example, "a,b" and "a,b,c,d" are rejected, while "a,,c" gets through here but
            // fails the blank check below.
            if (parts.Length != 3)
            {
                // Invalid 
                return;
            }

            this.Cuid = parts[0];
            this.Uuid = parts[1];
            this.Ouid = parts[2];
            this.IsValid = !string.IsNullOrWhiteSpace(this.Cuid) && !string.IsNullOrWhiteSpace(this.Uuid) && !string.IsNullOrWhiteSpace(this.Ouid);
        }

        public string SettingKey { get; private set; }

        public string Cuid { get; private set; }

        public string Uuid { get; private set; }

        public string Ouid { get; private set; }

        public bool IsValid { get; private set; }

        public string GetSettingKey(IElement contextElement)
        {
            return this.GetSettingKey(contextElement.Cuid, contextElement.Uuid, contextElement.Ouid);
        }

        public string GetSettingKey(Guid cuid, Guid uuid, Guid ouid)
        {
            // Each Guid is written in its default hyphenated form, giving a key such as three such
            // strings joined by commas with no spaces.
            return string.Format("{0},{1},{2}", cuid, uuid, ouid);
        }
    }
}
