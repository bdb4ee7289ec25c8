// Part of the stand-in for the Unity engine (see README.md): PlayerPrefs, kept in the JSON file
// Motor.FicheroPreferencias names (written on every change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static string fichero;
		// Each value is stored with its kind: "i:5", "s:text".
		static Dictionary<string, string> datos = new Dictionary<string, string>();

		internal static void Abre(string ruta)
		{
			fichero = ruta;
			var texto = ruta != null && File.Exists(ruta) ? File.ReadAllText(ruta) : "";
			// A missing or empty file means no prefs yet.
			datos = texto.Trim().Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string>>(texto) : new Dictionary<string, string>();
		}

		public static void Save() { if (fichero != null) File.WriteAllText(fichero, JsonSerializer.Serialize(datos)); }

		static string Lee(string key, char tipo) => datos.TryGetValue(key, out var v) && v[0] == tipo ? v.Substring(2) : null;
		static void Pon(string key, char tipo, string v) { datos[key] = tipo + ":" + v; Save(); }

		public static bool HasKey(string key) => datos.ContainsKey(key);
		public static void DeleteKey(string key) { datos.Remove(key); Save(); }
		public static void DeleteAll() { datos.Clear(); Save(); }

		public static int GetInt(string key, int defaultValue = 0) => Lee(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetInt(string key, int value) => Pon(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static string GetString(string key, string defaultValue = "") => Lee(key, 's') ?? defaultValue;
		public static void SetString(string key, string value) => Pon(key, 's', value);
	}
}
