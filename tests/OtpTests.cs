/*
 * Checks that OtpHandler.IsValid calls a non-digit code NotValid and throws ArgumentException for
 * a blank one.
 */
using System;
using Otp;
using Xunit;

namespace Tests
{
    public class OtpTests
    {
        [Fact]
        public void RefusesWrongAndEmptyCodes()
        {
            Assert.Equal(OtpHandler.OtpValidState.NotValid, OtpHandler.IsValid("12345x"));
            Assert.Throws<ArgumentException>(() => OtpHandler.IsValid(" "));
        }
    }
}
