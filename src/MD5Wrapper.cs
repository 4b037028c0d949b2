/*
 * Returns the MD5 digest of a string's UTF-8 bytes as lowercase hexadecimal; each of the 16 hash
 * bytes becomes two characters, giving 32 characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

[NotConvertedAttribute]
[NotRenamedAttribute]
public static class MD5Wrapper
{
    [NotRenamedAttribute]
    public static string Md5Sum( string strToEncrypt )
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes( strToEncrypt );

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash( bytes );

        // Convert the hash bytes to a string (base 16)
        string hashString = string.Empty;

        for( int i = 0; i < hashBytes.Length; i++ )
        {
            // Base-16 conversion drops leading zeros, e.g. 10 gives a, so PadLeft restores 0a.
            hashString += Convert.ToString( hashBytes[ i ], 16 ).PadLeft( 2, '0' );
        }

        return hashString.PadLeft( 32, '0' );
    }
}
