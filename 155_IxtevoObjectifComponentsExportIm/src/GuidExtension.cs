/*
 * Formats a Guid for XMI using Guid.ToString's default 36-character hyphenated form.
 */
using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class GuidExtension
    {
        public static string ToXMIString(this Guid guid)
        {
            return guid.ToString();
        }
    }
}
