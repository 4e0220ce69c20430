/*
 * Checks the desktop program's module wrapper end to end. The constructor finds the first listed
 * module and opens it, each test sets and reads values through that one open serial, and Dispose
 * closes it. Because xUnit makes a new class instance for each test, every test runs between its
 * own open and close. The tests check that values read back match what was set, that refused
 * values leave the old ones in place, that saved configuration slots work, that the counter ring
 * behaves, and how the module info and error texts come out.
 */
using System;
using System.Threading;
using PDM_IR_DesktopApp;
using Xunit;

namespace PDMIR.Tests
{
    /// <summary>
    /// The desktop program's wrapper against the module library stand-in.
    /// </summary>
    public class DesktopModuleTests : IDisposable
    {
        private readonly PDM_IR_dllImport module = new PDM_IR_dllImport();
        private readonly UInt16 SN;

        public DesktopModuleTests()
        {
            // serialNumberList is read straight after this call, so searchDevices has to run
            // first.
            module.searchDevices();
            SN = module.serialNumberList[0];
            Assert.Equal(RESULT.RESULT_OK, module.openCommunication(SN));
        }

        public void Dispose()
        {
            module.closeCommunication(SN);
        }

        [Fact]
        public void setValuesAreReadBackThroughCurrentConfig()
        {
            // Each setter should return RESULT_OK on its own, and all the values should then show
            // up together in one getCurrentConfig read.
            Assert.Equal(RESULT.RESULT_OK, module.setAmplitude(SN, 6500));
            Assert.Equal(RESULT.RESULT_OK, module.setHoldOff(SN, 2000, HOLDOFFTYPE.HOLDOFFTYPE_LEVEL));
            Assert.Equal(RESULT.RESULT_OK, module.setTriggerInTh(SN, -400));
            Assert.Equal(RESULT.RESULT_OK, module.setTriggerFunction(SN, TRFUNCT.notIn_NOR_notAux));
            Assert.Equal(RESULT.RESULT_OK, module.setFrequency(SN, 2500000));
            Assert.Equal(RESULT.RESULT_OK, module.setDelayNIMOut(SN, 42));
            Assert.Equal(RESULT.RESULT_OK, module.setCounterIntegrationTime(SN, 300));
            Assert.Equal(RESULT.RESULT_OK, module.setCounterInternalTriggerEnable(SN, COUNTERSTATUS.COUNTERSTATUS_ON));

            MODULECONFIG config = new MODULECONFIG();
            Assert.Equal(RESULT.RESULT_OK, module.getCurrentConfig(SN, ref config));
            Assert.Equal(6500, config.Amplitude);
            Assert.Equal(2000u, config.HoldOff);
            Assert.Equal(HOLDOFFTYPE.HOLDOFFTYPE_LEVEL, config.holdOffLevel);
            Assert.Equal(-400, config.TriggerInTh);
            Assert.Equal(TRFUNCT.notIn_NOR_notAux, config.TriggerFunction);
            Assert.Equal(2500000u, config.Frequency);
            Assert.Equal(42, config.DelayNimOut);
            Assert.Equal(300, config.CounterIntegrationTime);
            Assert.Equal(COUNTERSTATUS.COUNTERSTATUS_ON, config.CounterInternalTriggerStatus);
            // Switches the counter off again after RESULT_ON was set above.
            module.setCounterInternalTriggerEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
        }

        [Fact]
        public void refusedValuesKeepTheOldOnes()
        {
            TEMP_VALUES temperature;
            Assert.Equal(RESULT.RESULT_OK, module.setTemperature(SN, TEMP_VALUES.TLOW));
            // The cast gives an enum value the setter rejects with a data error, and TLOW from the
            // line above is expected to survive.
            Assert.Equal(RESULT.RESULT_DATA_ERROR, module.setTemperature(SN, (TEMP_VALUES)4));
            Assert.Equal(RESULT.RESULT_OK, module.getTemperature(SN, out temperature));
            Assert.Equal(TEMP_VALUES.TLOW, temperature);
            // An integration time of 0 is refused as below the lower limit.
            Assert.Equal(RESULT.RESULT_DATA_OUT_LIMIT_LOW, module.setCounterIntegrationTime(SN, 0));

            module.closeCommunication(SN);
            // Once communication is closed, reads on that serial fail instead of returning old
            // data.
            Assert.Equal(RESULT.RESULT_ERROR_COMMUNICATION, module.getTemperature(SN, out temperature));
            // unchecked lets SN + 1 wrap past 65535 instead of throwing; a serial one above the
            // opened one is expected to fail to open.
            Assert.Equal(RESULT.RESULT_ERROR_COMMUNICATION, module.openCommunication(unchecked((UInt16)(SN + 1))));
        }

        /// <summary>
        /// Amplitude 4000 is saved to slot 5, and the live value is then moved to 7000. getConfigX
        /// still returns 4000 for the slot, which shows the slot holds a snapshot, and loadConfig
        /// brings 4000 back into the live amplitude.
        /// </summary>
        [Fact]
        public void configurationIsSavedFoundLoadedAndDeleted()
        {
            module.setAmplitude(SN, 4000);
            Assert.Equal(RESULT.RESULT_OK, module.saveCurrentConfig(SN, 5, "bench"));
            module.setAmplitude(SN, 7000);

            int index = 5;
            string name = "";
            MODULECONFIG saved = new MODULECONFIG();
            // index and name are passed by ref; index picks the slot and name comes back filled
            // in.
            Assert.Equal(RESULT.RESULT_OK, module.getConfigX(SN, ref index, ref saved, ref name));
            Assert.Equal("bench", name);
            Assert.Equal(4000, saved.Amplitude);

            Assert.Equal(RESULT.RESULT_OK, module.loadConfig(SN, 5));
            UInt16 amplitude;
            module.getAmplitude(SN, out amplitude);
            Assert.Equal(4000, amplitude);
            Assert.Equal(RESULT.RESULT_OK, module.setConfigPowerUp(SN, 5));

            Assert.Equal(RESULT.RESULT_OK, module.deleteConfig(SN, 5));
            // After the delete, both reading and loading slot 5 report a data error.
            Assert.Equal(RESULT.RESULT_DATA_ERROR, module.getConfigX(SN, ref index, ref saved, ref name));
            Assert.Equal(RESULT.RESULT_DATA_ERROR, module.loadConfig(SN, 5));
            // Slot 11 is refused as too high, while slot 5 was accepted.
            Assert.Equal(RESULT.RESULT_DATA_OUT_LIMIT_HIGH, module.saveCurrentConfig(SN, 11, "none"));
        }

        /// <summary>
        /// Each expected count equals frequency × integration time / 1000, so 1,000,000 × 100 /
        /// 1000 = 100,000 and 2,000,000 × 100 / 1000 = 200,000. Each slot keeps its own value, so
        /// reading the first slot again by index still gives 100,000 after the frequency changes.
        /// </summary>
        [Fact]
        public void counterKeepsARingOfValues()
        {
            module.setFrequency(SN, 1000000);
            module.setCounterIntegrationTime(SN, 100);
            Assert.Equal(RESULT.RESULT_OK, module.setCounterInternalTriggerEnable(SN, COUNTERSTATUS.COUNTERSTATUS_Continuous));
            // 250 ms is more than two 100-unit integration periods, so at least one value has
            // finished before the read.
            Thread.Sleep(250);
            Byte first = 0;
            UInt32 value = 0;
            Assert.Equal(RESULT.RESULT_OK, module.getCounterInternalTriggerLastValue(SN, ref first, ref value));
            Assert.Equal(100000u, value);

            module.setFrequency(SN, 2000000);
            Thread.Sleep(250);
            Byte last = 0;
            module.getCounterInternalTriggerLastValue(SN, ref last, ref value);
            Assert.Equal(200000u, value);
            Assert.NotEqual(first, last);
            Assert.Equal(RESULT.RESULT_OK, module.getCounterInternalTriggerValueAtIndex(SN, ref first, ref value));
            Assert.Equal(100000u, value);

            Byte outside = 20;
            // Index 20 is rejected, so valid ring indexes lie below 20.
            Assert.Equal(RESULT.RESULT_DATA_ERROR, module.getCounterInternalTriggerValueAtIndex(SN, ref outside, ref value));

            // a poll after more than 20 integration times still finds a new slot
            module.setCounterIntegrationTime(SN, 30);
            module.getCounterInternalTriggerLastValue(SN, ref first, ref value);
            // 750 / 30 = 25 integration times, more than the 20 slots, so the ring has wrapped;
            // the returned slot must still differ from the one read before the wait.
            Thread.Sleep(750);
            module.getCounterInternalTriggerLastValue(SN, ref last, ref value);
            Assert.NotEqual(first, last);
            module.setCounterInternalTriggerEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
        }

        [Fact]
        public void moduleInfoAndErrorTexts()
        {
            MODULEINFO info = new MODULEINFO();
            Assert.Equal(RESULT.RESULT_OK, module.getModuleInfo(SN, ref info));
            Assert.Equal(SN, info.SN);
            Assert.Equal(SPAD_TYPE.TYPE_PELTARIA_FREE_25u, info.SpadType);
            Assert.Equal("FREE_25u", info.SpadName);
            Assert.Equal("1.0.0", info.FpgaFwVer);
            Assert.Equal("A", info.McuHwVer);

            string text = "";
            // Bits 3, 9, 12, 16, 22 and 24 are set, and one line per known bit is expected in
            // ascending bit order. Bit 24 adds no line. Each line ends in '\n', so the trailing
            // newline is trimmed before splitting.
            module.errorTranslator((1u << 3) | (1u << 9) | (1u << 12) | (1u << 22) | (1u << 16) | (1u << 24), ref text);
            Assert.Equal(new[] { "error bit 3: other", "error bit 9: temperature", "error bit 12: warm-up", "error bit 16: gate", "error bit 22: SPAD" },
                text.TrimEnd('\n').Split('\n'));
        }
    }
}
