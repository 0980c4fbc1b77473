/*
 * Horizontal list moved by pan gestures. Items under the first child are laid out RowsDifference
 * apart, and each pan shifts that child by the pan's x delta. CheckListPosition then either wraps
 * the items (INFINITY) or clamps the list. Start reads the children, builds the layout unless
 * items came through AddElementToList, and applies the position rules; RebuildList repeats this.
 * Only subclasses can set RowsDifference, ItemWidth and ListPositionX. At their default of 0, the
 * items pile up at x 0, wrapping is skipped and a NORMAL list is pinned at 0.
 */
using System;
using Torvotor.Utils;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>
	/// A horizontal list of items under its first child (ListObject), moved by a pan. INFINITY style wraps the items
	/// around so the list never ends; otherwise it stops ListPositionX past its first and last item.
	/// </summary>
	[RequireComponent(typeof(TouchScript.Gestures.PanGesture), typeof(BoxCollider2D))]
	public class HorizontalSliderList : MonoBehaviour
	{
		public enum ListStyle
		{
			NORMAL,
			INFINITY
		}

		#region Fields
		public ListStyle listStyle;

		/// <summary>
		/// Snapshot of ListObject's children, refreshed by RefreshListParameters; empty until then.
		/// </summary>
		protected GameObject[] listObjects = new GameObject[0];
		protected int listChildCounts;
		/// <summary>
		/// The x where the next item goes; each placed item moves it RowsDifference to the left.
		/// </summary>
		protected float counter;
		protected float screenWidth;
		/// <summary>
		/// Cleared by AddElementToList so that Start keeps the positions of added items instead of
		/// laying them out again.
		/// </summary>
		protected bool buildList = true;

		private bool allowToMoveList = true;
		private GameObject listObject;
		private TouchScript.Gestures.PanGesture panGesture;
		private TouchScript.Gestures.PressGesture pressGesture;
		private TouchScript.Gestures.ReleaseGesture releaseGesture;
		private BoxCollider2D boxCollider;

		protected event EventHandler<EventArgs> PanStarted;
		protected event EventHandler<EventArgs> PressGesture;
		protected event EventHandler<EventArgs> ReleaseGesture;
		#endregion

		#region Properties
		public int ListChildCounts
		{
			get { return listChildCounts; }
		}

		protected float RowsDifference { get; set; }

		protected float ListPositionX { get; set; }

		protected float ItemWidth { get; set; }

		protected float MovingSpeed { get; set; }

		/// <summary>Called when a pan of the list ends.</summary>
		protected Action MyAction { get; set; }

		protected bool AllowToMoveList
		{
			get { return allowToMoveList; }
		}

		protected GameObject ListObject
		{
			get
			{
				// The list needs at least one child, because GetChild(0) throws on an object with
				// no children.
				if (object.ReferenceEquals(listObject, null))
					listObject = transform.GetChild(0).gameObject;
				return listObject;
			}
		}

		private TouchScript.Gestures.PanGesture PanGestureComponent
		{
			get
			{
				if (object.ReferenceEquals(panGesture, null))
					panGesture = GetComponent<TouchScript.Gestures.PanGesture>();
				return panGesture;
			}
		}

		private TouchScript.Gestures.PressGesture PressGestureComponent
		{
			get
			{
				if (object.ReferenceEquals(pressGesture, null))
					pressGesture = GetComponent<TouchScript.Gestures.PressGesture>();
				return pressGesture;
			}
		}

		private TouchScript.Gestures.ReleaseGesture ReleaseGestureComponent
		{
			get
			{
				if (object.ReferenceEquals(releaseGesture, null))
					releaseGesture = GetComponent<TouchScript.Gestures.ReleaseGesture>();
				return releaseGesture;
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
		protected void Awake()
		{
			// screenWidth is twice CameraDisplay2D.HalfWidth and is worked out again in
			// RefreshListParameters.
			screenWidth = CameraDisplay2D.HalfWidth * 2;
		}

		protected void Start()
		{
			RefreshListParameters();
			if (buildList)
			{
				counter = 0;
				BuildList();
			}
			CheckListPosition();
		}

		protected void OnEnable()
		{
			PanGestureComponent.PanStarted += OnPanStarted;
			PanGestureComponent.Panned += OnPanned;
			PanGestureComponent.PanCompleted += OnPanCompleted;
			PressGestureComponent.Pressed += OnPressed;
			ReleaseGestureComponent.Released += OnReleased;
		}

		protected void OnDisable()
		{
			PanGestureComponent.PanStarted -= OnPanStarted;
			PanGestureComponent.Panned -= OnPanned;
			PanGestureComponent.PanCompleted -= OnPanCompleted;
			PressGestureComponent.Pressed -= OnPressed;
			ReleaseGestureComponent.Released -= OnReleased;
		}
		#endregion

		#region Methods
		public virtual void RebuildList()
		{
			// Rebuilding lays the items out again only while buildList is set. After
			// AddElementToList, it just reads the children again and reapplies the position rules.
			Start();
		}

		public virtual void AddElementToList(Transform obj)
		{
			buildList = false;
			obj.SetParent(ListObject.transform);
			// E.g. with RowsDifference 2, the first three added items land at x 0, -2 and -4.
			obj.localPosition = new Vector3(counter, 0, obj.localPosition.z);
			counter -= RowsDifference;
			RefreshListParameters();
		}

		public void EnableList()
		{
			allowToMoveList = true;
			Collider.enabled = true;
		}

		public void DisableList()
		{
			// The flag blocks OnPanned and the MyAction call in OnPanCompleted, and the collider
			// is switched off along with it.
			allowToMoveList = false;
			Collider.enabled = false;
		}

		public bool ListActiv()
		{
			return allowToMoveList;
		}

		public void SetCollider(float x, float y)
		{
			Collider.offset = new Vector2(x, y);
		}

		protected void RefreshListParameters()
		{
			screenWidth = CameraDisplay2D.HalfWidth * 2;
			// Rebuilt from the transform each time, so items added or removed elsewhere show up
			// here.
			listChildCounts = ListObject.transform.childCount;
			listObjects = new GameObject[listChildCounts];
			for (int i = 0; i < listChildCounts; i++)
				listObjects[i] = ListObject.transform.GetChild(i).gameObject;
		}

		/// <summary>Lays the items out RowsDifference apart, leftwards from counter.</summary>
		protected virtual void BuildList()
		{
			foreach (GameObject item in listObjects)
			{
				item.transform.localPosition = new Vector3(counter, 0, item.transform.localPosition.z);
				counter -= RowsDifference;
			}
		}

		/// <summary>INFINITY: moves the items that left one end to the other. Otherwise keeps the list within its ends.</summary>
		protected void CheckListPosition()
		{
			Transform list = ListObject.transform;
			if (listStyle == ListStyle.INFINITY)
			{
				// INFINITY: span is the whole ring of items. E.g. 5 items of width 2 give a span
				// of 10. An item whose on-list x (list x plus item x) is 5 or more moves back by
				// 10, and one below -5 moves forward by 10, which keeps every item within [-5, 5).
				float span = listChildCounts * ItemWidth;
				// With no items or an ItemWidth of 0, the span is 0 and the while loops below
				// could never end, so wrapping is skipped.
				if (span <= 0)
					return;
				foreach (GameObject item in listObjects)
				{
					Vector3 p = item.transform.localPosition;
					while (list.localPosition.x + p.x >= span / 2)
						p.x -= span;
					while (list.localPosition.x + p.x < -span / 2)
						p.x += span;
					item.transform.localPosition = p;
				}
			}
			else
			{
				// NORMAL: the list x stays between -ListPositionX and the last item's offset plus
				// ListPositionX; e.g. 4 items 2 apart with ListPositionX 1 allow x from -1 to 7.
				float end = Mathf.Max(0, listChildCounts - 1) * RowsDifference;
				float x = Mathf.Clamp(list.localPosition.x, -ListPositionX, end + ListPositionX);
				list.localPosition = new Vector3(x, list.localPosition.y, list.localPosition.z);
			}
		}

		private void OnPanStarted(object sender, EventArgs e)
		{
			if (PanStarted != null)
				PanStarted(sender, e);
		}

		private void OnPanned(object sender, EventArgs e)
		{
			if (!allowToMoveList)
				return;
			// Only x moves; the vertical part of the pan is dropped.
			ListObject.transform.localPosition += new Vector3(PanGestureComponent.LocalDeltaPosition.x, 0, 0);
			CheckListPosition();
		}

		private void OnPanCompleted(object sender, EventArgs e)
		{
			// MyAction runs only while moving is allowed, so a disabled list ignores the end of a
			// pan.
			if (allowToMoveList && MyAction != null)
				MyAction();
		}

		private void OnPressed(object sender, EventArgs e)
		{
			if (PressGesture != null)
				PressGesture(sender, e);
		}

		private void OnReleased(object sender, EventArgs e)
		{
			if (ReleaseGesture != null)
				ReleaseGesture(sender, e);
		}
		#endregion
	}
}
