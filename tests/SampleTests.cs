/*
 * Starts the compiled console sample as its own process, types its answers into standard input and
 * checks the printed output. The environment variable PDMIR_STUB_MODULES decides which module
 * serials the sample sees. Each test runs one or more complete sample sessions and looks for key
 * lines about amplitude, TTL out and the opened serial.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PDMIR.Tests
{
    /// <summary>
    /// Runs the console sample as its users do, typing its input, against the module stand-in.
    /// </summary>
    public class SampleTests
    {
        private static string runSample(string input, string modules = null)
        {
            // The executable is expected next to the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDM_IR_cs_sample.exe");
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // On anything other than Windows NT the exe is started through mono, with its path
            // quoted in case it contains spaces.
            ProcessStartInfo start = new ProcessStartInfo(windows ? exe : "mono", windows ? "" : "\"" + exe + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // The inherited value is removed first so that a setting from the outer environment
            // cannot change which modules a test sees.
            start.EnvironmentVariables.Remove("PDMIR_STUB_MODULES");
            if (modules != null)
            {
                start.EnvironmentVariables["PDMIR_STUB_MODULES"] = modules;
            }
            using (Process sample = Process.Start(start))
            {
                sample.StandardInput.Write(input);
                // Closing input tells the sample nothing more is coming, so a prompt that reads
                // past the given answers ends instead of waiting.
                sample.StandardInput.Close();
                // Output is read to the end before WaitForExit; waiting first could block forever
                // once the output pipe buffer fills.
                string output = sample.StandardOutput.ReadToEnd();
                Assert.True(sample.WaitForExit(30000));
                return output;
            }
        }

        [Fact]
        public void setsAmplitudeAndTtlOut()
        {
            // The answers are amplitude 5000, TTL out choice 1, and an empty final line.
            string output = runSample("5000\n1\n\n");
            Assert.Contains("SDK Version: PDM-IR stand-in", output);
            Assert.Contains("Opened serial number: 1", output);
            Assert.Contains("Amplitude = 3000", output);
            Assert.Contains("New Amplitude = 5000", output);
            Assert.Contains("Read Ttl Out = OUTMODE_PHOTONOUT", output);
        }

        /// <summary>
        /// Amplitudes 9000 and 1000 are refused as above and below the limits, and TTL choice 7
        /// gives a data error. The expected 3000 and OUTMODE_TRIGGERGATE are the same values the
        /// sample printed before the refused input.
        /// </summary>
        [Theory]
        [InlineData("9000\n7\n\n", "Out of limit (higher)!")]
        [InlineData("1000\n7\n\n", "Out of limit (lower)!")]
        public void refusedValuesKeepTheOldOnes(string input, string message)
        {
            string output = runSample(input);
            Assert.Contains(message, output);
            Assert.Contains("New Amplitude = 3000", output);
            Assert.Contains("Data Error!", output);
            Assert.Contains("Read Ttl Out = OUTMODE_TRIGGERGATE", output);
        }

        [Fact]
        public void withTwoModulesOpensTheTypedSerial()
        {
            string output = runSample("42\n5000\n1\n\n", "1234,42");
            // With two modules, the first answer is the serial to open. Carriage returns are
            // removed so the multi-line match also works with Windows line endings.
            Assert.Contains("module found: 2\nModule list:\n1234\n42\n", output.Replace("\r", ""));
            Assert.Contains("Opened serial number: 42", output);
            Assert.Contains("New Amplitude = 5000", output);

            // Serial 7 is not in the list, so opening fails and the sample stops before reaching
            // the TTL step.
            output = runSample("7\n5000\n1\n\n", "1234,42");
            Assert.DoesNotContain("Opened serial number", output);
            Assert.Contains("Error Communicationg with the module!", output);
            Assert.DoesNotContain("Read Ttl Out", output);
        }
    }
}
