/*
 * Hashes the UTF-8 bytes of a string with MD5 and renders them as lowercase hex. The check
 * compares hex strings case-insensitively, and one lazily created MD5 instance is shared.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class MD5Hash
{
  private static MD5 _md5Hash;

  public static string GetMd5Hash(string input)
  {
    if ((MD5Hash._md5Hash == null))
      MD5Hash._md5Hash = MD5.Create();
    byte[] hash = MD5Hash._md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = 0; index < hash.Length; ++index)
    {
      // "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes 32 characters.
      stringBuilder.Append(hash[index].ToString("x2"));
    }
    return stringBuilder.ToString();
  }

  public static bool VerifyMd5Hash(string input, string hash)
  {
    if ((MD5Hash._md5Hash == null))
      MD5Hash._md5Hash = MD5.Create();
    string md5Hash = MD5Hash.GetMd5Hash(input);
    // Ordinal ignore-case comparison lets an uppercase hex hash match too.
    return StringComparer.OrdinalIgnoreCase.Compare(md5Hash, hash) == 0;
  }
}
