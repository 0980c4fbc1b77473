/*
 * Every change of position goes through the ListPositionY setter, whether it comes from a pan,
 * from the eased Move coroutine behind MoveList or from ResetListPosition. The setter clamps the
 * value, moves Rows up and places the Slider in proportion down the collider's height. RefreshList
 * stacks the rows again, recomputes the list height and reapplies the position after rows change.
 * A new pan cancels any running MoveList.
 */
using System;
using System.Collections;
using TouchScript.Gestures;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>
	/// A list of rows under its child "Rows", stacked RowsDifference apart (or by their own height when it is 0),
	/// scrolled by a pan or by ListPositionY between 0 (the first row) and ListHeightWithJumpValue (the end).
	/// A child "Slider" shows where the list is.
	/// </summary>
	[RequireComponent(typeof(PanGesture), typeof(BoxCollider2D))]
	public class VerticalSliderList : MonoBehaviour
	{
		#region Fields
		private Transform rows;
		private Transform slider;
		private PanGesture panGesture;
		private BoxCollider2D boxCollider;
		private float listHeight;
		private float listPositionY;

		public event EventHandler<EventArgs> PanStarted;
		#endregion

		#region Properties
		/// <summary>
		/// JumpValue is added to the scroll range, so a negative value shortens it; e.g. a list
		/// height of 10 with JumpValue -4 scrolls only 6.
		/// </summary>
		public float JumpValue { get; set; }

		public float RowsDifference { get; set; }

		/// <summary>
		/// Each frame, Move covers Time.deltaTime times this share of the remaining gap; e.g. 1/6
		/// of it at 60 fps.
		/// </summary>
		public float MovingSpeed { get; set; } = 10f;

		public int ListChildCounts
		{
			get { return Rows.childCount; }
		}

		public float ListHeight
		{
			get { return listHeight; }
		}

		public float ListHeightWithJumpValue
		{
			get { return Mathf.Max(0, listHeight + JumpValue); }
		}

		public bool AllowToMoveList
		{
			// Pans are ignored when there is nothing left to scroll.
			get { return ListHeightWithJumpValue > 0; }
		}

		public bool IsTooHigh
		{
			get { return listPositionY >= ListHeightWithJumpValue; }
		}

		public bool IsTooLow
		{
			get { return listPositionY <= 0; }
		}

		public float ListPositionY
		{
			get { return listPositionY; }
			set
			{
				// The clamp, the Rows move and the slider placement happen together, so they never
				// disagree.
				listPositionY = Mathf.Clamp(value, 0, ListHeightWithJumpValue);
				Rows.localPosition = new Vector3(Rows.localPosition.x, listPositionY, Rows.localPosition.z);
				PlaceSlider();
			}
		}

		public Vector2 SetColidderPosition
		{
			set { Collider.offset = value; }
		}

		public Vector2 ColliderSize
		{
			get { return Collider.size; }
		}

		public bool SliderOn
		{
			get { return Slider.gameObject.activeSelf; }
			set { Slider.gameObject.SetActive(value); }
		}

		private Transform Rows
		{
			get
			{
				if (object.ReferenceEquals(rows, null))
					rows = transform.Find("Rows");
				return rows;
			}
		}

		private Transform Slider
		{
			get
			{
				if (object.ReferenceEquals(slider, null))
					slider = transform.Find("Slider");
				return slider;
			}
		}

		private PanGesture PanGesture
		{
			get
			{
				if (object.ReferenceEquals(panGesture, null))
					panGesture = GetComponent<PanGesture>();
				return panGesture;
			}
		}

		private BoxCollider2D Collider
		{
			get
			{
				if (object.ReferenceEquals(boxCollider, null))
					boxCollider = GetComponent<BoxCollider2D>();
				return boxCollider;
			}
		}
		#endregion

		#region Unity methods
		void OnEnable()
		{
			PanGesture.PanStarted += OnPanStarted;
			PanGesture.Panned += OnPanned;
		}

		void OnDisable()
		{
			PanGesture.PanStarted -= OnPanStarted;
			PanGesture.Panned -= OnPanned;
		}
		#endregion

		#region Methods
		public void AddElementToList(Transform element)
		{
			element.SetParent(Rows);
			RefreshList();
		}

		public void ClearList()
		{
			// Unparenting takes each row out of Rows at once, because Destroy only acts at the end
			// of the frame, so RefreshList below no longer counts it. Going backwards keeps the
			// indices of the remaining rows valid.
			for (int i = Rows.childCount - 1; i >= 0; i--)
			{
				Transform row = Rows.GetChild(i);
				row.SetParent(null);
				Destroy(row.gameObject);
			}
			RefreshList();
			ResetListPosition();
		}

		/// <summary>Stacks the rows again (after rows were added, moved away or changed).</summary>
		public void RefreshList()
		{
			float y = 0;
			foreach (Transform row in Rows)
			{
				row.localPosition = new Vector3(row.localPosition.x, -y, row.localPosition.z);
				// Uses fixed spacing when RowsDifference is set, otherwise each row's own height;
				// e.g. rows 1 and 2 high sit at y 0 and -1, and the list height is 3.
				y += RowsDifference != 0 ? RowsDifference : RowHeight(row);
			}
			listHeight = y;
			// Reapplied through the setter so that a shorter list clamps the old position.
			ListPositionY = listPositionY;
		}

		public void MoveList(float distance)
		{
			// The target is clamped when the call is made; e.g. from position 3, a distance of 5
			// with a range of 6 gives a target of 6.
			StartCoroutine(Move(Mathf.Clamp(listPositionY + distance, 0, ListHeightWithJumpValue)));
		}

		public void ResetListPosition()
		{
			StopAllCoroutines();
			ListPositionY = 0;
		}

		public void EnableList()
		{
			Collider.enabled = true;
		}

		public void DisableList()
		{
			Collider.enabled = false;
		}

		public void ResetSlider()
		{
			Slider.localPosition = new Vector3(Slider.localPosition.x, SliderTop(), Slider.localPosition.z);
		}

		public void ChangeSliderHeight(float height)
		{
			Slider.localScale = new Vector3(Slider.localScale.x, height, Slider.localScale.z);
		}

		public void ChangerSliderRightMargin(float margin)
		{
			Slider.localPosition = new Vector3(Collider.offset.x + Collider.size.x / 2 - margin, Slider.localPosition.y, Slider.localPosition.z);
		}

		public void RescaleSize(float scale)
		{
			transform.localScale = new Vector3(scale, scale, transform.localScale.z);
		}

		private float RowHeight(Transform row)
		{
			float height = 0;
			foreach (Renderer r in row.GetComponentsInChildren<Renderer>())
				height = Mathf.Max(height, r.bounds.size.y);
			return height / Rows.lossyScale.y;
		}

		private float SliderTop()
		{
			return Collider.offset.y + Collider.size.y / 2;
		}

		private void PlaceSlider()
		{
			// Reads the field, so nothing happens until the Slider property has looked it up; an
			// empty range would also divide by zero.
			if (object.ReferenceEquals(slider, null) || ListHeightWithJumpValue <= 0)
				return;
			// At position 0 the slider sits at the collider's top, and at the end of the range it
			// is one collider height lower; e.g. top 5, height 10 and position 3 of 6 give y 0.
			float y = SliderTop() - Collider.size.y * listPositionY / ListHeightWithJumpValue;
			slider.localPosition = new Vector3(slider.localPosition.x, y, slider.localPosition.z);
		}

		private IEnumerator Move(float target)
		{
			// Stops within 0.01 of the target, then snaps to it exactly.
			while (Mathf.Abs(target - listPositionY) > 0.01f)
			{
				ListPositionY = Mathf.Lerp(listPositionY, target, Time.deltaTime * MovingSpeed);
				yield return null;
			}
			ListPositionY = target;
		}

		private void OnPanStarted(object sender, EventArgs e)
		{
			// A touch takes over from any eased MoveList.
			StopAllCoroutines();
			if (PanStarted != null)
				PanStarted(sender, e);
		}

		private void OnPanned(object sender, EventArgs e)
		{
			// The pan's y delta is added directly, so dragging up reveals the lower rows.
			if (AllowToMoveList)
				ListPositionY += PanGesture.LocalDeltaPosition.y;
		}
		#endregion
	}
}
