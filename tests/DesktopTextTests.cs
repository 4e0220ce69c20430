/*
 * Checks the SI-prefix conversions between numbers and display text used by the desktop UI, in
 * both directions, including rounding, negative values, zero and a round trip.
 */
using System;
using UI_material;
using Xunit;

namespace PDMIR.Tests
{
    public class DesktopTextTests
    {
        [Fact]
        public void valueToStringWritesSIPrefixes()
        {
            // The arguments are value, its unit scale, unit, decimals and two flags. For example,
            // 12 at a scale of 1e-9 is 12e-9 s and is written as "12 ns".
            Assert.Equal("1.00 MHz", SItext.ValueToString(1000000, 1, "Hz", 2, true, true));
            Assert.Equal("12 ns", SItext.ValueToString(12, 1e-9, "s", 0, true, true));
            // (2^32 − 1) / 60 is about 71,582,788.25 Hz, which is shown in MHz with two decimals
            // as 71.58.
            Assert.Equal("71.58 MHz", SItext.ValueToString((Math.Pow(2, 32) - 1) / 60, 1, "Hz", 2, true, true));
            Assert.Equal("-250.00 mV", SItext.ValueToString(-250, 0.001, "V", 2, true, true));
            // 999.99 rounds to 1000.0 at one decimal, and the prefix is picked after that
            // rounding, so the text reads 1.0 kHz and not 1000.0 Hz.
            Assert.Equal("1.0 kHz", SItext.ValueToString(999.99, 1, "Hz", 1, true, true));
            // Zero has no natural prefix, so forceMoltiplicatorIfZero writes the given scale's
            // prefix onto the zero text; text that is not zero, as in the last case, is returned
            // unchanged.
            Assert.Equal("0 ns", StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(0, 1e-9, "s", 0, true, true), 1e-9));
            Assert.Equal("0.0 mV", StringExtensionsClass.forceMoltiplicatorIfZero("0.0 V", 0.001));
            Assert.Equal("12 ns", StringExtensionsClass.forceMoltiplicatorIfZero("12 ns", 1e-9));
        }

        [Fact]
        public void getValueFromStringReadsSIPrefixes()
        {
            // The second argument is the factor applied to the base-unit value: 12 ns = 12e-9 s ×
            // 1e9 = 12, and 1.5 us × 1e9 = 1500.
            Assert.Equal(12, SItext.GetValueFromString("12 ns", 1e9, "s"));
            Assert.Equal(-250, SItext.GetValueFromString("-0.25 V", 1000, "V"));
            Assert.Equal(1500, SItext.GetValueFromString("1.5 us", 1e9, "s"));
            Assert.Equal(2000, SItext.GetValueFromString("2 s", 1000, "s"));
            Assert.Equal(1000000, SItext.GetValueFromString("1.00 MHz", 1, "Hz"));
            // Writing 255 ns and parsing it back should give 255 exactly, with no rounding drift.
            Assert.Equal(255, (Byte)SItext.GetValueFromString(SItext.ValueToString(255, 1e-9, "s", 0, true, true), 1e9, "s"));
            Assert.Throws<FormatException>(() => SItext.GetValueFromString("twelve ns", 1e9, "s"));
        }
    }
}
