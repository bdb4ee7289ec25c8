using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage) : this() {

		this.rawMessage = rawMessage;

		string[] schemeSplitArray = rawMessage.Split(new string[]{"://"}, StringSplitOptions.None);

		// Without "://" only rawMessage is set; scheme, path and args stay null.
		if (schemeSplitArray.Length >= 2) {
			scheme = schemeSplitArray[0];
			string urlBodyString = string.Empty;
			for (int i = 1; i < schemeSplitArray.Length; i++) {
				urlBodyString = urlBodyString + (i > 1 ? "://" : string.Empty) + schemeSplitArray[i];
			}

			// Only the parts before the first and second '?' are used; anything after a second '?'
			// is dropped.
			string [] pathSplitArray = urlBodyString.Split("?"[0]);
			// Trailing slashes are trimmed, so "act/" and "act" give the same path.
			path = pathSplitArray[0].TrimEnd("/"[0]);
			// args is non-null whenever a scheme was found, even with no query.
			args = new Dictionary<string, string>();

			if (pathSplitArray.Length > 1) {

				string argsPart = pathSplitArray[1];
				string[] argsPartArray = argsPart.Split("&"[0]);
				foreach (string argPart in argsPartArray) {
					// Pairs without '=' are skipped, "k=a=b" keeps only "a", and a repeated key
					// keeps its last value. Keys are not unescaped.
					string[] argString = argPart.Split("="[0]);
					if (argString.Length > 1) {
						args[argString[0]] = WWW.UnEscapeURL(argString[1]);
					}
				}

			}
		} else {
			UnityEngine.Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	/// <summary>
	/// Gets the raw message received from UniWebView. The raw message is the full URL triggered in the web page.
	/// </summary>
	public string rawMessage { get; private set; }

	/// <summary>
	/// Gets the URL scheme of the message.
	/// </summary>
	/// <remarks>
	/// <para>For a URL "uniwebview://myaction?name=abc#hashsample", the scheme is "uniwebview".</para>
	/// </remarks>
	public string scheme { get; private set; }

	/// <summary>
	/// Gets the path of the message.
	/// </summary>
	/// <remarks>
	/// <para>For a URL "uniwebview://myaction?name=abc#hashsample", the path is "myaction".</para>
	/// </remarks>
	public string path { get; private set; }
	
	/// <summary>
	/// Gets the argument dictionary of the message.
	/// </summary>
	/// <remarks>
	/// <para>For a URL "uniwebview://myaction?name=abc", the args is parsed to a dictionary, containing one element: {"name":"abc"}.</para>
	/// <para>If the value of the key contains percent encode string, it will be decoded to UTF8 format.</para>
	/// </remarks>
	public Dictionary<string, string> args { get; private set; }

}
