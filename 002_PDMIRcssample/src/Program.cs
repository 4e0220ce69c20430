/*
 * A console sample prints the SDK version, opens one module, shows its current configuration, then
 * sets the amplitude and TTL output mode from typed input and reads each one back. The static
 * module, SN and config fields are shared by all methods: searchAndConnect must run first to
 * choose SN, and getModuleCurrentConfig fills config before the later reads overwrite single
 * fields. Every device call's RESULT passes through manageDLLresult, which prints a message for
 * each known failure and returns true only for RESULT_OK.
 */
using System;
using System.Linq;

namespace PDM_IR_cs_sample
{
    class Program
    {
        /// <summary>
        /// The single device wrapper used by every method.
        /// </summary>
        static private PDM_IR_dllImport module = new PDM_IR_dllImport();
        private static ushort SN;
        /// <summary>
        /// Filled as a whole by getCurrentConfig, then updated field by field by later reads.
        /// </summary>
        private static MODULECONFIG config;

        static void Main(string[] args)
        {
            Console.WriteLine("SDK Version: " + module.getSDKVersion());

            searchAndConnect();
            getModuleCurrentConfig();

            Console.WriteLine("Set new Amplitude (between 2000 and 8000) [mV]: ");
            // UInt16.Parse throws on non-numeric input or on anything outside 0 to 65535 before
            // any device call is made; numbers outside the prompted range still reach
            // setAmplitude, and its result goes to manageDLLresult.
            manageDLLresult(module.setAmplitude(SN, UInt16.Parse(Console.ReadLine())));
            // The value read back is printed even when the read fails.
            manageDLLresult(module.getAmplitude(SN, out config.Amplitude));
            Console.WriteLine("");
            Console.WriteLine("New Amplitude = " + config.Amplitude);
            Console.WriteLine("");

            Console.WriteLine("Out mode:");
            Console.WriteLine("\t0: Trigger Gate");
            Console.WriteLine("\t1: photon out");
            Console.WriteLine("\t2: hold off");
            Console.WriteLine("\t3: valid gate");
            Console.WriteLine("\t4: internal trigger");
            Console.WriteLine("\t5: module status");
            Console.WriteLine("Set TTL out mode = ");
            // The cast does not check the value, so typing 7 yields an OUTMODE with no named
            // member, which is passed to setTTLOut unchanged.
            config.TtlOut = (OUTMODE)UInt16.Parse(Console.ReadLine());
            manageDLLresult(module.setTTLOut(SN, config.TtlOut));
            // The mode is printed only when the read succeeds, so a value just typed is never shown
            // as read back; a failed read prints its error instead.
            if (manageDLLresult(module.getTTLOut(SN, ref config.TtlOut)))
                Console.WriteLine("Read Ttl Out = " + config.TtlOut);

            Console.ReadLine();
        }

        static void searchAndConnect()
        {
            module.searchDevices();

            // With several modules found, the user picks one; with exactly one, it is chosen
            // automatically; with none, only a message is printed and SN keeps its previous value.
            if (module.serialNumberList.Count > 1)
            {
                Console.WriteLine("module found: " + module.serialNumberList.Count);
                Console.WriteLine("Module list:");
                for (int x = 0; x < module.serialNumberList.Count; x++)
                    Console.WriteLine(module.serialNumberList[x]);

                Console.WriteLine("select the SN to manage: ");
                // The typed serial number is not checked against the list; openCommunication's
                // result decides whether the module is reported as opened.
                SN = UInt16.Parse(Console.ReadLine());
                if (manageDLLresult(module.openCommunication(SN)))
                    Console.WriteLine("Opened serial number: " + SN);
            }
            else if (module.serialNumberList.Count == 1)
            {
                SN = module.serialNumberList[0];
                if (manageDLLresult(module.openCommunication(SN)))
                    Console.WriteLine("Opened serial number: " + SN);
            }
            else Console.WriteLine("no module found");
        }

        static void getModuleCurrentConfig()
        {
            // The fields are printed even if this call fails, in which case they show whatever
            // config already held, such as its zero defaults.
            manageDLLresult(module.getCurrentConfig(SN, ref config));

            Console.WriteLine("Amplitude = " + config.Amplitude);
            Console.WriteLine("Hold Off = " + config.HoldOff);
            // Every value other than EDGE prints as LEVEL.
            Console.WriteLine("Hold Off Level = " + (config.holdOffLevel == HOLDOFFTYPE.HOLDOFFTYPE_EDGE ? "EDGE" : "LEVEL"));
            Console.WriteLine("Temperature = " + config.Temperature);
            Console.WriteLine("gateMode = " + config.GateMode);
            Console.WriteLine("gateShape = " + config.GateShape);
            Console.WriteLine("TTLout = " + config.TtlOut);
            Console.WriteLine("NIMout = " + config.NimOut);
        }

        /// <summary>
        /// Any RESULT value not listed here also returns false, but without printing a message.
        /// </summary>
        static bool manageDLLresult(RESULT res)
        {
            switch (res)
            {
                case RESULT.RESULT_DATA_ERROR:
                    Console.WriteLine("Data Error!");
                    break;
                case RESULT.RESULT_DATA_OUT_LIMIT_HIGH:
                    Console.WriteLine("Out of limit (higher)!");
                    break;
                case RESULT.RESULT_DATA_OUT_LIMIT_LOW:
                    Console.WriteLine("Out of limit (lower)!");
                    break;
                case RESULT.RESULT_ERROR_COMMUNICATION:
                    Console.WriteLine("Error Communicationg with the module!");
                    break;
                case RESULT.RESULT_DATA_NOTCOMPATIBLE:
                    Console.WriteLine("value not compatible with current settings!");
                    break;
                case RESULT.RESULT_OK:
                    return true;
            }
            return false;
        }
    }
}
