/*
 * Declares TWAIN constants and a struct: command outcomes, capability identifiers, container
 * kinds, data groups, and the event record exchanged with a source. Scan in TWAINScanner passes
 * TwCap.Orientation and TwCap.ICompression to SetCapItems.
 */
using System;

namespace DormeVik.OMR.TWAIN
{
public enum TwainCommand
{
	Not = -1,
	Null,
	TransferReady,
	CloseRequest,
	CloseOk,
	DeviceEvent,
	Failure,
	Success,
	InfoNotSupported,
	CheckStatus
}

internal enum TwCap : short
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
    AutomaticDeskew = 0x1151
}

internal enum TwOn : short
{
    Array = 0x0003,
    Enum = 0x0004,
    One = 0x0005,
    Range = 0x0006,
    DontCare = -1
}

[Flags]
internal enum TwDG : short
{
    Control = 0x0001,
    Image = 0x0002,
    Audio = 0x0004,
}

/// <summary>
/// Sequential layout with 2-byte packing matches the packing TWAIN uses for its structures, so the
/// event record marshals field for field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=2)]
internal struct TwEvent
{
    public IntPtr EventPtr;
    public short Message;
}
}
