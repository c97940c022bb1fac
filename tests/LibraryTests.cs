/*
 * Checks the game's helper code through direct calls: server checksums and ordered Hashtable
 * arrays, the MD5 wrapper, PlayerPrefsX arrays, the pipe-joined LeaderboardScore and HouseAdInfo
 * records, texture fitting and MiniJson. Tests that touch prefs or components run inside a Game
 * built with start: false and disposed by the using block.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The game's library calls, each through its own code.</summary>
public class LibraryTests
{
	static string Md5(string text) { return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant(); }

	[Fact]
	public void ServerHelperChecksumsOrderedArraysAndReturnValidation()
	{
		// GetChecksum hashes the raw string with a fixed suffix joined on, in the lowercase hex
		// form Md5 gives.
		Assert.Equal(Md5("a|b|LICENSE_KEY_PLACEHOLDER"), ServerHelper.GetChecksum("a|b|"));
		var ht = new Hashtable { { "0", "a" }, { "1", "b" }, { "3", "d" } };
		// Keys are read as 0, 1, 2 and on until one is missing, so "3" is never reached and only a
		// and b come back.
		Assert.Equal(new[] { "a", "b" }, ServerHelper.GetOrderedStringArray(ht));
		Assert.Equal("a|b|", ServerHelper.GetOrderChecksumRaw(ht));
		// The same stop applies to nested tables: "2" follows a gap, so one table is returned, and
		// the raw string joins its id values, each followed by |.
		var nested = new Hashtable { { "0", new Hashtable { { "id", "7" } } }, { "2", new Hashtable() } };
		Assert.Equal("7", ServerHelper.GetOrderedHashtableArray(nested)[0]["id"]);
		Assert.Single(ServerHelper.GetOrderedHashtableArray(nested));
		Assert.Equal("7|", ServerHelper.GetOrderedChecksumRawWithKeys(nested, "id"));

		var ok = new Hashtable { { "status", "success" }, { "checksum", ServerHelper.GetChecksum("x|") } };
		// Validation holds only with status success and a checksum equal to GetChecksum of the raw
		// string; a different raw string, a missing checksum or status error each make it fail.
		Assert.True(ServerHelper.ValidateReturnParam(ok, "x|", "Get", "url"));
		Assert.False(ServerHelper.ValidateReturnParam(ok, "y|", "Get", "url"));
		Assert.False(ServerHelper.ValidateReturnParam(new Hashtable { { "status", "success" } }, "x|", "Get", "url"));
		ok["status"] = "error";
		Assert.False(ServerHelper.ValidateReturnParam(ok, "x|", "Get", "url"));
		Assert.False(ServerHelper.ValidateReturnParam(ok, "Get"));
	}

	[Fact]
	public void Md5WrapperGivesTheLowercaseHexDigest()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
	}

	[Fact]
	public void PlayerPrefsXArraysAndVector3RoundTripAndAnEmptyArrayIsNotWritten()
	{
		using (new Game(start: false))
		{
			PlayerPrefsX.SetIntArray("ints", 3, 1, 2);
			Assert.Equal(new[] { 3, 1, 2 }, PlayerPrefsX.GetIntArray("ints"));
			PlayerPrefsX.SetBoolArray("bools", true, false);
			Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("bools"));
			PlayerPrefsX.SetStringArray("strings", "a b", "c");
			Assert.Equal(new[] { "a b", "c" }, PlayerPrefsX.GetStringArray("strings"));
			PlayerPrefsX.SetVector3("v", new Vector3(1.5f, -2, 3));
			var v = PlayerPrefsX.GetVector3("v");
			Assert.Equal(new[] { 1.5f, -2, 3 }, new[] { v.x, v.y, v.z });

			// An empty array writes nothing and returns false; reading the key then gives an empty
			// array, or, with 4 and 2, two copies of 4.
			Assert.False(PlayerPrefsX.SetIntArray("empty"));
			Assert.False(PlayerPrefs.HasKey("empty"));
			Assert.Empty(PlayerPrefsX.GetIntArray("empty"));
			Assert.Equal(new[] { 4, 4 }, PlayerPrefsX.GetIntArray("empty", 4, 2));
		}
	}

	[Fact]
	public void LeaderboardScoreRoundTripsThroughPrefData()
	{
		// prefData joins name, rank and score with |, and the string-array constructor reads them
		// back in that order.
		var score = new LeaderboardScore(new LeaderboardScore("Ann", 3, 42).prefData.Split('|'));
		Assert.Equal(new object[] { "Ann", 3, 42 }, new object[] { score.name, score.rank, score.score });
		Assert.Equal("You|11|1", new LeaderboardScore("You|11|1".Split('|')).prefData);
	}

	[Fact]
	public void HouseAdInfoRoundTripsAndFollowsTheOneOffAndRepeatRules()
	{
		var info = new HouseAdInfo("5|Game|img.png|http://x|3|10|20|2|1");
		Assert.Equal("5|Game|img.png|http://x|3|10|20|2|1", info.playerPrefString);
		// A ninth field of 1 marks the ad clicked; a record without that field is not clicked.
		Assert.True(info.isClicked);
		Assert.False(new HouseAdInfo("5|Game|img.png|http://x|3|10|20|2").isClicked);
		Assert.False(info.isOneOff);
		Assert.False(info.isRepeatCanShow);
		// Raising numLaunchesWaited to 3 is enough to let a repeat show.
		info.numLaunchesWaited = 3;
		Assert.True(info.isRepeatCanShow);
		Assert.True(new HouseAdInfo("6|Game|img.png||0|10|20|0").isOneOff);
	}

	[Fact]
	public void MakePixelPerfectFitsAWideAndATallTextureIntoItsBox()
	{
		using (new Game(start: false))
		{
			var widget = new GameObject("image").AddComponent<UITexture>();
			widget.mainTexture = new Texture2D(400, 100, TextureFormat.RGB24, false);
			// The texture is scaled to fit the 200 by 200 box at its own shape: 400 by 100 halves
			// to 200 by 50, and 100 by 400 to 50 by 200.
			UIWidgetHelper.MakePixelPerfect(widget, 200, 200);
			Assert.Equal(new[] { 200, 50 }, new[] { widget.width, widget.height });
			widget.mainTexture = new Texture2D(100, 400, TextureFormat.RGB24, false);
			UIWidgetHelper.MakePixelPerfect(widget, 200, 200);
			Assert.Equal(new[] { 50, 200 }, new[] { widget.width, widget.height });
		}
	}

	[Fact]
	public void MiniJsonExtensionsRoundTripAHashtable()
	{
		var table = new Hashtable { { "name", "x" }, { "n", 2 }, { "list", new ArrayList { 1, "two", true } } };
		var back = table.toJson().hashtableFromJson();
		Assert.Equal("x", back["name"]);
		// Numbers come back as double, so 2 and 1 return as 2.0 and 1.0; a top-level JSON array
		// gives null.
		Assert.Equal(2.0, back["n"]);
		Assert.Equal(new ArrayList { 1.0, "two", true }, (ArrayList)back["list"]);
		Assert.Null("[1]".hashtableFromJson());
	}
}
