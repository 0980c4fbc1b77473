using UnityEngine;

/// <summary>
/// A bar that shows what is left: full at 0, empty at MaxValue (the song's progress bar).
/// </summary>
public class ReverseBarScript : BarScript
{
	public override void UpdateBar()
	{
		if (Mathf.Abs(oldValue - currentValue) > minDelta)
		{
			Rect r = barSprite.rect;
			oldValue = currentValue;
			// For example, 25 of 100 keeps 75% of the width.
			r.width *= 1 - Mathf.Clamp(currentValue / maxValue, 0, 1);
			barRenderer.sprite = Sprite.Create(barTexture, r, helperVector, pixelsToUnits);
		}
	}
}
