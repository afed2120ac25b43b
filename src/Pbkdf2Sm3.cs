/*
 * Derives keys from passwords with PBKDF2 over HMAC-SM3 from BouncyCastle, and also supplies
 * random salts and a constant-time byte comparison. A caller generates a salt and passes it to
 * DeriveKey with the password and an iteration count. A stored result is then checked against a
 * fresh derivation with FixedTimeEquals.
 */
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace Oblalix.Net.Security;

/// <summary>
/// 基于 HMAC-SM3 的 PBKDF2 实现（SM3 不是 .NET 内置摘要算法，故自行推导）。
/// </summary>
public static class Pbkdf2Sm3
{
    /// <summary>
    /// Size of one SM3 output, which is also the size of each PBKDF2 block.
    /// </summary>
    public const int HashSizeBytes = 32;

    public const int DefaultSaltSizeBytes = 16;

    /// <summary>
    /// 生成随机盐。
    /// </summary>
    public static byte[] GenerateSalt(int sizeBytes = DefaultSaltSizeBytes)
    {
        if (sizeBytes <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(sizeBytes), "盐长度必须大于 0");
        }

        return RandomNumberGenerator.GetBytes(sizeBytes);
    }

    /// <summary>
    /// 使用 PBKDF2-HMAC-SM3 派生密钥。
    /// </summary>
    public static byte[] DeriveKey(string password, byte[] salt, int iterations, int outputBytes = HashSizeBytes)
    {
        ArgumentNullException.ThrowIfNull(password);
        ArgumentNullException.ThrowIfNull(salt);

        if (iterations <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(iterations), "迭代次数必须大于 0");
        }

        if (outputBytes <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(outputBytes), "输出长度必须大于 0");
        }

        var passwordBytes = Encoding.UTF8.GetBytes(password);
        // Ceiling division: for 40 output bytes, (40 + 31) / 32 = 2 blocks, so 64 bytes are
        // derived and then trimmed to 40.
        var blockCount = (outputBytes + HashSizeBytes - 1) / HashSizeBytes;
        var derived = new byte[blockCount * HashSizeBytes];
        for (var blockNumber = 1; blockNumber <= blockCount; blockNumber++)
        {
            var mac = new HMac(new SM3Digest());
            mac.Init(new KeyParameter(passwordBytes));
            // The block index is a four-byte big-endian counter starting at 1 (block 1 is 00 00 00
            // 01), and it is appended after the salt.
            var blockBytes = new[]
            {
                (byte)(blockNumber >> 24),
                (byte)(blockNumber >> 16),
                (byte)(blockNumber >> 8),
                (byte)blockNumber
            };

            mac.BlockUpdate(salt, 0, salt.Length);
            mac.BlockUpdate(blockBytes, 0, blockBytes.Length);

            var u = new byte[HashSizeBytes];
            mac.DoFinal(u, 0);
            var xor = (byte[])u.Clone();
            // DoFinal leaves the HMAC keyed with the password again, so each round hashes only the
            // previous U. With iterations of 1 the loop is skipped and the first U is the block.
            for (var i = 1; i < iterations; i++)
            {
                mac.BlockUpdate(u, 0, HashSizeBytes);
                mac.DoFinal(u, 0);
                for (var j = 0; j < HashSizeBytes; j++)
                {
                    xor[j] ^= u[j];
                }
            }

            Buffer.BlockCopy(xor, 0, derived, (blockNumber - 1) * HashSizeBytes, HashSizeBytes);
        }

        return derived[..outputBytes];
    }

    /// <summary>
    /// 常量时间比较两段字节是否相等。
    /// </summary>
    public static bool FixedTimeEquals(byte[] left, byte[] right) => CryptographicOperations.FixedTimeEquals(left, right);
}
