/*
 * Checks salt generation, derived bytes for two iteration counts and output lengths, rejection of
 * null and zero arguments, and the byte comparison.
 */
using System.Text;

namespace Oblalix.Net.Security.Tests;

/// <summary>
/// PBKDF2-HMAC-SM3 against values from an independent implementation, and its argument checks.
/// </summary>
public class Pbkdf2Sm3Tests
{
    private static readonly byte[] Salt = Encoding.UTF8.GetBytes("salt");

    [Fact]
    public void GenerateSalt_GivesFreshBytesOfTheSize()
    {
        var salt = Pbkdf2Sm3.GenerateSalt(16);

        Assert.Equal(16, salt.Length);
        // Two calls must give different bytes, so a repeated or constant salt fails here.
        Assert.NotEqual(salt, Pbkdf2Sm3.GenerateSalt(16));
        Assert.Throws<ArgumentOutOfRangeException>(() => Pbkdf2Sm3.GenerateSalt(0));
    }

    /// <summary>
    /// The 40-byte case asks for more than one 32-byte SM3 output, so it also covers joining a
    /// second PBKDF2 block.
    /// </summary>
    [Theory]
    [InlineData(1, 32, "4612f922a1fdcefaf4312fc6f8f3322b489cbf24f2ea361b44c2bd8fa2c6dcb0")]
    [InlineData(1000, 40, "e8b635a41dfe5aaab7cf828cff6f3608e22cac59ba16edd70e000b293d00bc9118504f57ab46673d")]
    public void DeriveKey_MatchesIndependentValues(int iterations, int outputBytes, string expectedHex) =>
        Assert.Equal(Convert.FromHexString(expectedHex), Pbkdf2Sm3.DeriveKey("password", Salt, iterations, outputBytes));

    [Fact]
    public void DeriveKey_RejectsBadArguments()
    {
        Assert.Throws<ArgumentNullException>(() => Pbkdf2Sm3.DeriveKey(null!, Salt, 1));
        Assert.Throws<ArgumentNullException>(() => Pbkdf2Sm3.DeriveKey("password", null!, 1));
        // The third argument is the iteration count and the fourth the output length; zero in
        // either is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => Pbkdf2Sm3.DeriveKey("password", Salt, 0));
        Assert.Throws<ArgumentOutOfRangeException>(() => Pbkdf2Sm3.DeriveKey("password", Salt, 1, 0));
    }

    /// <summary>
    /// The two-byte case shows that a length mismatch returns false rather than throwing.
    /// </summary>
    [Theory]
    [InlineData(new byte[] { 1, 2, 3 }, true)]
    [InlineData(new byte[] { 1, 2, 4 }, false)]
    [InlineData(new byte[] { 1, 2 }, false)]
    public void FixedTimeEquals_ComparesBytes(byte[] right, bool expected) =>
        Assert.Equal(expected, Pbkdf2Sm3.FixedTimeEquals(new byte[] { 1, 2, 3 }, right));
}
