/*
 * Checks that secrets use only the alphabet below, that zero falls back to the default length, and
 * that client ids are 32 lowercase hex characters after an optional prefix.
 */
namespace Oblalix.Net.Security.Tests;

/// <summary>
/// Secrets and client ids: alphabet, lengths and prefixes.
/// </summary>
public class SecretGeneratorTests
{
    /// <summary>
    /// Letters and digits without l, o, I, O, 0 and 1.
    /// </summary>
    private const string Alphabet = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    [Theory]
    [InlineData(20, 20)]
    [InlineData(0, SecretGenerator.DefaultSecretLength)]
    public void GenerateSecret_UsesTheAlphabetAndFallsBackToTheDefaultLength(int length, int expectedLength)
    {
        var secret = SecretGenerator.GenerateSecret(length);

        Assert.Equal(expectedLength, secret.Length);
        Assert.All(secret, c => Assert.Contains(c, Alphabet));
    }

    [Fact]
    public void GenerateClientId_IsPrefixPlus32LowercaseHex()
    {
        Assert.Matches("^cli_[0-9a-f]{32}$", SecretGenerator.GenerateClientId());
        // A null prefix leaves just the 32 hex characters.
        Assert.Matches("^[0-9a-f]{32}$", SecretGenerator.GenerateClientId(null!));
    }
}
