/*
 * Animates the on-screen note points counter from the value last shown toward the stored
 * NotesPoints total. Both numbers live in GameManager's GameState; refreshValues reads them, init
 * picks the direction and step size and starts IncreaseCoroutine or DecreaseCoroutine, which tick
 * every pauseTime and save when they reach the target. Stopping or disabling mid-count saves the
 * shown value so the next run resumes from there. The attached GUIButton opens the shop scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Torvotor.GUI;

public class MyScoreController : MonoBehaviour {

	#region Private fields
	private int currentValue;
	private int destinationValue;
	private bool counting;
	/// <summary>
	/// Seconds between counter ticks; speed is the amount added or removed per tick.
	/// </summary>
	private float pauseTime = 0.01f;
	private float speed = 1f;
	private bool increase;
	private bool decrease;
	/// <summary>
	/// Values are read from GameState only on the first enable; later enables resume from the
	/// fields already held.
	/// </summary>
	private bool firstStart = true;
	private IEnumerator countCoroutine;
	private Text counterValue;
	private GUIButton button;
	#endregion

	#region Properties
	
	private Text CounterValue {
		get {
			if (ReferenceEquals(counterValue,null)) {
				counterValue = transform.Find ("Canvas/Text").GetComponent<Text> ();
			}
			return counterValue;
		}
	}

	private GUIButton Button {
		get {
			if (button == null) {
				button = GetComponent<GUIButton>();
			}
			return button;
		}
	}

	/// <summary>
	/// Setting the total also makes the first MyScoreController found in the scene reread both
	/// values and restart its count.
	/// </summary>
	public static int NotesPoints{
		get{
			return GameManager.Instance.GameState.NotesPoints;
		}

		set{
			GameManager.Instance.GameState.NotesPoints=value;
			if(FindObjectOfType<MyScoreController> ()){
				FindObjectOfType<MyScoreController> ().refresh();
			}
		}
	}

	#endregion
	
	// Update is called once per frame
	void Update () {

	}

	#region Event Handlers
	#endregion

	#region Unity methods
	void Start(){
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		Button.RealaseEvent += Button_RealaseEvent;
	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		Button.RealaseEvent -= Button_RealaseEvent;
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	void OnEnable(){
		if (firstStart) {
			firstStart=false;
			refreshValues();
		}
		init();
	}

	void OnDisable(){
		if (counting) {
			stopCounting();
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Clears both the shown and the target points and saves, without touching any running counter.
	/// </summary>
	public static void hardReset(){
		GameManager.Instance.GameState.CurrentNotesPointsOnCounter = 0;
		GameManager.Instance.GameState.NotesPoints = 0;
		GameManager.Instance.GameState.Save ();
	}

	public void refresh(){
		refreshValues ();
		init ();
	}
	#endregion

	#region Private methods
	/// <summary>
	/// A running coroutine is stopped first so two counts never run at once.
	/// </summary>
	private void init(){
		if (counting) {
			StopCoroutine (countCoroutine);
		}
		if (currentValue == destinationValue) {
			counting=false;
		}else if(currentValue < destinationValue){
			setIncrease();
			initSpeedCounting();
		}else{
			setDecrease();
			initSpeedCounting();
		}

		CounterValue.text = currentValue.ToString ();
		if (counting) {
			startCounting ();
		}
	}

	private void setIncrease(){
		increase = true;
		decrease = false;
		counting = true;
		countCoroutine = IncreaseCoroutine ();
	}

	private void setDecrease(){
		increase = false;
		decrease = true;
		counting = true;
		countCoroutine = DecreaseCoroutine ();
	}

	/// <summary>
	/// Does nothing when the shop scene is already loaded; otherwise a running count is saved
	/// before the scene change.
	/// </summary>
	private void onMyScoreClicked(){
		if (Application.loadedLevelName.Equals ("ShopScene")) {
			return;
		}
		if (counting) {
			stopCounting ();
		}
		LoadingSceneController.LoadScene("ShopScene");
	}

	/// <summary>
	/// Picks the first counter in 1, 2, 4, 6, 8 and so on for which the gap reaches 1000000/counter
	/// (integer division), then sets speed to angle/counter rounded up. With pauseTime 0.01, angle
	/// is about 4900; a gap of 300000 fails at 1 and 2 and passes at 4, giving about 1225 per tick.
	/// Because 1000000/counter eventually reaches 0, the loop ends for any gap.
	/// </summary>
	private void initSpeedCounting(){
		float difference;
		if (increase) {
			difference = destinationValue-currentValue;
		}else{
			difference= currentValue-destinationValue;
		}
		
		float angle = 49/pauseTime;
		bool success = false;
		int counter = 1;
		while(!success){
			if (difference >= 1000000/counter) {
				success = true;
				speed = angle/counter;
			}
			if(counter==1){
				counter++;
			}else{
				counter = counter+2;
			}
		}
		speed = (int)System.Math.Ceiling(speed);
	}

	private void startCounting(){
		StartCoroutine(countCoroutine);
	}

	private void stopCounting(){
		GameManager.Instance.GameState.CurrentNotesPointsOnCounter = currentValue;
		GameManager.Instance.GameState.NotesPoints = destinationValue;
		GameManager.Instance.GameState.Save ();

		StopCoroutine (countCoroutine);
	}

	private void save(){
		GameManager.Instance.GameState.CurrentNotesPointsOnCounter = currentValue;
		GameManager.Instance.GameState.NotesPoints = destinationValue;
		GameManager.Instance.GameState.Save ();
	}

	/// <summary>
	/// Clamps at destinationValue so a large step never overshoots the target.
	/// </summary>
	private void increaseCurrentValue(int step=1){
		currentValue+=step;
		if (currentValue > destinationValue) {
			currentValue = destinationValue;
		}
		CounterValue.text = currentValue.ToString ();
	}
	
	private void decreaseCurrentValue(int step=1){
		currentValue-=step;
		if (currentValue < destinationValue) {
			currentValue = destinationValue;
		}
		CounterValue.text = currentValue.ToString ();
	}

	private void refreshValues(){
		currentValue = GameManager.Instance.GameState.CurrentNotesPointsOnCounter;
		destinationValue = GameManager.Instance.GameState.NotesPoints;
	}

	private void setTestValue(){
		currentValue = 500000;
		destinationValue = 1000000;
	}
	#endregion

	#region IEnumerable methods
	IEnumerator IncreaseCoroutine(){
		bool end = false;
		while (!end) {
			yield return new WaitForSeconds(pauseTime);
			increaseCurrentValue((int)speed);
			if(currentValue>=destinationValue){
				end=true;
			}
		}
		save ();
	}

	IEnumerator DecreaseCoroutine(){
		bool end = false;
		while (!end) {
			yield return new WaitForSeconds(pauseTime);
			decreaseCurrentValue((int)speed);
			if(currentValue<=destinationValue){
				end=true;
			}
		}
		save ();
	}
	#endregion

	private void Button_RealaseEvent (object sender, System.EventArgs e)
	{
		onMyScoreClicked ();
	}
}
