/*
 * Builds checksum strings from Hashtable values joined by "|", hashes them with a stored key
 * through MD5Wrapper, and checks server replies against them. A caller first builds the raw string
 * with one of the GetChecksumRaw variants, then either appends its GetChecksum result to a request
 * with AppendParam or passes the raw string to ValidateReturnParam. That method recomputes the
 * hash and compares it with the checksum the server returned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerHelper
{
	private static string licenseKey = "LICENSE_KEY_PLACEHOLDER";

	public static string AppendParam(string time, string checksum)
	{
		return "&t=" + WWW.EscapeURL(time) + "&checksum=" + checksum;
	}

	public static string GetChecksum(string checksumRaw)
	{
		// The key is appended after the raw string before hashing, so both sides must concatenate
		// in this same order.
		return MD5Wrapper.Md5Sum(checksumRaw + licenseKey);
	}

	#region generate dynamic checksumRaw

	/// <summary>
	/// Reads values stored under the keys "0", "1" and so on, and stops at the first missing index,
	/// so {"0":a,"1":b,"3":c} gives [a,b]. A null table throws inside the try and yields an empty
	/// array.
	/// </summary>
	public static string[] GetOrderedStringArray(Hashtable ht)
	{
		List<string> l = new List<string>();
		try
		{
			for (int i = 0, c = ht.Count; i < c; i++)
			{
				if (!ht.ContainsKey(i.ToString())) break;
				l.Add("" + ht[i.ToString()]);
			}
		}
		catch (System.Exception)
		{
		}
		return l.ToArray();
	}

	/// <summary>
	/// Works like GetOrderedStringArray but for nested tables; an entry that is not a Hashtable is
	/// added as null.
	/// </summary>
	public static Hashtable[] GetOrderedHashtableArray(Hashtable ht)
	{
		List<Hashtable> l = new List<Hashtable>();
		try
		{
			for (int i = 0, c = ht.Count; i < c; i++)
			{
				if (!ht.ContainsKey("" + i)) break;
				l.Add(ht["" + i] as Hashtable);
			}
		}
		catch (System.Exception)
		{
		}
		return l.ToArray();
	}

	/// <summary>
	/// Keys that are absent from ht are skipped, not padded, so the result can be shorter than
	/// keys.
	/// </summary>
	public static string[] GetStringArray(Hashtable ht, params string[] keys)
	{
		List<string> l = new List<string>();
		try
		{
			foreach (var key in keys)
			{
				if (ht.ContainsKey(key))
				{
					l.Add("" + ht[key]);
				}
			}
		}
		catch (System.Exception)
		{
		}
		return l.ToArray();
	}

	/// <summary>
	/// Joins the values with "|" and adds a trailing "|", so [a,b] gives "a|b|" and an empty array
	/// gives an empty string.
	/// </summary>
	public static string GetChecksumRaw(string[] strList)
	{
		return strList.Length > 0 ? (string.Join("|", strList) + "|") : string.Empty;
	}

	public static string GetChecksumRaw(Hashtable ht, params string[] keys) { return GetChecksumRaw(GetStringArray(ht, keys)); }

	public static string GetOrderChecksumRaw(Hashtable ht) { return GetChecksumRaw(GetOrderedStringArray(ht)); }

	/// <summary>
	/// Concatenates the raw string of each nested row in index order; two rows with keys x,y give
	/// "x1|y1|x2|y2|".
	/// </summary>
	public static string GetOrderedChecksumRawWithKeys(Hashtable ht, params string[] keys)
	{
		var rhts = GetOrderedHashtableArray(ht);
		var str = string.Empty;
		foreach (var rht in rhts)
			str += GetChecksumRaw(rht, keys);
		return str;
	}

	#endregion

	public static Hashtable GetHashtable(string str)
	{
		return (Hashtable) MiniJSON.jsonDecode(str);
	}

	/// <summary>
	/// Fails on a null reply, a status other than "success", a missing or null checksum, or a
	/// checksum that differs from GetChecksum(checksumRaw). On a mismatch, both raw strings are
	/// logged only when printError is set and the server sent checksum_raw.
	/// </summary>
	public static bool ValidateReturnParam(Hashtable returnParam, string checksumRaw, string functionName, string url, bool askSynOnError = true, bool printError = true)
	{
		if (returnParam == null) return false; // fail to send data to server
		if (!returnParam.ContainsKey("status") || returnParam["status"] == null || returnParam["status"].ToString() != "success") return false;
		if (!returnParam.ContainsKey("checksum") || returnParam["checksum"] == null) return false;

		if (returnParam["checksum"].ToString() != GetChecksum(checksumRaw))
		{
			if (printError && returnParam.ContainsKey("checksum_raw"))
			{
				Debug.Log(functionName + "(L):" + checksumRaw);
				Debug.Log(functionName + "(R):" + (returnParam["checksum_raw"] != null ? returnParam["checksum_raw"].ToString() : string.Empty));
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks only the status, with no checksum comparison.
	/// </summary>
	public static bool ValidateReturnParam(Hashtable ht, string functionName)
	{
		if (ht == null) return false; // fail to send data to server
		if (!ht.ContainsKey("status") || ht["status"].ToString() != "success") return false;
		return true;
	}

	public static bool IsPost(string functionName)
	{
		// Compares the first four characters of the name with "Post"; a name shorter than four
		// characters makes Substring throw.
		return functionName.Substring(0, 4) == "Post";
	}
}
