// Stand-in for NGUI, the UI library the game's scripts draw with (UIWidget, UILabel, UISprite,
// UITexture, NGUITools, EventDelegate): only the members the scripts call. Widgets keep their state
// as plain values; nothing is drawn. Not NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	int mWidth = 100, mHeight = 100;
	public float aspectRatio = 1f;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public Color color = Color.white;

	/// <summary>With BasedOnWidth the height follows by the aspect ratio; while Free the ratio follows the size.</summary>
	public int width
	{
		get { return mWidth; }
		set { SetSize(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.FloorToInt(value / aspectRatio + 0.5f) : mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetSize(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.FloorToInt(value * aspectRatio + 0.5f) : mWidth, value); }
	}

	protected void SetSize(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.Free && h > 0) aspectRatio = 1f * w / h;
	}

	/// <summary>Sizes the widget to its content; a sprite has no atlas here and keeps its size.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		if (mainTexture != null) SetSize(mainTexture.width, mainTexture.height);
	}
}

public static class NGUITools
{
	/// <summary>Copies the prefab under the parent, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var child = (GameObject)Object.Instantiate(prefab);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback callback) { this.callback = callback; }

	public static void Execute(List<EventDelegate> list)
	{
		foreach (var del in list) del.callback();
	}
}
