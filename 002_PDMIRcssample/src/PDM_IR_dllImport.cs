/*
 * Exposes a few PDM-IR.dll functions as instance methods that pass their arguments unchanged to
 * the P/Invoke declarations of the nested NativeMethods class and return the library's RESULT as
 * given. The only state is serialNumberList, which searchDevices replaces on each call; the other
 * methods take the module's serial number from the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PDM_IR_cs_sample
{
    /// <summary>
    /// Wrapper of the module library PDM-IR.dll: the calls of this sample, each for the module
    /// with serial number SN.
    /// </summary>
    public class PDM_IR_dllImport
    {
        /// <summary>
        /// Serial numbers of the modules found by the last searchDevices.
        /// </summary>
        public List<UInt16> serialNumberList = new List<UInt16>();

        /// <summary>
        /// Hands over a buffer with room for 64 characters and that capacity as the length limit;
        /// with the default ANSI marshalling the string comes back up to its terminating null.
        /// </summary>
        public string getSDKVersion()
        {
            StringBuilder text = new StringBuilder(64);
            NativeMethods.getSDKVersion(text, text.Capacity);
            return text.ToString();
        }

        public RESULT searchDevices()
        {
            UInt16[] list = new UInt16[64];
            int count = list.Length;
            RESULT result = NativeMethods.searchDevices(list, ref count);
            // count is read back after the call, and Take keeps that many serial numbers but never
            // more than the 64 the array holds: a count of 3 keeps the first three, and zero or
            // less gives an empty list. The list is replaced whatever RESULT says.
            serialNumberList = list.Take(count).ToList();
            return result;
        }

        public RESULT openCommunication(UInt16 SN)
        {
            return NativeMethods.openCommunication(SN);
        }

        public RESULT getCurrentConfig(UInt16 SN, ref MODULECONFIG config)
        {
            return NativeMethods.getCurrentConfig(SN, ref config);
        }

        public RESULT setAmplitude(UInt16 SN, UInt16 amplitude)
        {
            return NativeMethods.setAmplitude(SN, amplitude);
        }

        public RESULT getAmplitude(UInt16 SN, out UInt16 amplitude)
        {
            return NativeMethods.getAmplitude(SN, out amplitude);
        }

        public RESULT setTTLOut(UInt16 SN, OUTMODE mode)
        {
            return NativeMethods.setTTLOut(SN, mode);
        }

        public RESULT getTTLOut(UInt16 SN, ref OUTMODE mode)
        {
            return NativeMethods.getTTLOut(SN, ref mode);
        }

        private static class NativeMethods
        {
            /// <summary>
            /// A bare file name, so the normal Windows DLL search decides which copy loads, on the
            /// first call rather than at startup.
            /// </summary>
            private const string DLL = "PDM-IR.dll";

            [DllImport(DLL)]
            public static extern RESULT getSDKVersion(StringBuilder text, int length);
            [DllImport(DLL)]
            public static extern RESULT searchDevices([Out] UInt16[] list, ref int count);
            [DllImport(DLL)]
            public static extern RESULT openCommunication(UInt16 SN);
            [DllImport(DLL)]
            public static extern RESULT getCurrentConfig(UInt16 SN, ref MODULECONFIG config);
            [DllImport(DLL)]
            public static extern RESULT setAmplitude(UInt16 SN, UInt16 amplitude);
            [DllImport(DLL)]
            public static extern RESULT getAmplitude(UInt16 SN, out UInt16 amplitude);
            [DllImport(DLL)]
            public static extern RESULT setTTLOut(UInt16 SN, OUTMODE mode);
            [DllImport(DLL)]
            public static extern RESULT getTTLOut(UInt16 SN, ref OUTMODE mode);
        }
    }
}
