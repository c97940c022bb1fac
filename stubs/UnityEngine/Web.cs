// Stand-in for Unity's WWW and textures: WWW makes a real HTTP GET with .NET's HttpClient (the
// request completes before the constructor returns; a coroutine that yields it resumes next frame),
// Texture2D decodes with StbImageSharp and encodes PNG with StbImageWriteSharp. Not Unity.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly byte[] bytes = new byte[0];

		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			try
			{
				using (var response = client.GetAsync(url).GetAwaiter().GetResult())
				{
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		/// <summary>A new texture of the downloaded image each time it is read.</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(8, 8, TextureFormat.RGB24, false);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		byte[] pixels;
		int channels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			channels = 3;
			pixels = new byte[width * height * channels];
		}

		/// <summary>Replaces size and pixels with the PNG or JPG image's; false, and unchanged, if it can't be read.</summary>
		public bool LoadImage(byte[] data)
		{
			try
			{
				var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				channels = 4;
				pixels = image.Data;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			var components = channels == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
			using (var stream = new MemoryStream())
			{
				new ImageWriter().WritePng(pixels, width, height, components, stream);
				return stream.ToArray();
			}
		}
	}
}
