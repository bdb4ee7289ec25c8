/*
 * Static helpers that hash UTF-8 text with SHA-1. One returns the raw 20-byte digest, one returns
 * it as 40 lowercase hex characters, and one appends a fixed suffix before hashing.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

namespace CyvaRex
{
	namespace SportsParty
	{
		/// <summary>
		/// Script con scripts de seguridad y cifrado.
		/// </summary>
		public class Seguridad : MonoBehaviour
		{
			/// <summary>
			/// Hashea una cadena de texto.
			/// </summary>
			/// <returns>El array de byte con la información cifrada.</returns>
			/// <param name="cadena">La cadena de texto a cifrar.</param>
			public static byte[] Hashea(string cadena)
			{
				// Crea un objeto de cálculo de tipo SHA1
				HashAlgorithm algoritmo = SHA1.Create();
				
				// Cálculo de la clave en bytes
				return algoritmo.ComputeHash(Encoding.UTF8.GetBytes(cadena));
			}
			
			/// <summary>
			/// Hashea una cadena de texto.
			/// </summary>
			/// <returns>La cadena cifrada con SHA1.</returns>
			/// <param name="cadena">La cadena de texto a cifrar.</param>
			public static string HasheaCadena(string cadena)
			{
				// Cálculo del código SHA1 de la clave
				StringBuilder sb = new StringBuilder();
				foreach (byte b in Hashea(cadena))
				{
					// Each byte becomes two lowercase hex digits with a leading zero, so 10
					// becomes "0a" and 255 becomes "ff".
					sb.Append(b.ToString("x2"));
				}
				
				return sb.ToString();
			}
			
			/// <summary>
			/// Hashea una cadena de texto fijando un Salt.
			/// </summary>
			/// <returns>La cadena cifrada con SHA1.</returns>
			/// <param name="cadena">La cadena de texto a cifrar.</param>
			public static string HasheaCadenaSalt(string cadena)
			{
				// The suffix goes after the input, so a hash made here only matches one built by
				// appending the same suffix to the same text.
				return HasheaCadena(cadena + "SALT_PLACEHOLDER");
			}
		}
	}
}
