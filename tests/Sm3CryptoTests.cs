/*
 * Checks SM3 and HMAC-SM3 output as lowercase hex, the digest format check, and the hex
 * comparison.
 */
namespace Oblalix.Net.Security.Tests;

/// <summary>
/// SM3 and HMAC-SM3 against values from the standard and from an independent implementation.
/// </summary>
public class Sm3CryptoTests
{
    /// <summary>
    /// SM3 of "abc", reused below as the valid input for the format and comparison cases.
    /// </summary>
    private const string AbcDigest = "66c7f0f462eeedd9d1f2d46bdc10e4e24167c4875cf2f7a2297da02b8f4ba8e0";

    [Fact]
    public void ComputeSm3Hex_MatchesStandardVector() =>
        Assert.Equal(AbcDigest, Sm3Crypto.ComputeSm3Hex("abc"));

    [Fact]
    public void ComputeHmacSm3Hex_MatchesIndependentValue() =>
        Assert.Equal(
            "bd4a34077888162b210645b8ebf74b9af357303789357a27c7fc457244ebd398",
            Sm3Crypto.ComputeHmacSm3Hex("key", "The quick brown fox jumps over the lazy dog"));

    /// <summary>
    /// Uppercase, 63 characters and a non-hex 'g' all fail, and null returns false rather than
    /// throwing.
    /// </summary>
    [Theory]
    [InlineData(AbcDigest, true)]
    [InlineData("66C7F0F462EEEDD9D1F2D46BDC10E4E24167C4875CF2F7A2297DA02B8F4BA8E0", false)]
    [InlineData("66c7f0f462eeedd9d1f2d46bdc10e4e24167c4875cf2f7a2297da02b8f4ba8e", false)]
    [InlineData("g6c7f0f462eeedd9d1f2d46bdc10e4e24167c4875cf2f7a2297da02b8f4ba8e0", false)]
    [InlineData(null, false)]
    public void IsSm3Hex_AcceptsOnlyLowercaseHexOf64(string? value, bool expected) =>
        Assert.Equal(expected, Sm3Crypto.IsSm3Hex(value!));

    /// <summary>
    /// Only the actual value is trimmed and lowercased before comparing, so the padded uppercase
    /// digest matches, while a changed last digit or null does not.
    /// </summary>
    [Theory]
    [InlineData(" 66C7F0F462EEEDD9D1F2D46BDC10E4E24167C4875CF2F7A2297DA02B8F4BA8E0 ", true)]
    [InlineData("66c7f0f462eeedd9d1f2d46bdc10e4e24167c4875cf2f7a2297da02b8f4ba8e1", false)]
    [InlineData(null, false)]
    public void FixedTimeEqualsHex_NormalisesActualAndRejectsBlank(string? actual, bool result) =>
        Assert.Equal(result, Sm3Crypto.FixedTimeEqualsHex(AbcDigest, actual!));
}
