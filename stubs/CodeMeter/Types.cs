// Stand-in for the CodeMeter .NET API (WibuCmNET): the data and option types its callers name.
// They only carry values; the refusing Api never fills them.
using System;

namespace CodeMeter
{
    /// <summary>Handle of an open access; the stand-in never hands one out.</summary>
    public class HCMSysEntry
    {
    }

    /// <summary>Option of the access call itself.</summary>
    public enum CmAccessOption : uint
    {
        None = 0
    }

    /// <summary>What to open: a licence (firm and product code) or one container.</summary>
    public class CmAccess
    {
        [Flags]
        public enum Option : uint
        {
            None = 0
        }

        public Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public CmBoxInfo BoxInfo { get; set; }
    }

    /// <summary>Extended access description, naming the container by mask and serial.</summary>
    public class CmAccess2
    {
        public CmAccess.Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint FeatureCode { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
    }

    /// <summary>One container the runtime sees.</summary>
    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
    }

    /// <summary>A container created or updated by a licence update.</summary>
    public class CmFas
    {
        public ushort Mask { get; set; }
        public uint Serial { get; set; }
        public uint FirmCode { get; set; }
    }

    /// <summary>The first licence information of a container.</summary>
    public class CmActLicenseInfo
    {
        public uint FirmCode { get; set; }
        public string ProductName { get; set; }
    }

    /// <summary>A point in time as the runtime reports it.</summary>
    public class CmTime
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public uint SecondsSince01_01_2000 { get; set; }
    }

    /// <summary>One product entry of a container.</summary>
    public class CmBoxEntry2
    {
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public CmTime ExpirationTime { get; set; }
    }

    /// <summary>One data entry of a product entry; Ctrl holds its kind.</summary>
    public class CmEntryData
    {
        public uint Ctrl { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>A usage period entry.</summary>
    public class CmUsagePeriod
    {
        public uint Period { get; set; }
        public CmTime StartTime { get; set; } = new CmTime();

        /// <summary>Reads period and start from an entry: its first four bytes are the period in
        /// seconds, the next four the start in seconds since 1 January 2000 (0: not started).</summary>
        public void ReadFrom(CmEntryData entry)
        {
            byte[] data = entry?.Data ?? new byte[0];
            Period = data.Length >= 4 ? BitConverter.ToUInt32(data, 0) : 0;
            uint start = data.Length >= 8 ? BitConverter.ToUInt32(data, 4) : 0;
            DateTime time = new DateTime(2000, 1, 1).AddSeconds(start);
            StartTime = new CmTime
            {
                Year = time.Year, Month = time.Month, Day = time.Day,
                Hours = time.Hour, Minutes = time.Minute, Seconds = time.Second,
                SecondsSince01_01_2000 = start
            };
        }
    }

    /// <summary>Kinds of entry data.</summary>
    [Flags]
    public enum GlobalEntryOption2 : uint
    {
        None = 0
    }

    /// <summary>Conversions between entry kinds and their raw bits.</summary>
    public static class CmConvert
    {
        public static uint Cast(GlobalEntryOption2 option)
        {
            return (uint)option;
        }

        public static GlobalEntryOption2 ToGlobalEntryOption2(uint value)
        {
            return (GlobalEntryOption2)value;
        }
    }

    public enum CmGetInfoOption : uint
    {
        None = 0
    }

    public enum CmGetBoxesOption : uint
    {
        None = 0
    }

    public enum CmGetBoxContentsOption : uint
    {
        None = 0
    }

    public enum CmExecuteRemoteUpdateOption : uint
    {
        None = 0
    }

    public enum CmGetRemoteContextOption : uint
    {
        None = 0
    }

    /// <summary>Error codes of the runtime that the stand-in reports.</summary>
    public enum CmError : uint
    {
        Ok = 0,
        InvalidHandle = 1,
        NoLicense = 2,
        NoContainer = 3
    }
}
