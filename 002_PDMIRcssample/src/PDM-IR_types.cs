/*
 * Enums and structs that describe a PDM-IR module's settings, identity, status and call results,
 * all declared in one namespace for the sample program. MODULECONFIG gathers every setting in one
 * value, which the program fills with one getCurrentConfig call and then updates one field at a
 * time. MODULEINFO and MODULEINFOMarshal carry the same identity fields, but the marshal form
 * holds each text field as a fixed 16-element char array, the inline layout that ByValArray
 * marshalling expects. Because struct fields start at zero, a default MODULECONFIG reads as THIGH,
 * GATEMODE_INTERNAL, GATESHAPE_FIXEDWIDTH and HOLDOFFTYPE_EDGE.
 */
using System.Runtime.InteropServices;

namespace PDM_IR_cs_sample
{
    /// <summary>
    /// Used for each of the five counter status fields in MODULECONFIG.
    /// </summary>
    public enum COUNTERSTATUS
    {
        COUNTERSTATUS_OFF = 0,
        COUNTERSTATUS_ON = 1,
        COUNTERSTATUS_Continuous = 2,
    }

    public enum GATEMODE
    {
        GATEMODE_INTERNAL = 0,
        GATEMODE_EXTERNAL = 1,
    }

    public enum GATESHAPE
    {
        GATESHAPE_FIXEDWIDTH = 0,
        GATESHAPE_TRIGGERWIDTH = 1,
        GATESHAPE_FREERUNNING = 2,
    }

    /// <summary>
    /// Values are fixed by the device, not by declaration order.
    /// </summary>
    public enum HOLDOFFTYPE
    {
        HOLDOFFTYPE_LEVEL = 1,
        /// <summary>
        /// EDGE is the zero value, so a default-initialised holdOffLevel reads as EDGE.
        /// </summary>
        HOLDOFFTYPE_EDGE = 0,
    }

    /// <summary>
    /// Passed by ref to getCurrentConfig, so existing values stay in place unless that call
    /// overwrites them.
    /// </summary>
    public struct MODULECONFIG
    {
        /// <summary>
        /// The program prompts for this in millivolts, between 2000 and 8000.
        /// </summary>
        public ushort Amplitude;
        public TEMP_VALUES Temperature;
        public uint HoldOff;
        /// <summary>
        /// Typed as HOLDOFFTYPE, so it holds edge or level, not a numeric level.
        /// </summary>
        public HOLDOFFTYPE holdOffLevel;
        public GATEMODE GateMode;
        public GATESHAPE GateShape;
        public TREDGE TriggerEdge;
        public short TriggerInTh;
        public short AuxInTh;
        public TRFUNCT TriggerFunction;
        public uint Frequency;
        public uint Ton;
        public OUTMODE TtlOut;
        public OUTMODE NimOut;
        public byte DelayTriggerIn;
        public byte DelayTriggerInternal;
        public byte DelayAuxIn;
        public byte DelayGate;
        public byte DelayNimOut;
        public byte DelayTtlOut;
        public ushort CounterIntegrationTime;
        /// <summary>
        /// One status per counter source, each taking any of the three COUNTERSTATUS values.
        /// </summary>
        public COUNTERSTATUS CounterAvalancheStatus;
        public COUNTERSTATUS CounterValidGateStatus;
        public COUNTERSTATUS CounterAuxInStatus;
        public COUNTERSTATUS CounterTriggerInStatus;
        public COUNTERSTATUS CounterInternalTriggerStatus;
    }

    public struct MODULEINFO
    {
        public ushort SN;
        public SPAD_TYPE SpadType;
        public string SpadName;
        public string FpgaFwVer;
        public string FpgaHwVer;
        public string McuFwVer;
        public string McuHwVer;
    }

    /// <summary>
    /// Each array's SizeConst of 16 fixes how many elements are marshalled inline for that field.
    /// </summary>
    public struct MODULEINFOMarshal
    {
        public ushort SN;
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
    }

    public struct MODULESTATUS
    {
        public STATUSBITS moduleStatus;
        public STATUSBITS temperatureStatus;
        public STATUSBITS spadStatus;
        public STATUSBITS gateStatus;
        public StatusWarmUp warmup;
        /// <summary>
        /// Kept as a raw number rather than an enum.
        /// </summary>
        public uint ErrorStatus;
    }

    public enum OUTMODE
    {
        OUTMODE_TRIGGERGATE = 0,
        OUTMODE_PHOTONOUT = 1,
        OUTMODE_HOLDOFF = 2,
        OUTMODE_VALIDGATE = 3,
        OUTMODE_INTERNALTRIGGER = 4,
        OUTMODE_MODULESTATUS = 5,
    }

    /// <summary>
    /// RESULT_OK is the only success value; every other value is reported as a failure by
    /// manageDLLresult.
    /// </summary>
    public enum RESULT
    {
        RESULT_OK = 0,
        RESULT_DATA_OUT_LIMIT_HIGH = 1,
        RESULT_DATA_OUT_LIMIT_LOW = 2,
        RESULT_DATA_ERROR = 3,
        RESULT_ERROR_COMMUNICATION = 4,
        RESULT_DATA_NOTCOMPATIBLE = 5,
    }

    /// <summary>
    /// There is no zero member, so a default SpadType matches no named value.
    /// </summary>
    public enum SPAD_TYPE
    {
        TYPE_PLI1 = 1,
        TYPE_PLI2 = 2,
        TYPE_PELTARIA_FREE_25u = 3,
        TYPE_PELTARIA_FIBRE_SM_10u = 4,
        TYPE_PELTARIA_FIBRE_MM_25u = 5,
    }

    /// <summary>
    /// Shared by the four status fields in MODULESTATUS.
    /// </summary>
    public enum STATUSBITS
    {
        STATUSBITS_OFF = 0,
        STATUSBITS_ON = 1,
        STATUSBITS_Updating = 2,
        STATUSBITS_SafeValue = 3,
        STATUSBITS_ToBeUpdated = 4,
        STATUSBITS_Updated = 5,
    }

    public enum StatusWarmUp
    {
        StatusWarmUp_isWarmingUp = 0,
        StatusWarmUp_isSteadyState = 1,
    }

    public enum TEMP_VALUES
    {
        THIGH = 0,
        TMEDIUM = 1,
        TLOW = 2,
        TLOWEST = 3,
    }

    public enum TREDGE
    {
        TREDGE_LH = 0,
        TREDGE_HL = 1,
    }

    /// <summary>
    /// Values 0 to 23 follow value = 12 × (negated operator) + 3 × (polarity pair) + operator, with
    /// operator AND, OR, XOR as 0, 1, 2 and polarity pairs In/Aux, notIn/Aux, In/notAux,
    /// notIn/notAux as 0 to 3; for example, notIn_XNOR_notAux = 12 + 9 + 2 = 23.
    /// </summary>
    public enum TRFUNCT
    {
        In_AND_Aux = 0,
        In_OR_Aux = 1,
        In_XOR_Aux = 2,
        notIn_AND_Aux = 3,
        notIn_OR_Aux = 4,
        notIn_XOR_Aux = 5,
        In_AND_notAux = 6,
        In_OR_notAux = 7,
        In_XOR_notAux = 8,
        notIn_AND_notAux = 9,
        notIn_OR_notAux = 10,
        notIn_XOR_notAux = 11,
        In_NAND_Aux = 12,
        In_NOR_Aux = 13,
        In_XNOR_Aux = 14,
        notIn_NAND_Aux = 15,
        notIn_NOR_Aux = 16,
        notIn_XNOR_Aux = 17,
        In_NAND_notAux = 18,
        In_NOR_notAux = 19,
        In_XNOR_notAux = 20,
        notIn_NAND_notAux = 21,
        notIn_NOR_notAux = 22,
        notIn_XNOR_notAux = 23,
        /// <summary>
        /// only_IN and only_notIN are listed out of numeric order; only_notIN is 24 and only_IN is
        /// 25.
        /// </summary>
        only_IN = 25,
        only_notIN = 24,
    }
}
