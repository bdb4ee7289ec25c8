// Replaces the analytics wrapper (AnalyticsUtil, Google Analytics hits; see README.md): that
// service is not rebuilt, so each call is only logged.
using UnityEngine;

public static class AnalyticsUtil
{
	public static void GoogleHitPantalla(string pantalla) => Debug.Log("AnalyticsUtil.GoogleHitPantalla(" + pantalla + ")");
	public static void GoogleHitEvento(string categoria, string accion) => Debug.Log("AnalyticsUtil.GoogleHitEvento(" + categoria + ", " + accion + ")");
}
