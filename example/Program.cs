/*
 * Command-line demo that hashes the first argument with SM3 and with HMAC-SM3 keyed by the second,
 * derives a PBKDF2 key from the first with a new salt, re-derives with each argument to compare,
 * and prints a new client id and secret.
 */
using Oblalix.Net.Security;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <text> <key>");
    return 1;
}

var text = args[0];
var key = args[1];
Console.WriteLine($"sm3:       {Sm3Crypto.ComputeSm3Hex(text)}");
Console.WriteLine($"hmac-sm3:  {Sm3Crypto.ComputeHmacSm3Hex(key, text)}");

// The text is the password; the salt is fresh on every run.
const int iterations = 10000;
var salt = Pbkdf2Sm3.GenerateSalt();
var derived = Pbkdf2Sm3.DeriveKey(text, salt, iterations);
Console.WriteLine($"salt:      {Convert.ToHexString(salt).ToLowerInvariant()}");
Console.WriteLine($"pbkdf2:    {Convert.ToHexString(derived).ToLowerInvariant()} ({iterations} iterations)");
// Same password, salt and iteration count must give the same bytes, so this line checks that
// derivation repeats; the next line differs unless both arguments are equal.
Console.WriteLine($"text as password verifies: {Pbkdf2Sm3.FixedTimeEquals(derived, Pbkdf2Sm3.DeriveKey(text, salt, iterations))}");
Console.WriteLine($"key as password verifies:  {Pbkdf2Sm3.FixedTimeEquals(derived, Pbkdf2Sm3.DeriveKey(key, salt, iterations))}");

Console.WriteLine($"client id: {SecretGenerator.GenerateClientId()}");
Console.WriteLine($"secret:    {SecretGenerator.GenerateSecret()}");
return 0;
