/*
 * Computes SM3 digests and HMAC-SM3 tags over UTF-8 text as lowercase hex, and validates and
 * compares such hex strings. The 32-byte SM3 digest always becomes 64 hex characters, so
 * ComputeSm3Hex output passes IsSm3Hex. FixedTimeEqualsHex compares a stored digest with a
 * supplied one.
 */
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace Oblalix.Net.Security;

/// <summary>
/// SM3 哈希与 HMAC-SM3 工具。
/// </summary>
public static class Sm3Crypto
{
    public const int Sm3HexLength = 64;

    /// <summary>
    /// 计算字符串的 SM3 哈希。
    /// </summary>
    public static string ComputeSm3Hex(string plainText)
    {
        var digest = new SM3Digest();
        var input = Encoding.UTF8.GetBytes(plainText);
        digest.BlockUpdate(input, 0, input.Length);
        var output = new byte[digest.GetDigestSize()];
        digest.DoFinal(output, 0);
        return Convert.ToHexString(output).ToLowerInvariant();
    }

    /// <summary>
    /// 使用共享密钥计算消息的 HMAC-SM3。
    /// </summary>
    public static string ComputeHmacSm3Hex(string key, string message)
    {
        var mac = new HMac(new SM3Digest());
        // Key and message are both taken as UTF-8 bytes, so the same text always yields the same
        // tag.
        mac.Init(new KeyParameter(Encoding.UTF8.GetBytes(key)));

        var input = Encoding.UTF8.GetBytes(message);
        mac.BlockUpdate(input, 0, input.Length);

        var output = new byte[mac.GetMacSize()];
        mac.DoFinal(output, 0);
        return Convert.ToHexString(output).ToLowerInvariant();
    }

    /// <summary>
    /// 判断字符串是否为 64 位小写 SM3 十六进制摘要。
    /// </summary>
    public static bool IsSm3Hex(string value) =>
        !string.IsNullOrWhiteSpace(value)
            && value.Length == Sm3HexLength
            && value.All(c => c is >= '0' and <= '9' or >= 'a' and <= 'f');

    /// <summary>
    /// 常量时间比较两个 SM3 十六进制摘要。
    /// </summary>
    public static bool FixedTimeEqualsHex(string expected, string actual)
    {
        // A null, empty or whitespace value on either side counts as a mismatch.
        if (string.IsNullOrWhiteSpace(expected) || string.IsNullOrWhiteSpace(actual))
        {
            return false;
        }

        // Only actual is trimmed and lowercased, so expected must already be lowercase hex.
        // Strings whose byte lengths differ compare unequal.
        return CryptographicOperations.FixedTimeEquals(
            Encoding.UTF8.GetBytes(expected),
            Encoding.UTF8.GetBytes(actual.Trim().ToLowerInvariant()));
    }
}
