/*
 * Sizes a widget to its native pixels, then shrinks it to fit a maximum box while keeping its
 * aspect ratio.
 */
using UnityEngine;

public static class UIWidgetHelper {
	public static void MakePixelPerfect(UIWidget widget, int maxWidth, int maxHeight) {
		widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		widget.MakePixelPerfect();
		var maxRatio = 1f * maxWidth / maxHeight;
		// For a 200x100 box (ratio 2) and a native 300x100 widget (ratio 3), the width is clamped
		// to 200 and the height follows at about 67.
		if (widget.aspectRatio >= maxRatio && widget.width > maxWidth) {
			widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			widget.width = maxWidth;
		} else if (widget.aspectRatio < maxRatio && widget.height > maxHeight) {
			widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			widget.height = maxHeight;
		}
	}
}
