using System;
using LorbeDor.Signing;
using Xunit;

namespace Tests
{
    public class SigningTests
    {
        // The start gate: with the placeholder key the program cannot sign, so Main stops there.
        [Fact]
        public void SignRefusesOnThePlaceholderKey()
        {
            Assert.ThrowsAny<Exception>(() => RSASiging.Sign("POS-1;2026-12-13"));
        }
    }
}
