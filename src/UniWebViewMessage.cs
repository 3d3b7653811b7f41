/*
 * Parses a URL-style message from web content into scheme, path and query arguments. The text
 * before the first "://" becomes the scheme, and the rest is split at '?' into a path with
 * trailing slashes trimmed and an '&'-separated query whose values are URL-unescaped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Structure to represent a message sent from page under UniWebView management.
/// </summary>
public struct UniWebViewMessage
{
	/// <summary>
	/// The raw message string sent from web content.
	/// </summary>
	public string rawMessage { private set; get; }
	
	/// <summary>
	/// The scheme of this message.
	/// </summary>
	public string scheme { private set; get; }
	
	/// <summary>
	/// The path part of this message. It is a "/" spitted string in raw url.
	/// </summary>
	public string path { private set; get; }
	
	/// <summary>
	/// The arguments of this message. It is a dictionary parsed from the query part of the url.
	/// </summary>
	public Dictionary<string, string> args { private set; get; }
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewMessage"/> class, using a raw message url.
	/// </summary>
	/// <param name="rawMessage">The raw url message.</param>
	public UniWebViewMessage(string rawMessage) : this()
	{
		this.rawMessage = rawMessage;
		
		var urlComponents = rawMessage.Split(new string[] { "://" }, StringSplitOptions.None);
		
		if (urlComponents.Length >= 2)
		{
			scheme = urlComponents[0];
			
			var left = string.Empty;
			// Joins the remaining pieces without the separator, so any later "://" is dropped from
			// the path.
			for (int i = 1; i < urlComponents.Length; i++)
			{
				left += urlComponents[i];
			}
			
			var pathComponents = left.Split(new char[] { '?' });
			path = pathComponents[0].TrimEnd(new char[] { '/' });	

			args = new Dictionary<string, string>();

			if (pathComponents.Length > 1)
			{
				var argsComponents = pathComponents[1].Split(new char[] { '&' });
				foreach (string arg in argsComponents)
				{
					var kvComponents = arg.Split(new char[] { '=' });
					// Pairs without '=' are skipped, and for "a=b=c" only "b" is kept; a repeated
					// key keeps its last value.
					if (kvComponents.Length > 1)
					{
						args[kvComponents[0]] = WWW.UnEscapeURL(kvComponents[1]);
					}
				}
			}
		} 
		else 
		{
			// With no "://" the scheme, path and args all stay null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
