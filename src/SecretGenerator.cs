/*
 * Produces random secrets and client identifiers from the cryptographic random number generator,
 * both made only of URL-safe characters.
 */
using System.Security.Cryptography;

namespace Oblalix.Net.Security;

/// <summary>
/// 生成密钥与客户端标识（保证 URL 安全）。
/// </summary>
public static class SecretGenerator
{
    public const int DefaultSecretLength = 32;

    public const string DefaultClientIdPrefix = "cli_";

    private const string SecretAlphabet = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    /// <summary>
    /// 生成密钥（仅包含 URL 安全字符，避免易混淆字符）。
    /// </summary>
    public static string GenerateSecret(int length = DefaultSecretLength)
    {
        if (length <= 0)
        {
            // A zero or negative length falls back to 32 instead of throwing.
            length = DefaultSecretLength;
        }

        var chars = new char[length];
        for (var i = 0; i < length; i++)
        {
            chars[i] = SecretAlphabet[RandomNumberGenerator.GetInt32(SecretAlphabet.Length)];
        }

        return new string(chars);
    }

    /// <summary>
    /// 生成客户端 ID（前缀 + 32 位十六进制，全部小写）。
    /// </summary>
    public static string GenerateClientId(string prefix = DefaultClientIdPrefix)
    {
        // 16 random bytes give 32 lowercase hex characters, which follow the prefix.
        var hex = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        return $"{prefix}{hex}";
    }
}
