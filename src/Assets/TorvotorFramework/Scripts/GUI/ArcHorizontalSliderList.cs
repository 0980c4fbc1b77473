/*
 * Lays out list children half a screen width apart in an endless horizontal strip, bends their
 * scale (and, for BOT, their height) by distance from screen centre, and slides the strip so the
 * item nearest centre lands at x = 0. Start sets the spacing, begins the resize loop after a short
 * delay and hooks ReturnItemAction onto MyAction. Press, pan and release handlers share
 * breakeReturnCou and releaseChange to decide whether the centring coroutine runs, stops after one
 * step or snaps into place. Moves are reported through OnStartMoving and OnStopMoving.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Torvotor.GUI
{
	public class ArcHorizontalSliderList : HorizontalSliderList
	{
		public enum ArcListStyle
		{
			MIDDLE,
			BOT 
		}

		/// <summary>
		/// MIDDLE keeps each item's own local y; BOT lowers items along a parabola away from
		/// centre.
		/// </summary>
		public ArcListStyle arcListStyle;

		private Action onStartMoving;
		private Action onStopMoving;
		
		private float centerIconScale = 1f;
		private float centerIconYPosition;

		private Vector3 helperVector = new Vector3 (0, 0, 0);
		private float positionY;
		private bool breakeReturnCou;
		private bool releaseChange;
		private int x;
		private Coroutine returnItemCoroutine;

		/// <summary>
		/// When no handler is assigned, the getter returns a new no-op delegate, so callers can
		/// invoke it without a null check.
		/// </summary>
		public Action OnStartMoving {
			
			get {
				return (onStartMoving) ?? new Action (defaultStartMovingAction);
			}
			
			set {
				onStartMoving = value;
			}
		}

		public Action OnStopMoving {

			get {
				return (onStopMoving) ?? new Action (defaultStopMovingAction);
			}

			set {
				onStopMoving = value;
			}
		}

		public float CenterIconYPosition {
			
			get { 
				return centerIconYPosition;
			}
			
			set {
				centerIconYPosition = value;
			}
		}
		
		public float CenterIconScale {
			
			get { 
				return centerIconScale;
			}
			
			set {
				centerIconScale = value;
			}
		}
		
		protected new void Awake ()
		{
			base.Awake ();

		}

		protected new void Start ()
		{
			base.Start ();

			// An empty list gets no spacing, no resize loop and no centring hook.
			if (listChildCounts >= 1) {
				GetListParameters ();

				StartCoroutine(Interval());

				MyAction += ReturnItemAction;
			}
		}
		
		protected new void  OnEnable ()
		{
			base.OnEnable ();
			PanStarted += eventOnPanStart;
			PressGesture += eventOnPress;
			ReleaseGesture += eventOnRelease;
		}
		
		protected new void OnDisable ()
		{
			PanStarted -= eventOnPanStart;
			PressGesture -= eventOnPress;
			ReleaseGesture -= eventOnRelease;

			base.OnDisable ();
		}

		public override void RebuildList ()
		{
			Start ();
		}
		
		public void moveToItem (string itemName, bool immediately = false)
		{
			Vector3 moveTo = Vector3.zero;
			foreach (GameObject item in listObjects) {
				if (item.name.Equals (itemName)) {
					moveTo = item.transform.position;
				}
			}

			x = 10;
			// Stops every running coroutine on this component, including the resize loop and any
			// centring, so the loop is restarted on the next line.
			StopAllCoroutines ();
			StartCoroutine (GetIconsOnScreenToResize ());	

			// If several items share the name, the last one wins; if none match, moveTo stays zero
			// and the list does not shift.
			if (immediately) {
				ListObject.transform.position = new Vector3 (ListObject.transform.position.x - moveTo.x, ListObject.transform.position.y, 1);
				CheckListPosition ();
			} else {
				StartCoroutine (MoveListWithoutDump (-moveTo.x));
			}
		}
		
		public override void AddElementToList (Transform obj)
		{	
			buildList = false;
			obj.SetParent(transform.GetChild(0));
			obj.localPosition = new Vector3 (counter, 0, -1);
			
			RefreshListParameters ();
			counter -= RowsDifference;
		}
		
		/// <summary>
		/// Finds the world x of the item nearest x = 0, starting the search bound at half the
		/// screen width. With a width of 20 and items at -3, 2 and 7, the bound goes 10 → -3 → 2,
		/// so it returns 2. If no item lies within that bound, it returns screenWidth / 2.
		/// </summary>
		private float TargetIconPosition ()
		{
			float distance = screenWidth / 2;
			
			for (int i = 0; i < listObjects.Length; i++) {
				if (Mathf.Abs (listObjects [i].transform.position.x) < Mathf.Abs(distance)) {
					distance = listObjects [i].transform.position.x;
				}
			}

			return distance;
		}
		
		protected new void RefreshListParameters ()
		{
			base.RefreshListParameters ();
			
			GetListParameters ();
		}
		
		protected void GetListParameters ()
		{
			// Items sit half a screen apart, and the base class treats the list as infinite with
			// that item width.
			RowsDifference = screenWidth / 2;
			listStyle = ListStyle.INFINITY;
			ListPositionX = RowsDifference;
			ItemWidth = RowsDifference;
			MovingSpeed = 10f;
			
			if (ListChildCounts == 1) {
				ListObject.transform.position = Vector3.zero;
			}
		}
		
		protected override void BuildList ()
		{	
			RowsDifference = screenWidth / 2;
			
			// Each item steps left from counter. With a width of 20 and counter 0, items land at
			// 0, -10, -20 and so on.
			for (int j = 0; j < listObjects.Length; j++) {
				listObjects [j].transform.localPosition = new Vector3 (counter, 0, -1);
				counter -= RowsDifference;
			}
		}
		
		/// <summary>
		/// Restarting rather than stacking keeps only one centring coroutine moving the list.
		/// </summary>
		protected void ReturnItemAction ()
		{
			if (returnItemCoroutine != null)
				StopCoroutine (returnItemCoroutine);
			returnItemCoroutine = StartCoroutine (ReturnItemtoCenter ());
		}

		protected IEnumerator MoveListWithoutDump (float distance)
		{
			OnStartMoving();

			float speed = 100f;
			
			Vector3 source = ListObject.transform.position;
			Vector3 destination = new Vector3 (ListObject.transform.position.x + distance, ListObject.transform.position.y, 1);

			// The step is sized for about 100 units per second. A distance of 50 with
			// fixedDeltaTime 0.02 gives a step of 0.04, which takes about 25 frames.
			float step = (speed / (source - destination).magnitude) * Time.fixedDeltaTime;
			float t = 0;
			
			while (t <= 1.0f) {
				t += step;
				ListObject.transform.position = Vector3.Lerp (source, destination, t);
				yield return new WaitForEndOfFrame ();
				
				CheckListPosition ();
			}
			
			// Sets the exact destination, because t can overshoot 1 by less than a step.
			ListObject.transform.position = destination;
			CheckListPosition ();
			
			OnStopMoving();
		}

		protected IEnumerator ReturnItemtoCenter ()
		{	
			yield return 0;

			float posY = ListObject.transform.position.y;
			// Subtracting the nearest item's x moves that item onto x = 0.
			float destinationPosX = ListObject.transform.position.x - TargetIconPosition ();
			
			while (Mathf.Abs (destinationPosX - ListObject.transform.position.x) > 0.01) {
				float posX = Mathf.Lerp (ListObject.transform.position.x, destinationPosX, Time.deltaTime * 5f);
				ListObject.transform.position = new Vector3 (posX, posY, -1);
				CheckListPosition ();
				
				// A pan or press clears the flag, so the coroutine stops after one step and skips
				// the final snap below.
				if (!breakeReturnCou) {
					break;
				}
				yield return new WaitForEndOfFrame ();
			}	
			
			if (breakeReturnCou)
				ListObject.transform.position = new Vector3 (destinationPosX, posY, -1);
			
			OnStopMoving();
			yield return 0;
		}
		
		private IEnumerator GetIconsOnScreenToResize ()
		{
			yield return new WaitForSeconds (0.01f);
			
			for (int i = 0; i < listObjects.Length; i++) {
				if (listObjects [i].transform.position.x >= -screenWidth) {
					if (listObjects [i].transform.position.x <= screenWidth) {
						// Scale falls with x² / 200. At x = 10 and a centre scale of 1, this gives
						// 1 - 0.5 = 0.5.
						float scaleAfter = -1 * (listObjects [i].transform.position.x * listObjects [i].transform.position.x) / 200 + centerIconScale;
						
						if (arcListStyle == ArcListStyle.BOT) {
							// Height falls with x² / 50, so x = 10 puts an item 2 units below
							// CenterIconYPosition.
							positionY = -1 * (listObjects [i].transform.position.x * listObjects [i].transform.position.x) / 50 + centerIconYPosition;
						} else {
							positionY = listObjects [i].transform.localPosition.y;
						}
						
						helperVector.x = scaleAfter;
						helperVector.y = scaleAfter;
						helperVector.z = -1f;
						listObjects [i].transform.localScale = helperVector;
						helperVector.x = listObjects [i].transform.localPosition.x;
						helperVector.y = positionY;
						helperVector.z = -1f;
						listObjects [i].transform.localPosition = helperVector;
					}
				}
			}

			// The coroutine restarts itself, so resizing repeats about every 0.01 s until
			// StopAllCoroutines ends it.
			StartCoroutine (GetIconsOnScreenToResize ());
		}

		private IEnumerator Interval(){
			yield return new WaitForSeconds(0.1f);
			
			StartCoroutine(GetIconsOnScreenToResize ());
		}
		
		/// <summary>
		/// Clearing releaseChange means a release after a drag does not start centring here.
		/// </summary>
		private void eventOnPanStart (object sender, EventArgs e)
		{
			if (AllowToMoveList) {
				breakeReturnCou = false;
				releaseChange = false;
				OnStartMoving();
			}
		}

		/// <summary>
		/// A press stops any centring in progress and arms the release handler.
		/// </summary>
		private void eventOnPress (object sender, EventArgs e)
		{
			if (AllowToMoveList) {
				breakeReturnCou = false;
				releaseChange = true;
				if (returnItemCoroutine != null)
					StopCoroutine (returnItemCoroutine);
				OnStopMoving();
			}
		}

		private void eventOnRelease (object sender, EventArgs e)
		{		
			if (AllowToMoveList) {
				if (releaseChange) {
					returnItemCoroutine = StartCoroutine (ReturnItemtoCenter ());
				}
				
				// Setting this lets a running centring coroutine finish and snap to its target.
				breakeReturnCou = true;
			}
		}
		
		private void defaultStartMovingAction(){
			
		}
		
		private void defaultStopMovingAction(){
			
		}
	}
}
