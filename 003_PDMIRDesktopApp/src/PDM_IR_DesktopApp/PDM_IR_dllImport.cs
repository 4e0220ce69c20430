/*
 * Gives VisualPDM-IR one instance method per PDM-IR.dll function; almost all forward their
 * arguments to the P/Invoke declaration of the same name in the nested NativeMethods class and
 * return its RESULT untouched. Four do more: searchDevices keeps the found serial numbers in
 * serialNumberList, getModuleInfo converts a marshalling struct into MODULEINFO, and
 * errorTranslator and getConfigX supply StringBuilder buffers and turn them into strings. No
 * connection handle is stored, so every device call names its module by serial number SN, and one
 * instance can serve several modules; serialNumberList is where a caller finds those numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Wrapper of the module library PDM-IR.dll: the calls of VisualPDM-IR, each for the module
    /// with serial number SN.
    /// </summary>
    public class PDM_IR_dllImport
    {
        /// <summary>
        /// Serial numbers of the modules found by the last searchDevices.
        /// </summary>
        public List<UInt16> serialNumberList = new List<UInt16>();

        public RESULT searchDevices()
        {
            // The library writes into this 64-slot array, and count goes in set to the array's
            // length so the call is told how much room there is.
            UInt16[] list = new UInt16[64];
            int count = list.Length;
            RESULT result = NativeMethods.searchDevices(list, ref count);
            // Take keeps the number of entries the call left in count, capped at the array length:
            // a count of 2 keeps the first two serial numbers, one above 64 still keeps 64, and
            // zero or a negative count gives an empty list. The field is replaced whatever the
            // result, so after a failed search it holds whatever count allowed.
            serialNumberList = list.Take(count).ToList();
            return result;
        }

        /// <summary>
        /// Reads MODULEINFOMarshal and turns its 16-char arrays into strings.
        /// </summary>
        public RESULT getModuleInfo(UInt16 SN, ref MODULEINFO info)
        {
            // Left unassigned because the native declaration uses out; its fields are read only
            // after the call reports RESULT_OK.
            MODULEINFOMarshal infoMarshal;
            RESULT result = NativeMethods.getModuleInfo(SN, out infoMarshal);
            // On any other result info is left exactly as the caller passed it, so the caller must
            // check the returned RESULT before trusting the struct.
            if (result == RESULT.RESULT_OK)
            {
                info.SN = infoMarshal.SN;
                // SpadType is copied as it is; only the char-array fields need turning into
                // strings.
                info.SpadType = infoMarshal.SpadType;
                info.SpadName = toString(infoMarshal.SpadName);
                info.FpgaFwVer = toString(infoMarshal.FpgaFwVer);
                info.FpgaHwVer = toString(infoMarshal.FpgaHwVer);
                info.McuFwVer = toString(infoMarshal.McuFwVer);
                info.McuHwVer = toString(infoMarshal.McuHwVer);
            }
            return result;
        }

        /// <summary>
        /// Cuts the array at its first null character: a buffer holding "AB" followed by nulls
        /// gives "AB", one with no null gives all its characters, and one that starts with a null
        /// gives an empty string.
        /// </summary>
        private static string toString(char[] text)
        {
            return new string(text).Split('\0')[0];
        }

        /// <summary>
        /// Writes in text one line for each error bit of error.
        /// </summary>
        public RESULT errorTranslator(UInt32 error, ref string text)
        {
            // Room for 2048 characters; the same capacity is passed as the length, so the library
            // is told how much it may write.
            StringBuilder lines = new StringBuilder(2048);
            RESULT result = NativeMethods.errorTranslator(error, lines, lines.Capacity);
            // text is replaced whatever the result; only a RESULT_OK makes its lines meaningful.
            text = lines.ToString();
            return result;
        }

        /// <summary>
        /// Reads configuration slot index (1 to 10) with its name; an empty slot fails.
        /// </summary>
        public RESULT getConfigX(UInt16 SN, ref int index, ref MODULECONFIG config, ref string name)
        {
            // Room for a 64-character slot name, with that capacity passed as the length limit.
            StringBuilder configName = new StringBuilder(64);
            // index and config go by reference, so the slot the caller asks for reaches the
            // library and anything it writes back to either replaces the caller's values.
            RESULT result = NativeMethods.getConfigX(SN, ref index, ref config, configName, configName.Capacity);
            // name is overwritten even when the call fails, in the same way as text in
            // errorTranslator.
            name = configName.ToString();
            return result;
        }

        public RESULT openCommunication(UInt16 SN)
        {
            return NativeMethods.openCommunication(SN);
        }

        /// <summary>
        /// Takes only the serial number, like openCommunication; this class keeps no record of
        /// which modules are open.
        /// </summary>
        public RESULT closeCommunication(UInt16 SN)
        {
            return NativeMethods.closeCommunication(SN);
        }

        /// <summary>
        /// The whole MODULECONFIG travels as one block by reference, so its field order and types
        /// must match the native struct that the marshaller copies to and from.
        /// </summary>
        public RESULT getCurrentConfig(UInt16 SN, ref MODULECONFIG config)
        {
            return NativeMethods.getCurrentConfig(SN, ref config);
        }

        /// <summary>
        /// MODULESTATUS is copied in and back by reference in the same way as MODULECONFIG.
        /// </summary>
        public RESULT getModuleStatus(UInt16 SN, ref MODULESTATUS status)
        {
            return NativeMethods.getModuleStatus(SN, ref status);
        }

        /// <summary>
        /// No range check happens here; the frequency crosses as an unsigned 32-bit number and any
        /// limit is whatever the library enforces or reports through RESULT.
        /// </summary>
        public RESULT setFrequency(UInt16 SN, UInt32 frequency)
        {
            return NativeMethods.setFrequency(SN, frequency);
        }

        public RESULT getFrequency(UInt16 SN, ref UInt32 frequency)
        {
            return NativeMethods.getFrequency(SN, ref frequency);
        }

        /// <summary>
        /// Each delay setter from here to setDelayGate takes one Byte, so a caller's value must
        /// already fit 0 to 255, and each matching getter fills a Byte passed by reference.
        /// </summary>
        public RESULT setDelayTriggerInternal(UInt16 SN, Byte delay)
        {
            return NativeMethods.setDelayTriggerInternal(SN, delay);
        }

        public RESULT getDelayTriggerInternal(UInt16 SN, ref Byte delay)
        {
            return NativeMethods.getDelayTriggerInternal(SN, ref delay);
        }

        public RESULT setDelayTriggerIn(UInt16 SN, Byte delay)
        {
            return NativeMethods.setDelayTriggerIn(SN, delay);
        }

        public RESULT getDelayTriggerIn(UInt16 SN, ref Byte delay)
        {
            return NativeMethods.getDelayTriggerIn(SN, ref delay);
        }

        public RESULT setDelayAuxIn(UInt16 SN, Byte delay)
        {
            return NativeMethods.setDelayAuxIn(SN, delay);
        }

        public RESULT getDelayAuxIn(UInt16 SN, ref Byte delay)
        {
            return NativeMethods.getDelayAuxIn(SN, ref delay);
        }

        public RESULT setDelayTTLOut(UInt16 SN, Byte delay)
        {
            return NativeMethods.setDelayTTLOut(SN, delay);
        }

        public RESULT getDelayTTLOut(UInt16 SN, ref Byte delay)
        {
            return NativeMethods.getDelayTTLOut(SN, ref delay);
        }

        public RESULT setDelayNIMOut(UInt16 SN, Byte delay)
        {
            return NativeMethods.setDelayNIMOut(SN, delay);
        }

        public RESULT getDelayNIMOut(UInt16 SN, ref Byte delay)
        {
            return NativeMethods.getDelayNIMOut(SN, ref delay);
        }

        public RESULT setDelayGate(UInt16 SN, Byte delay)
        {
            return NativeMethods.setDelayGate(SN, delay);
        }

        public RESULT getDelayGate(UInt16 SN, ref Byte delay)
        {
            return NativeMethods.getDelayGate(SN, ref delay);
        }

        /// <summary>
        /// Thresholds are signed 16-bit values, -32768 to 32767, so negative settings can be
        /// expressed; trigger in and aux in each have their own set and get pair.
        /// </summary>
        public RESULT setTriggerInTh(UInt16 SN, Int16 threshold)
        {
            return NativeMethods.setTriggerInTh(SN, threshold);
        }

        public RESULT getTriggerInTh(UInt16 SN, ref Int16 threshold)
        {
            return NativeMethods.getTriggerInTh(SN, ref threshold);
        }

        public RESULT setAuxInTh(UInt16 SN, Int16 threshold)
        {
            return NativeMethods.setAuxInTh(SN, threshold);
        }

        public RESULT getAuxInTh(UInt16 SN, ref Int16 threshold)
        {
            return NativeMethods.getAuxInTh(SN, ref threshold);
        }

        /// <summary>
        /// Enum arguments cross as their underlying integer values, so each enum member must keep
        /// the number the library uses for it.
        /// </summary>
        public RESULT setTriggerEdge(UInt16 SN, TREDGE edge)
        {
            return NativeMethods.setTriggerEdge(SN, edge);
        }

        public RESULT getTriggerEdge(UInt16 SN, ref TREDGE edge)
        {
            return NativeMethods.getTriggerEdge(SN, ref edge);
        }

        public RESULT setTTLOut(UInt16 SN, OUTMODE mode)
        {
            return NativeMethods.setTTLOut(SN, mode);
        }

        public RESULT getTTLOut(UInt16 SN, ref OUTMODE mode)
        {
            return NativeMethods.getTTLOut(SN, ref mode);
        }

        /// <summary>
        /// The NIM output uses the same OUTMODE enum as the TTL output, so one set of choices
        /// serves both.
        /// </summary>
        public RESULT setNIMOut(UInt16 SN, OUTMODE mode)
        {
            return NativeMethods.setNIMOut(SN, mode);
        }

        public RESULT getNIMOut(UInt16 SN, ref OUTMODE mode)
        {
            return NativeMethods.getNIMOut(SN, ref mode);
        }

        /// <summary>
        /// One TRFUNCT value carries the whole trigger logic; LoadConfigurationForm splits such a
        /// value into its trigger in, aux in and logic function choices.
        /// </summary>
        public RESULT setTriggerFunction(UInt16 SN, TRFUNCT function)
        {
            return NativeMethods.setTriggerFunction(SN, function);
        }

        public RESULT getTriggerFunction(UInt16 SN, ref TRFUNCT function)
        {
            return NativeMethods.getTriggerFunction(SN, ref function);
        }

        public RESULT setGateMode(UInt16 SN, GATEMODE mode)
        {
            return NativeMethods.setGateMode(SN, mode);
        }

        public RESULT getGateMode(UInt16 SN, ref GATEMODE mode)
        {
            return NativeMethods.getGateMode(SN, ref mode);
        }

        public RESULT setGateShape(UInt16 SN, GATESHAPE shape)
        {
            return NativeMethods.setGateShape(SN, shape);
        }

        public RESULT getGateShape(UInt16 SN, ref GATESHAPE shape)
        {
            return NativeMethods.getGateShape(SN, ref shape);
        }

        /// <summary>
        /// Ton crosses as an unsigned 32-bit value with no check in this wrapper.
        /// </summary>
        public RESULT setTon(UInt16 SN, UInt32 ton)
        {
            return NativeMethods.setTon(SN, ton);
        }

        public RESULT getTon(UInt16 SN, ref UInt32 ton)
        {
            return NativeMethods.getTon(SN, ref ton);
        }

        /// <summary>
        /// The integration time is limited by its type to 0 to 65535.
        /// </summary>
        public RESULT setCounterIntegrationTime(UInt16 SN, UInt16 integrationTime)
        {
            return NativeMethods.setCounterIntegrationTime(SN, integrationTime);
        }

        public RESULT getCounterIntegrationTime(UInt16 SN, ref UInt16 integrationTime)
        {
            return NativeMethods.getCounterIntegrationTime(SN, ref integrationTime);
        }

        public RESULT setTemperature(UInt16 SN, TEMP_VALUES temperature)
        {
            return NativeMethods.setTemperature(SN, temperature);
        }

        /// <summary>
        /// Unlike most getters here, getTemperature and getAmplitude use out, so the caller's
        /// variable need not be assigned before the call and its prior value never reaches the
        /// library.
        /// </summary>
        public RESULT getTemperature(UInt16 SN, out TEMP_VALUES temperature)
        {
            return NativeMethods.getTemperature(SN, out temperature);
        }

        public RESULT setAmplitude(UInt16 SN, UInt16 amplitude)
        {
            return NativeMethods.setAmplitude(SN, amplitude);
        }

        public RESULT getAmplitude(UInt16 SN, out UInt16 amplitude)
        {
            return NativeMethods.getAmplitude(SN, out amplitude);
        }

        /// <summary>
        /// Amount and type are set in one call, and getHoldOff fills both by reference, so the two
        /// always travel together.
        /// </summary>
        public RESULT setHoldOff(UInt16 SN, UInt32 holdOff, HOLDOFFTYPE type)
        {
            return NativeMethods.setHoldOff(SN, holdOff, type);
        }

        public RESULT getHoldOff(UInt16 SN, ref UInt32 holdOff, ref HOLDOFFTYPE type)
        {
            return NativeMethods.getHoldOff(SN, ref holdOff, ref type);
        }

        /// <summary>
        /// A .NET bool is marshalled by default as a 4-byte Windows BOOL: true becomes 1 and false
        /// 0.
        /// </summary>
        public RESULT setModuleOnOff(UInt16 SN, bool on)
        {
            return NativeMethods.setModuleOnOff(SN, on);
        }

        /// <summary>
        /// Five counters (avalanche, valid gate, aux in, trigger in, internal trigger) each have an
        /// enable call taking COUNTERSTATUS and two readers, LastValue and ValueAtIndex, with the
        /// same shape.
        /// </summary>
        public RESULT setCounterAvalancheEnable(UInt16 SN, COUNTERSTATUS status)
        {
            return NativeMethods.setCounterAvalancheEnable(SN, status);
        }

        /// <summary>
        /// index and value both go by reference, so the caller's index reaches the library and
        /// whatever it writes to either comes back to the caller.
        /// </summary>
        public RESULT getCounterAvalancheLastValue(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterAvalancheLastValue(SN, ref index, ref value);
        }

        /// <summary>
        /// Same signature as the LastValue reader; the two differ only in which native entry point
        /// is called.
        /// </summary>
        public RESULT getCounterAvalancheValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterAvalancheValueAtIndex(SN, ref index, ref value);
        }

        public RESULT setCounterValidGateEnable(UInt16 SN, COUNTERSTATUS status)
        {
            return NativeMethods.setCounterValidGateEnable(SN, status);
        }

        public RESULT getCounterValidGateLastValue(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterValidGateLastValue(SN, ref index, ref value);
        }

        public RESULT getCounterValidGateValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterValidGateValueAtIndex(SN, ref index, ref value);
        }

        public RESULT setCounterAuxInEnable(UInt16 SN, COUNTERSTATUS status)
        {
            return NativeMethods.setCounterAuxInEnable(SN, status);
        }

        public RESULT getCounterAuxInLastValue(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterAuxInLastValue(SN, ref index, ref value);
        }

        public RESULT getCounterAuxInValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterAuxInValueAtIndex(SN, ref index, ref value);
        }

        public RESULT setCounterTriggerInEnable(UInt16 SN, COUNTERSTATUS status)
        {
            return NativeMethods.setCounterTriggerInEnable(SN, status);
        }

        public RESULT getCounterTriggerInLastValue(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterTriggerInLastValue(SN, ref index, ref value);
        }

        public RESULT getCounterTriggerInValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterTriggerInValueAtIndex(SN, ref index, ref value);
        }

        public RESULT setCounterInternalTriggerEnable(UInt16 SN, COUNTERSTATUS status)
        {
            return NativeMethods.setCounterInternalTriggerEnable(SN, status);
        }

        public RESULT getCounterInternalTriggerLastValue(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterInternalTriggerLastValue(SN, ref index, ref value);
        }

        public RESULT getCounterInternalTriggerValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value)
        {
            return NativeMethods.getCounterInternalTriggerValueAtIndex(SN, ref index, ref value);
        }

        /// <summary>
        /// name is passed under the default marshalling as an ANSI, null-terminated copy of the
        /// string. index here is a 32-bit int, while loadConfig, deleteConfig and setConfigPowerUp
        /// take Int16, so a caller holding an int slot must cast it for those three.
        /// </summary>
        public RESULT saveCurrentConfig(UInt16 SN, int index, string name)
        {
            return NativeMethods.saveCurrentConfig(SN, index, name);
        }

        /// <summary>
        /// The slot index crosses as a signed 16-bit value.
        /// </summary>
        public RESULT loadConfig(UInt16 SN, Int16 index)
        {
            return NativeMethods.loadConfig(SN, index);
        }

        public RESULT deleteConfig(UInt16 SN, Int16 index)
        {
            return NativeMethods.deleteConfig(SN, index);
        }

        public RESULT setConfigPowerUp(UInt16 SN, Int16 index)
        {
            return NativeMethods.setConfigPowerUp(SN, index);
        }

        /// <summary>
        /// Being private, these declarations are reachable only through the wrappers above. Each
        /// takes its entry point from its own method name and uses the default ANSI character set
        /// and platform calling convention; PDM-IR.dll is loaded on the first call to any of them,
        /// and a missing file surfaces then as DllNotFoundException.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// A bare file name, so the normal Windows DLL search order decides which copy is
            /// loaded.
            /// </summary>
            private const string DLL = "PDM-IR.dll";

            [DllImport(DLL)]
            public static extern RESULT searchDevices([Out] UInt16[] list, ref int count);
            /// <summary>
            /// Declared with MODULEINFOMarshal rather than MODULEINFO because the native side fills
            /// fixed char arrays; getModuleInfo turns them into the strings of MODULEINFO.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT getModuleInfo(UInt16 SN, out MODULEINFOMarshal info);
            /// <summary>
            /// For a StringBuilder the marshaller allocates a native buffer of the builder's
            /// capacity and copies the text back into it after the call; length tells the library
            /// that size.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT errorTranslator(UInt32 error, StringBuilder text, int length);
            /// <summary>
            /// Mixes by-reference values with a string buffer, so one call returns the slot index,
            /// its settings and its name together.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT getConfigX(UInt16 SN, ref int index, ref MODULECONFIG config, StringBuilder name, int length);
            [DllImport(DLL)]
            public static extern RESULT openCommunication(UInt16 SN);
            [DllImport(DLL)]
            public static extern RESULT closeCommunication(UInt16 SN);
            [DllImport(DLL)]
            public static extern RESULT getCurrentConfig(UInt16 SN, ref MODULECONFIG config);
            [DllImport(DLL)]
            public static extern RESULT getModuleStatus(UInt16 SN, ref MODULESTATUS status);
            [DllImport(DLL)]
            public static extern RESULT setFrequency(UInt16 SN, UInt32 frequency);
            [DllImport(DLL)]
            public static extern RESULT getFrequency(UInt16 SN, ref UInt32 frequency);
            [DllImport(DLL)]
            public static extern RESULT setDelayTriggerInternal(UInt16 SN, Byte delay);
            [DllImport(DLL)]
            public static extern RESULT getDelayTriggerInternal(UInt16 SN, ref Byte delay);
            [DllImport(DLL)]
            public static extern RESULT setDelayTriggerIn(UInt16 SN, Byte delay);
            [DllImport(DLL)]
            public static extern RESULT getDelayTriggerIn(UInt16 SN, ref Byte delay);
            [DllImport(DLL)]
            public static extern RESULT setDelayAuxIn(UInt16 SN, Byte delay);
            [DllImport(DLL)]
            public static extern RESULT getDelayAuxIn(UInt16 SN, ref Byte delay);
            [DllImport(DLL)]
            public static extern RESULT setDelayTTLOut(UInt16 SN, Byte delay);
            [DllImport(DLL)]
            public static extern RESULT getDelayTTLOut(UInt16 SN, ref Byte delay);
            [DllImport(DLL)]
            public static extern RESULT setDelayNIMOut(UInt16 SN, Byte delay);
            [DllImport(DLL)]
            public static extern RESULT getDelayNIMOut(UInt16 SN, ref Byte delay);
            [DllImport(DLL)]
            public static extern RESULT setDelayGate(UInt16 SN, Byte delay);
            [DllImport(DLL)]
            public static extern RESULT getDelayGate(UInt16 SN, ref Byte delay);
            [DllImport(DLL)]
            public static extern RESULT setTriggerInTh(UInt16 SN, Int16 threshold);
            [DllImport(DLL)]
            public static extern RESULT getTriggerInTh(UInt16 SN, ref Int16 threshold);
            [DllImport(DLL)]
            public static extern RESULT setAuxInTh(UInt16 SN, Int16 threshold);
            [DllImport(DLL)]
            public static extern RESULT getAuxInTh(UInt16 SN, ref Int16 threshold);
            [DllImport(DLL)]
            public static extern RESULT setTriggerEdge(UInt16 SN, TREDGE edge);
            [DllImport(DLL)]
            public static extern RESULT getTriggerEdge(UInt16 SN, ref TREDGE edge);
            [DllImport(DLL)]
            public static extern RESULT setTTLOut(UInt16 SN, OUTMODE mode);
            [DllImport(DLL)]
            public static extern RESULT getTTLOut(UInt16 SN, ref OUTMODE mode);
            [DllImport(DLL)]
            public static extern RESULT setNIMOut(UInt16 SN, OUTMODE mode);
            [DllImport(DLL)]
            public static extern RESULT getNIMOut(UInt16 SN, ref OUTMODE mode);
            [DllImport(DLL)]
            public static extern RESULT setTriggerFunction(UInt16 SN, TRFUNCT function);
            [DllImport(DLL)]
            public static extern RESULT getTriggerFunction(UInt16 SN, ref TRFUNCT function);
            [DllImport(DLL)]
            public static extern RESULT setGateMode(UInt16 SN, GATEMODE mode);
            [DllImport(DLL)]
            public static extern RESULT getGateMode(UInt16 SN, ref GATEMODE mode);
            [DllImport(DLL)]
            public static extern RESULT setGateShape(UInt16 SN, GATESHAPE shape);
            [DllImport(DLL)]
            public static extern RESULT getGateShape(UInt16 SN, ref GATESHAPE shape);
            [DllImport(DLL)]
            public static extern RESULT setTon(UInt16 SN, UInt32 ton);
            [DllImport(DLL)]
            public static extern RESULT getTon(UInt16 SN, ref UInt32 ton);
            [DllImport(DLL)]
            public static extern RESULT setCounterIntegrationTime(UInt16 SN, UInt16 integrationTime);
            [DllImport(DLL)]
            public static extern RESULT getCounterIntegrationTime(UInt16 SN, ref UInt16 integrationTime);
            [DllImport(DLL)]
            public static extern RESULT setTemperature(UInt16 SN, TEMP_VALUES temperature);
            [DllImport(DLL)]
            public static extern RESULT getTemperature(UInt16 SN, out TEMP_VALUES temperature);
            [DllImport(DLL)]
            public static extern RESULT setAmplitude(UInt16 SN, UInt16 amplitude);
            [DllImport(DLL)]
            public static extern RESULT getAmplitude(UInt16 SN, out UInt16 amplitude);
            [DllImport(DLL)]
            public static extern RESULT setHoldOff(UInt16 SN, UInt32 holdOff, HOLDOFFTYPE type);
            [DllImport(DLL)]
            public static extern RESULT getHoldOff(UInt16 SN, ref UInt32 holdOff, ref HOLDOFFTYPE type);
            /// <summary>
            /// No MarshalAs attribute, so on takes the default 4-byte BOOL form.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT setModuleOnOff(UInt16 SN, bool on);
            [DllImport(DLL)]
            public static extern RESULT setCounterAvalancheEnable(UInt16 SN, COUNTERSTATUS status);
            /// <summary>
            /// index and value are both by reference, matching the wrapper that forwards the
            /// caller's variables straight through.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT getCounterAvalancheLastValue(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT getCounterAvalancheValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT setCounterValidGateEnable(UInt16 SN, COUNTERSTATUS status);
            [DllImport(DLL)]
            public static extern RESULT getCounterValidGateLastValue(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT getCounterValidGateValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT setCounterAuxInEnable(UInt16 SN, COUNTERSTATUS status);
            [DllImport(DLL)]
            public static extern RESULT getCounterAuxInLastValue(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT getCounterAuxInValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT setCounterTriggerInEnable(UInt16 SN, COUNTERSTATUS status);
            [DllImport(DLL)]
            public static extern RESULT getCounterTriggerInLastValue(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT getCounterTriggerInValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT setCounterInternalTriggerEnable(UInt16 SN, COUNTERSTATUS status);
            [DllImport(DLL)]
            public static extern RESULT getCounterInternalTriggerLastValue(UInt16 SN, ref Byte index, ref UInt32 value);
            [DllImport(DLL)]
            public static extern RESULT getCounterInternalTriggerValueAtIndex(UInt16 SN, ref Byte index, ref UInt32 value);
            /// <summary>
            /// The string parameter uses the default ANSI marshalling, so characters outside the
            /// system code page do not survive the trip.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT saveCurrentConfig(UInt16 SN, int index, string name);
            /// <summary>
            /// This and the next two declarations take the slot as Int16, unlike saveCurrentConfig
            /// and getConfigX, which use int.
            /// </summary>
            [DllImport(DLL)]
            public static extern RESULT loadConfig(UInt16 SN, Int16 index);
            [DllImport(DLL)]
            public static extern RESULT deleteConfig(UInt16 SN, Int16 index);
            [DllImport(DLL)]
            public static extern RESULT setConfigPowerUp(UInt16 SN, Int16 index);
        }
    }
}
