/*
 * DES helpers that turn a UTF-8 string into Base64-wrapped hex ciphertext and back, plus a
 * platform-name lookup. DESDeCode reverses each step of DESEnCode, so both must be given the same
 * key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Bramero.Sdk
{


	public class BrameroUtils
	{

		public static string DESEnCode(string pToEncrypt, string sKey)
		{
			using DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			byte[] inputByteArray = Encoding.GetEncoding("UTF-8").GetBytes(pToEncrypt);
			// DES needs an 8-byte key and IV, so sKey must encode to exactly 8 ASCII bytes; the
			// same bytes serve as both.
			des.Key = Encoding.ASCII.GetBytes(sKey);
			des.IV = Encoding.ASCII.GetBytes(sKey);

			using MemoryStream ms = new MemoryStream();
			using ICryptoTransform transform = des.CreateEncryptor();
			using CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			// Writes the padded final block; ms.ToArray would otherwise lack the last cipher
			// bytes.
			cs.FlushFinalBlock();

			StringBuilder s = new StringBuilder();
			foreach (byte b in ms.ToArray())
			{
				s.AppendFormat("{0:X2}", b);
			}

			// Two layers are added over the cipher. Each byte becomes two uppercase hex characters
			// (0x0A gives "0A"), then that text is Base64-encoded, so n cipher bytes give Base64
			// of 2n bytes.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(s.ToString()));
		}

		public static string DESDeCode(string code, string sKey)
		{
			string pToDecrypt = Encoding.UTF8.GetString(Convert.FromBase64String(code));
			using DESCryptoServiceProvider des = new DESCryptoServiceProvider();

			byte[] inputByteArray = new byte[pToDecrypt.Length / 2];

			// Parses hex pairs after the Base64 layer is removed; an odd trailing character is
			// dropped by the integer division.
			for (int i = 0; i < pToDecrypt.Length / 2; i++)
			{
				int v = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
				inputByteArray[i] = (byte)v;
			}

			des.Key = Encoding.ASCII.GetBytes(sKey);
			des.IV = Encoding.ASCII.GetBytes(sKey);
			using MemoryStream ms = new MemoryStream();
			using ICryptoTransform transform = des.CreateDecryptor();
			using CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			cs.FlushFinalBlock();
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static string getPlatform()
		{
			return Application.platform.ToString();
		}

	}
}
