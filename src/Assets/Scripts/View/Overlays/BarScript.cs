using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws a growing bar by cropping the sprite's width to currentValue / maxValue.
/// </summary>
public class BarScript : MonoBehaviour 
{

	/// <summary>
	/// Ustawia maksymalną wartość rosnącego paska (np. procentowe postępy w trenowaniu klawiszy).
	/// </summary>
	protected float maxValue = 100;

	/// <summary>
	/// Ustawia odstęp czasu pomiędzy kolejnymi aktualizacjami paska.
	/// </summary>
	/// <value>Czas w sekundach.</value>
	protected float updateTime = 0.1f;

	/// <summary>
	/// Currents the value.
	/// </summary>
	public float currentValue;

	/// <summary>
	/// Starting at -1 forces the first update to 0 whenever minDelta is below 1.
	/// </summary>
	protected float oldValue = -1;
	protected float pixelsToUnits;

	protected SpriteRenderer barRenderer;
	protected Sprite barSprite;
	protected Texture2D barTexture;

	protected GameObject getPrize;
	protected GameObject complete;

	protected bool secondChild;
	protected bool thirdChild;
	protected float PrizeOriginY;
	protected float minDelta;
	protected Vector3 helperVector;
	
	public virtual void Init()
	{
		// The pivot sits at the left edge and the vertical middle, so cropping the width shortens
		// the bar from the right.
		helperVector = new Vector2(0, 0.5f);
		barRenderer = transform.Find("BarTexture").gameObject.GetComponent<SpriteRenderer>();
		barSprite = barRenderer.sprite;
		barTexture = barSprite.texture;
		// Pixels per world unit; for example, a 200 px sprite that is 2 units wide gives 100.
		pixelsToUnits = barSprite.rect.width/barSprite.bounds.size.x;
		// This is the value change worth one texture pixel. For example, a MaxValue of 100 on a
		// 200 px texture gives 0.5.
		minDelta = MaxValue / barTexture.width;
		// The new sprites pivot on their left edge. Moving left by bounds.max.x lines that edge up
		// with the original sprite's left edge when its pivot was centred.
		barRenderer.gameObject.transform.localPosition -= new Vector3(barSprite.bounds.max.x, 0);

		if(transform.FindChild("GetPrize")) 
		{		
			getPrize = transform.FindChild("GetPrize").gameObject;
			PrizeOriginY = getPrize.transform.localPosition.y;	
			secondChild = true;
		}
		
		if(transform.FindChild("Complete"))
		{
			complete = transform.FindChild("Complete").gameObject;
			// When both children exist, the value from Complete wins.
			PrizeOriginY = complete.transform.localPosition.y;
			thirdChild = true;
		}
	}
	public virtual void UpdateBar() 
	{
		// Changes worth less than one pixel do not rebuild the sprite.
		if(Mathf.Abs(oldValue - currentValue) > minDelta)
		{
			
			Rect r = barSprite.rect;
			oldValue = currentValue;
			float percentValue		= currentValue / maxValue;
			// Values outside 0 to maxValue draw an empty or full bar.
			percentValue 			= Mathf.Clamp(percentValue, 0, 1);
			r.width					*= percentValue;
			// For example, 25 of 100 on a 200 px sprite gives a width of 50 px.
			Sprite newbarSprite 	= Sprite.Create (barTexture, r, helperVector, pixelsToUnits);
			barRenderer.sprite 		= newbarSprite;
			newbarSprite 			 = null;
		}
	}
	
	
	/// <summary>
	/// Sets the maksymalna wartość paska.
	/// </summary>
	/// <value>The new value.</value>
	public float MaxValue 
	{
		get
		{
			return maxValue;
		}
		set
		{
			maxValue = value;
			// Init must run first, because barTexture is read here.
			minDelta = MaxValue / barTexture.width;
		}
	}
	/// <summary>
	/// Sets the czas aktualizacji paska.
	/// </summary>
	/// <value>The new value.</value>
	public float UpdateTime
	{
		get
		{
			return updateTime;
		}
		set
		{
			updateTime = value;
		}
	}
	/// <summary>
	/// Sets the aktualna wartość do wyświetlenia na pasku.
	/// </summary>
	/// <value>The new value.</value>
	/// 
	public float CurrentValue 
	{
		get 
		{
			return currentValue;
		}
		
		set 
		{
			currentValue = value;
			UpdateBar();
		}
	}

	void OnEnable()
	{
		// Init runs once. Each later enable only redraws the bar as empty.
		if (!barRenderer)
		{
			Init();
		}
		CurrentValue = 0;
	}
	
	IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds (updateTime);	
			Debug.Log("UpdateCoroutine");
			UpdateBar();
		}
	}

}
