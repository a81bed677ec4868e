/*
 * Maps an error code passed to ShowMessage either to a thrown LicenseException with a fixed
 * message or to a DialogResult returned to the caller. It shows no dialog and never reads the
 * parameters dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace LicenseUserJalvonor
{
    public class UserMessage
    {
        public void StartupMessage(string copyProtectionSystem)
        {
        }

        public DialogResult ShowMessage(int axProtectorErrorCode, Dictionary<string, object> parameters)
        {
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;
            // Codes 0, 100000, 100009 and 100011 throw, so the caller gets no DialogResult for
            // them. Codes 100001, 100002, 100006 and 100007 return OK, and every other code,
            // negatives included, returns Cancel.
            switch (axProtectorErrorCode)
            {
                case 0:
                    throw new LicenseException("Keine Lizenz gefunden.");
                case 100000:
                    throw new LicenseException("CodeMeter Version is too old.");
                case 100001:
                    return DialogResult.OK;
                case 100002:
                    return DialogResult.OK;
                case 100004:
                    return DialogResult.Cancel;
                case 100006:
                case 100007:
                    return DialogResult.OK;
                case 100008:
                    return DialogResult.Cancel;
                case 100009:
                    throw new LicenseException("CodeMeter raised a System Time Difference Error.");
                case 100011:
                    throw new LicenseException("CodeMeter raised a Runtime Check Error.");
                // 100013 shares the default branch, so it returns Cancel just like any unlisted
                // code.
                case 100013:
                default:
                    {
                        return DialogResult.Cancel;
                    }
            }
        }
    }
}
