/*
 * Declares TWAIN protocol constants as enums and an event struct with a fixed, packed layout for
 * passing to native code.
 */
using System;
using System.Runtime.InteropServices;
using DTI.ImageMan.Twain;


namespace DormeVik.OMR.TWAIN
{
    public enum TwainCommand
    {
        /// <summary>
        /// Not is -1 and sits outside the other codes, which run from 0 to 8.
        /// </summary>
        Not = -1,
        Null = 0,
        TransferReady = 1,
        CloseRequest = 2,
        CloseOk = 3,
        DeviceEvent = 4,
        Failure = 5,
        Success = 6,
        InfoNotSupported = 7,
        CheckStatus = 8
    }

    #region Enumeration Structs

    /// <summary>
    /// Defines the operation that a capability supports.
    /// </summary>
    enum TwOn : short
    {
        Array = 3,
        Enum = 4,
        One = 5,
        Range = 6,
        /// <summary>
        /// DontCare is the only negative value here.
        /// </summary>
        DontCare = -1,
    }
    #endregion Enumeration Structs

    /// <summary>
    /// Each data group is a single bit, so groups can be combined; for example, Control | Image is
    /// 3.
    /// </summary>
    [Flags]
    internal enum TwDG : short
    {
        Control = 0x0001,
        Image = 0x0002,
        Audio = 0x0004,
    }

    /// <summary>
    /// The capability codes fit the enum's short underlying type, so they map one to one onto
    /// 16-bit fields.
    /// </summary>
    enum TwCap : short
    {
        XferCount = 0x0001,
        ICompression = 0x0100,
        IPixelType = 0x0101,
        IUnits = 0x0102,
        IXferMech = 0x0103,
        FeedEnabled = 0x1002,
        PaperDetectable = 0x100D,
        UIControllable = 0x100E,
        Duplex = 0x1012,
        DuplexEnabled = 0x1013,
        SupportedSizes = 0x1122,
        Orientation = 0x1110,
        Overscan = 0x1149,
        AutomaticBorderDetection = 0x1150,
        AutomaticDeskew = 0x1151,
    }

    /// <summary>
    /// Contains the parameters of an event that needs to be processed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    struct TwEvent
    {
        /// <summary>
        /// Sequential layout with Pack = 2 puts Message right after the pointer, so the struct
        /// takes 10 bytes in a 64-bit process and 6 bytes in a 32-bit one.
        /// </summary>
        public IntPtr EventPtr;
        public short Message;
    }
}
