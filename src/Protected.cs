/*
 * Keeps named float and int values only as encrypted Base64 strings in two hashtables. Every read
 * decrypts and parses the stored string, and every write formats and re-encrypts it. Numbers are
 * converted with the invariant culture and encrypted with Rijndael and PKCS7 padding, using a key
 * and IV built from the two static strings. A name that has never been set reads as 0. One
 * instance survives scene loads, and any later copy destroys its own game object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

/// <summary>
/// Protected unit
/// </summary>
[System.Serializable]
public class Protected : MonoBehaviour {
	public Hashtable hashFloats = new Hashtable();
	public Hashtable hashInts = new Hashtable();
	
	/// <summary>
	/// Its ASCII bytes become the IV, so it must stay 16 ASCII characters to match the default
	/// 128-bit block size, or setting the IV throws.
	/// </summary>
	private static string k1 = "IV_PLACEHOLDER16";
	/// <summary>
	/// Its ASCII bytes become the key, so its length must be a valid key size of 16, 24 or 32
	/// bytes.
	/// </summary>
	private static string k2 = "KEY_PLACEHOLDER_32_CHARACTERS___";
	public static Protected instance;
	
	
	
	public void Awake () {
		if (instance != null) {
			Destroy(gameObject);
		}
		else {
			instance = this;
			// DontDestroyOnLoad only keeps root objects, so the object is detached from any parent
			// first.
			transform.parent = null;
			DontDestroyOnLoad(gameObject);
		}
	}


	
	// -- Floats -----------------------	
	public float AddToFloat ( string name, float value ) {
		// A name with no stored value starts from value itself rather than from a decrypted sum.
		if (hashFloats[name] == null) {
			return SetFloat(name, value);
		}
		
		string h = Decrypt((string)hashFloats[name]);
		float f = float.Parse(h, NumberFormatInfo.InvariantInfo);
		return SetFloat(name, f + value);
	}
	
	
	public float SetFloat ( string name, float value ) {
		// The invariant culture keeps the decimal point parseable by the invariant-culture parse
		// in GetFloat and AddToFloat, whatever the locale.
		hashFloats[name] = Encrypt(value.ToString(NumberFormatInfo.InvariantInfo));
		return value;
	}
	
	
	public float GetFloat ( string name ) {
		string h = (string)hashFloats[name];
		if (h != null) {
			return float.Parse(Decrypt(h), NumberFormatInfo.InvariantInfo);
		}
		return 0;
	}
	// ---------------------------------


	// -- Int -----------------------	
	public int AddToInt ( string name, int value ) {
		if (hashInts[name] == null) {
			return SetInt(name, value);
		}
		
		string h = Decrypt((string)hashInts[name]);
		int i = int.Parse(h, NumberFormatInfo.InvariantInfo);
		// checked makes an overflowing sum throw OverflowException instead of wrapping, and the
		// stored value stays unchanged.
		return SetInt(name, checked(i + value));
	}
	
	
	public int SetInt ( string name, int value ) {
		hashInts[name] = Encrypt(value.ToString(NumberFormatInfo.InvariantInfo));
		return value;
	}
	
	
		
	public int GetInt ( string name ) {
		string h = (string)hashInts[name];
		if (h != null) {
			return int.Parse(Decrypt(h), NumberFormatInfo.InvariantInfo);
		}
		return 0;
	}
	// ---------------------------------




	// ----------------------------------------------------
	// aes encryption
	
	public static string Encrypt ( string data ) {
		// Check arguments. 
		if (string.IsNullOrEmpty(data))
			return string.Empty;
		
		Rijndael aesAlg = null;		
		aesAlg = Rijndael.Create();
		aesAlg.Padding = PaddingMode.PKCS7;
		aesAlg.IV = System.Text.Encoding.ASCII.GetBytes(k1);
		aesAlg.Key = System.Text.Encoding.ASCII.GetBytes(k2);
		
		// Text is encoded as UTF-16 here and decoded as UTF-16 in Decrypt; changing only one side
		// garbles the values.
		byte[] buffer = System.Text.Encoding.Unicode.GetBytes(data);
		MemoryStream msEncrypt = new MemoryStream();
		CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write);
		csEncrypt.Write(buffer, 0, buffer.Length);
		// Writes the final padded block; without it, the last block of ciphertext would be
		// missing.
		csEncrypt.FlushFinalBlock();
		csEncrypt.Close();
		byte[] encrypted = msEncrypt.ToArray();
		msEncrypt.Close();
		
		// Return the encrypted bytes from the memory stream. 
		return Convert.ToBase64String(encrypted);
	}
	
	
	public static string Decrypt ( string data ) {
		// Check arguments. 
		if (string.IsNullOrEmpty(data))
			return string.Empty;

		// Input that is not Base64 throws FormatException here; a wrong key or damaged bytes can
		// throw CryptographicException at FlushFinalBlock when the padding is checked.
		byte[] bytes = Convert.FromBase64String(data);
		if (bytes.Length < 8) {
			throw new ArgumentException("Invalid input data"); 
		}

		Rijndael aesAlg = null; 
		// Create an Rijndael object with the specified key and IV. 		
		aesAlg = Rijndael.Create();
		aesAlg.Padding = PaddingMode.PKCS7;
		aesAlg.IV = System.Text.Encoding.ASCII.GetBytes(k1);
		aesAlg.Key = System.Text.Encoding.ASCII.GetBytes(k2);
		
		// Create the streams used for decryption. 
		MemoryStream msDecrypt = new MemoryStream();
		// In write mode, ciphertext is pushed through the decryptor and the plaintext collects in
		// msDecrypt.
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Write);
		csDecrypt.Write(bytes, 0, bytes.Length);
		csDecrypt.FlushFinalBlock();
		csDecrypt.Close();
		byte[] decrypted = msDecrypt.ToArray();
		msDecrypt.Close();
		
		// Return the decrypted bytes from the memory stream as a string. 
		return System.Text.Encoding.Unicode.GetString(decrypted);
	}
	
	// ----------------------------------------------------
}
