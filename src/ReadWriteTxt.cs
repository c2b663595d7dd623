/*
 * Encrypts strings to Base64 text and decrypts them back with Rijndael in ECB mode and PKCS7
 * padding, using a key made from a constant's UTF-8 bytes.
 */
using System.Text;
using System;
using System.IO.Compression;
using System.Security;
using System.Security.Cryptography;

   public class ReadWriteTxt
   {
        private const string _key = "<ENCRYPTION_KEY_PLACEHOLDER_32B>";


       private static string Encrypt(string inString)
       {         
           // Get the bytes of the string
           byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(_key);
           byte[] bytesToBeEncrypted = System.Text.Encoding.UTF8.GetBytes(inString);

           // Rijndael accepts only 16-, 24- or 32-byte keys, so any other UTF-8 length of the key
           // string makes setting Key throw. Padding fills whole 16-byte blocks: 5 input bytes
           // give 16 ciphertext bytes and 24 Base64 characters.
           byte[] bytesEncrypted = new RijndaelManaged()
           {
               Key = keyBytes,
               Mode = CipherMode.ECB,
               Padding =  PaddingMode.PKCS7
           }.CreateEncryptor().TransformFinalBlock(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);

           return  Convert.ToBase64String(bytesEncrypted, 0, bytesEncrypted.Length);
       }

       private static string Decrypt(string inString)
       {
           byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(_key);
           // Malformed Base64 throws here, and a wrong key or altered data normally fails the
           // padding check.
           byte[] bytesToBeDecrypted = System.Convert.FromBase64String(inString);

           byte[] bytesDecrypted =  new RijndaelManaged()
           {
               Key = keyBytes,
               Mode = CipherMode.ECB,
               Padding =  PaddingMode.PKCS7,
           }.CreateDecryptor().TransformFinalBlock(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);

           return Encoding.UTF8.GetString(bytesDecrypted);
       }
   }
