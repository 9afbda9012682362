/*
 * Encrypts and decrypts strings with DES, deriving the 8-byte key and IV from a secret string.
 * Crypt turns the text into UTF-16 bytes, encrypts them and returns Base64. Decrypt reverses those
 * steps, so both calls need the same secret.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class KeyChainCrypto
{
    /// <summary>
    /// The key is the first eight UTF-8 bytes of the secret, repeating its last byte when the
    /// secret is shorter. The IV is the last eight bytes in reverse, padded with the first byte.
    /// For "abc", the key is a,b,c,c,c,c,c,c and the IV is c,b,a,a,a,a,a,a. An empty secret leaves
    /// no byte to index, so it throws.
    /// </summary>
    private static void GetKeys( string secret, out byte[] key, out byte[] iv )
    {
        byte[] keys = Encoding.UTF8.GetBytes( secret );

        key = new byte[8];
        iv  = new byte[8];

        for( int i = 0; i < key.Length; i++ )
        {
            if( keys.Length <= i )
                key[i] = keys[keys.Length - 1];
            else
                key[i] = keys[i];
        }

        for( int i = 0; i < iv.Length; i++ )
        {
            if( keys.Length - 1 - i < 0 )
                iv[i] = keys[0];
            else
                iv[i] = keys[keys.Length - 1 - i];
        }
    }

    public static string Crypt( string text, string secret )
    {
        byte[] key, iv;
        GetKeys( secret, out key, out iv );
        SymmetricAlgorithm algo = DES.Create();
        ICryptoTransform transform = algo.CreateEncryptor( key, iv );
        byte[] inputBytes = Encoding.Unicode.GetBytes( text );
        byte[] outputBytes = transform.TransformFinalBlock( inputBytes, 0, inputBytes.Length );
        return Convert.ToBase64String( outputBytes );
    }

    public static string Decrypt( string text, string secret )
    {
        byte[] key, iv;
        GetKeys( secret, out key, out iv );
        SymmetricAlgorithm algo = DES.Create();
        ICryptoTransform transform = algo.CreateDecryptor( key, iv );
        byte[] inputBytes = Convert.FromBase64String( text );
        byte[] outputBytes = transform.TransformFinalBlock( inputBytes, 0, inputBytes.Length );
        return Encoding.Unicode.GetString( outputBytes );
    }
}
