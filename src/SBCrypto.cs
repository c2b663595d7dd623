using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Password hashing for the game server: lowercase hex SHA-256 of the hash key followed by the password.
/// </summary>
public static class SBCrypto
{
	public static string EncryptPassword(string inPassword, string inHashKey)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes((inHashKey ?? string.Empty) + inPassword));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
			sb.Append(hash[i].ToString("x2"));
		return sb.ToString();
	}
}
