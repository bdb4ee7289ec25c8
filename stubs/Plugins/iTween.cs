// Replaces the iTween plug-in (see README.md), for the part the code calls: ValueTo moves a float
// from "from" to "to" over "time" seconds with an ease, calling "onupdate" by SendMessage every
// frame and "oncomplete" at the end. Each tween is one iTween component on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// The standard list in the standard order (inspector data stores it by number).
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
		easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
		easeInOutElastic, punch
	}

	float desde, hasta, duracion, transcurrido;
	EaseType ease;
	string alActualizar, alCompletar;
	bool sinEscala, terminado;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>
	/// In this stub only float values are tweened, read through Convert.ToSingle, whereas the
	/// iTween plug-in's ValueTo also tweens Vector3, Color and Rect. Keys such as delay, looptype,
	/// onupdatetarget and oncompletetarget are ignored here, so callbacks always go to the target
	/// itself and start at once.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var t = target.AddComponent<iTween>();
		t.desde = Numero(Lee(args, "from"));
		t.hasta = Numero(Lee(args, "to"));
		t.duracion = Lee(args, "time") is object d ? Numero(d) : 1;
		t.alActualizar = Lee(args, "onupdate") as string;
		t.alCompletar = Lee(args, "oncomplete") as string;
		t.sinEscala = Lee(args, "ignoretimescale") is bool b && b;
		var e = Lee(args, "easetype");
		t.ease = e is EaseType et ? et : e is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : EaseType.easeOutExpo;
	}

	// Ends the object's tweens without calling their oncomplete.
	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) { t.terminado = true; Destroy(t); }
	}

	static object Lee(Hashtable h, string clave)
	{
		foreach (DictionaryEntry e in h)
			if (string.Equals(e.Key as string, clave, StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	static float Numero(object v) => v == null ? 0 : Convert.ToSingle(v);

	void Update()
	{
		if (terminado) return;
		transcurrido += sinEscala ? Time.unscaledDeltaTime : Time.deltaTime;
		float p = duracion <= 0 ? 1 : Math.Min(1, transcurrido / duracion);
		float v = p >= 1 ? hasta : Ease(ease, desde, hasta, p);
		if (alActualizar != null) gameObject.SendMessage(alActualizar, v);
		if (p < 1 || terminado) return;
		terminado = true;
		if (alCompletar != null) gameObject.SendMessage(alCompletar);
		Destroy(this);
	}

	// Robert Penner's easing equations: from s to f at t in [0, 1].
	static float Ease(EaseType e, float s, float f, float t)
	{
		float d = f - s;
		switch (e)
		{
			case EaseType.linear: return s + d * t;
			case EaseType.easeInQuad: return s + d * t * t;
			case EaseType.easeOutQuad: return s - d * t * (t - 2);
			case EaseType.easeInOutQuad: return EnDos(t, s, d, x => x * x);
			case EaseType.easeInCubic: return s + d * t * t * t;
			case EaseType.easeOutCubic: t--; return s + d * (t * t * t + 1);
			case EaseType.easeInOutCubic: return EnDos(t, s, d, x => x * x * x);
			case EaseType.easeInQuart: return s + d * t * t * t * t;
			case EaseType.easeOutQuart: t--; return s - d * (t * t * t * t - 1);
			case EaseType.easeInOutQuart: return EnDos(t, s, d, x => x * x * x * x);
			case EaseType.easeInQuint: return s + d * t * t * t * t * t;
			case EaseType.easeOutQuint: t--; return s + d * (t * t * t * t * t + 1);
			case EaseType.easeInOutQuint: return EnDos(t, s, d, x => x * x * x * x * x);
			case EaseType.easeInSine: return s + d - d * MathF.Cos(t * MathF.PI / 2);
			case EaseType.easeOutSine: return s + d * MathF.Sin(t * MathF.PI / 2);
			case EaseType.easeInOutSine: return s - d / 2 * (MathF.Cos(MathF.PI * t) - 1);
			case EaseType.easeInExpo: return t == 0 ? s : s + d * MathF.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return s + d * (1 - MathF.Pow(2, -10 * t));
			case EaseType.easeInOutExpo: return EnDos(t, s, d, x => x == 0 ? 0 : MathF.Pow(2, 10 * (x - 1)));
			case EaseType.easeInCirc: return s - d * (MathF.Sqrt(1 - t * t) - 1);
			case EaseType.easeOutCirc: t--; return s + d * MathF.Sqrt(1 - t * t);
			case EaseType.easeInOutCirc: return EnDos(t, s, d, x => 1 - MathF.Sqrt(1 - x * x));
			case EaseType.easeInBounce: return s + d - Rebote(1 - t) * d;
			case EaseType.easeOutBounce: return s + d * Rebote(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? s + d / 2 * (1 - Rebote(1 - 2 * t)) : s + d / 2 * (1 + Rebote(2 * t - 1));
			case EaseType.easeInBack: return s + d * Atras(t);
			case EaseType.easeOutBack: return s + d * (1 - Atras(1 - t));
			case EaseType.easeInOutBack: return EnDos(t, s, d, Atras);
			case EaseType.easeInElastic: return s + d * (1 - Elastico(1 - t));
			case EaseType.easeInOutElastic: return t < 0.5f ? s + d / 2 * (1 - Elastico(1 - 2 * t)) : s + d / 2 * (1 + Elastico(2 * t - 1));
			case EaseType.spring: return s + d * (1 - MathF.Cos(t * MathF.PI * 2.5f) * MathF.Exp(-6 * t));
			default: return s + d * Elastico(t);  // easeOutElastic, punch
		}
	}

	// In-out from an ease-in curve g over [0, 1]: g for the first half, mirrored for the second.
	static float EnDos(float t, float s, float d, Func<float, float> g)
		=> t < 0.5f ? s + d / 2 * g(2 * t) : s + d - d / 2 * g(2 - 2 * t);

	static float Rebote(float t)
	{
		const float k = 7.5625f, w = 2.75f;
		if (t < 1 / w) return k * t * t;
		if (t < 2 / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
		if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
		t -= 2.625f / w; return k * t * t + 0.984375f;
	}

	static float Atras(float t) { const float o = 1.70158f; return t * t * ((o + 1) * t - o); }

	// Ease-out elastic from 0 to 1.
	static float Elastico(float t)
	{
		if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
		const float p = 0.3f;
		return MathF.Pow(2, -10 * t) * MathF.Sin((t - p / 4) * 2 * MathF.PI / p) + 1;
	}
}
