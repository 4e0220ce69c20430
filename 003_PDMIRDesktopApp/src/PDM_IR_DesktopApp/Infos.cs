using System;
using System.Runtime.InteropServices;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Only OFF and ON have written values. The rest take 2 to 5 from their position, so inserting
    /// a member renumbers every later one.
    /// </summary>
    public enum STATUSBITS
    {
        STATUSBITS_OFF,         //!< 0
        STATUSBITS_ON,          //!< 1
        STATUSBITS_Updating,
        STATUSBITS_SafeValue,
        STATUSBITS_ToBeUpdated,
        STATUSBITS_Updated,
    }

    public enum StatusWarmUp
    {
        StatusWarmUp_isWarmingUp = 0,
        StatusWarmUp_isSteadyState = 1,
    }

    public struct MODULESTATUS
    {
        public STATUSBITS moduleStatus;
        public STATUSBITS temperatureStatus;
        public STATUSBITS spadStatus;
        public STATUSBITS gateStatus;
        public StatusWarmUp warmup;
        public UInt32 ErrorStatus;
    }


    /// <summary>
    /// The delays are single bytes, so each holds 0 to 255. Temperature holds a TEMP_VALUES level,
    /// not degrees.
    /// </summary>
    public struct MODULECONFIG
    {
        //! The spad amplitude (i.e. bias), in millivolt
        public UInt16 Amplitude;

        //! The spad temperature, levels 0 - 3
        public TEMP_VALUES Temperature;

        //! The holdoff value
        public UInt32 HoldOff;

        //! The holdoff threshold type
        public HOLDOFFTYPE holdOffLevel;

        //! The gate mode - whether internal or external
        public GATEMODE GateMode;

        //! The gate shape
        public GATESHAPE GateShape;

        //! The trigger edge
        public TREDGE TriggerEdge;

        //! The trigger input threshold, in mV
        public Int16 TriggerInTh;

        //! The aux input threshold, in mV
        public Int16 AuxInTh;

        //! The trigger function to be applied
        public TRFUNCT TriggerFunction;

        //! The internal trigger frequency, in Hz
        public UInt32 Frequency;

        //! The gate width, in picoseconds
        public UInt32 Ton;

        //! The Ttl out mode
        public OUTMODE TtlOut;

        //! The NIM out mode
        public OUTMODE NimOut;

        //! The trigger input delay, in picoseconds
        public Byte DelayTriggerIn;

        //! The internal trigger delay, in picoseconds
        public Byte DelayTriggerInternal;

        //! The aux input delay, in picoseconds
        public Byte DelayAuxIn;

        //! The gate delay
        public Byte DelayGate;

        //! The NIMOut delay
        public Byte DelayNimOut;

        //! The TTLout delay
        public Byte DelayTtlOut;

        //! The integration time of the counters, in millisecond
        public UInt16 CounterIntegrationTime;

        //! Whether the Avalanche counter is active
        public COUNTERSTATUS CounterAvalancheStatus;

        //! Whether the ValidGate counter is active (i.e. turned on or
        //! continuous)
        public COUNTERSTATUS CounterValidGateStatus;

        //! Whether the Aux counter is active (i.e. turned on or continuous)
        public COUNTERSTATUS CounterAuxInStatus;

        //! Whether the Trigger counter is active (i.e. turned on or
        //! continuous)
        public COUNTERSTATUS CounterTriggerInStatus;

        //! Whether the InternalTrigger counter is active (i.e. turned on or
        //! continuous)
        public COUNTERSTATUS CounterInternalTriggerStatus;
    }

    //! Simple struct to have SpadType and SpadName strings together
    public struct MODULEINFO
    {
        /// <summary>
        /// Holds the same fields in the same order as MODULEINFOMarshal, with the fixed 16-char
        /// arrays held as strings.
        /// </summary>
        public UInt16 SN;

        public SPAD_TYPE SpadType;

        public string SpadName;

        public string FpgaFwVer;

        public string FpgaHwVer;

        public string McuFwVer;

        public string McuHwVer;
    };

    /// <summary>
    /// Field order and sizes must match the native structure. CharSet.Ansi makes each char one
    /// byte, so each text field takes 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MODULEINFOMarshal
    {
        public UInt16    SN;
        /// <summary>
        /// With default packing, 2 padding bytes follow SN, so this 4-byte enum sits at offset 4.
        /// The texts then start at 8, 24, 40, 56 and 72, for 88 bytes in all.
        /// </summary>
        public SPAD_TYPE SpadType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] SpadName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] FpgaFwVer;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] FpgaHwVer;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] McuFwVer;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] McuHwVer;
    };


}
