/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the digest as lowercase hexadecimal
 * text.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

[UnityEngine.NotConvertedAttribute]
[UnityEngine.NotRenamed]
public static class MD5Wrapper {
	[UnityEngine.NotRenamedAttribute]
    public static string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = string.Empty;

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Convert.ToString(b, 16) drops the leading zero, so 0x0a gives "a"; padding restores
            // "0a" so that each byte always takes two characters.
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        // Sixteen bytes at two characters each already make 32 characters, so this padding leaves
        // the result unchanged.
        return hashString.PadLeft(32, '0');
   }
}
