/*
 * Runs a hoverboard level. Each ring the player passes through is counted, pays 50 into both
 * TotalCash and LevelCash in PlayerPrefs, and shows in the Loops text. Grounded state comes from
 * Ground collisions and triggers the Jump animation while airborne. When no active Ring-tagged
 * objects remain, the finish point is revealed and its collider becomes a trigger, so touching
 * Finish wins. Touching Finish before that, or hitting Enviorment, swaps to the ragdoll, stops
 * movement input and fails. LevelFail and LevelWin share levelEnded, so only the first one calls
 * GamePlayController after 2.5 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GamePlayHoverBoard : MonoBehaviour
{
	public int i;
	public int TotalLoops;
	public int NoOfLoops;
	public bool isGrounded;
	public GameObject Ragdoll;
	public GameObject PlayerBody;
	public GameObject FinishPoint;
	public GameObject FinishLine;
	public GameObject GameEnd;
	public GameObject[] Rings;
	
	public Text LoopText;
	
	public float JumpSpeed;
	// Set by the first LevelFail or LevelWin, so the level ends once.
	bool levelEnded;
	
	void Awake(){
	}
	
	void Start(){
		// Find Objects
		FinishPoint = GameObject.Find("FinishPoint");
		FinishLine = GameObject.Find("FinishLine");
		GameEnd = GameObject.Find("EndPoint");
		Rings = GameObject.FindGameObjectsWithTag("Ring");
		 // TotalLoops keeps the ring count at start, while Rings shrinks as rings are deactivated.
		 TotalLoops =Rings.Length;
	}
	
	void Update ()
	{
		// FindGameObjectsWithTag returns only active objects, so every ring switched off in
		// OnTriggerEnter drops out of this array.
		Rings = GameObject.FindGameObjectsWithTag("Ring");
		NoOfLoops = i;
		Debug.Log("TL"+TotalLoops+"-------------------------------------"+Rings.Length);
		// With 5 rings and two passed, this shows "Loops : 2/5".
		LoopText.text = "Loops : " + NoOfLoops.ToString() + "/" + TotalLoops.ToString();
		
		if(!isGrounded){
			 // Jump Animation
			GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<Animator>().Play("Jump");
		}
		// An empty array means every ring has been passed, which unlocks the finish.
		if(Rings.Length ==0){
			// Finishpoint Setactive
			FinishPoint.transform.GetChild(0).gameObject.SetActive(true);
			FinishPoint.GetComponent<BoxCollider>().isTrigger = true;
		}
	}
	
	void OnCollisionEnter(Collision col){		
		if(col.collider.tag == "Ground"){
			// OnCollisionStay keeps this true while contact lasts, and OnCollisionExit clears it
			// when the board leaves the ground.
			isGrounded = true;
		}
		
		if(col.collider.tag == "Enviorment"){
			//Player Death
			PlayerBody.transform.GetChild(3).GetComponent<SkinnedMeshRenderer>().enabled = false;
			Ragdoll.SetActive(true);
			// GetComponentInParent checks the camera object itself first, so this normally
			// disables the same SmoothFollow that is retargeted and re-enabled below.
			GameObject.FindGameObjectWithTag("MainCamera").GetComponentInParent<SmoothFollow>().enabled = false;	
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().SetTarget(Ragdoll.gameObject.transform);
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().enabled = true;
			GameObject.Find("GamePlayUIController").GetComponent<GamePlayUIController> ().HideControls();
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().Forward = false;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().Reverse = false;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().LeftRotate = false;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().RightRotate = false;
			StartCoroutine(LevelFail());
		}
	}
	
	// If Player there on Ground
	void OnCollisionStay(Collision col){
		if(col.collider.tag == "Ground"){
			isGrounded = true;
		}
	}
	
	// If Player leaves the Ground
	void OnCollisionExit(Collision col){
		if(col.collider.tag == "Ground"){
			isGrounded = false;
		}
	}
	
	void OnTriggerEnter(Collider col){
		// If Player Passses Through The Ring
		if(col.gameObject.tag == "Ring"){
			// Child 5 is the sparkle effect, which SparkelEffect hides again after 1.5 seconds.
			gameObject.transform.GetChild(5).gameObject.SetActive(true);
			col.gameObject.SetActive(false);
			 i++;
			PlayerPrefs.SetInt("TotalCash",PlayerPrefs.GetInt("TotalCash")+50);
			PlayerPrefs.SetInt("LevelCash",PlayerPrefs.GetInt("LevelCash")+50);
			Debug.Log("Value Of I="+i);
			StartCoroutine(SparkelEffect());
		}
		
		if(col.gameObject.tag == "Jump"){
			// A one-time move on trigger entry, not a lasting velocity; JumpSpeed 100 at 60 frames
			// per second lifts about 1.67 units.
			gameObject.transform.Translate(new Vector3(0,JumpSpeed,0)*Time.deltaTime);
		}
		
		// Rings holds the last Update's count, so reaching Finish with any ring left counts as a
		// failure.
		if(col.gameObject.tag == "Finish" && Rings.Length!=0){
			PlayerBody.transform.GetChild(3).GetComponent<SkinnedMeshRenderer>().enabled = false;
			Ragdoll.SetActive(true);
			GameObject.FindGameObjectWithTag("MainCamera").GetComponentInParent<SmoothFollow>().enabled = false;	
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().SetTarget(Ragdoll.gameObject.transform);
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().enabled = true;
			GameObject.Find("GamePlayUIController").GetComponent<GamePlayUIController> ().HideControls();
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().Forward = false;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().Reverse = false;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().LeftRotate = false;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>().RightRotate = false;
			StartCoroutine(LevelFail());
		}
		
		// Level ComPleted
		if(col.gameObject.tag == "Finish" && Rings.Length ==0){
			gameObject.transform.GetChild(4).gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().enabled = false;
			// Hands the camera over to the SmoothFollow on its first child, aimed at the EndPoint
			// object.
			GameObject.FindGameObjectWithTag("MainCamera").gameObject.transform.GetChild(0).gameObject.GetComponent<SmoothFollow>().enabled =true;
			GameObject.FindGameObjectWithTag("MainCamera").gameObject.transform.GetChild(0).gameObject.GetComponent<SmoothFollow>().SetTarget(GameEnd.transform);
			 col.gameObject.transform.GetChild(0).gameObject.SetActive(false);
				// Level Win Coroutine
			StartCoroutine(LevelWin());
		}
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit){
	}
	
	// Level Fail Coroutine
	
	IEnumerator LevelFail(){
		// Stops a second end-of-level call when collisions and triggers fire more than once.
		if(levelEnded) yield break;
		levelEnded = true;
		yield return new WaitForSeconds(2.5f);
		GameObject.Find("GamePlayController").GetComponent<GamePlayController>().Failed("COLLISION: Try again and better luck next time!");
	
	}
	
	// Level Win Coroutine
	
	IEnumerator LevelWin(){
		if(levelEnded) yield break;
		levelEnded = true;
		yield return new WaitForSeconds(2.5f);
		GameObject.Find("GamePlayController").GetComponent<GamePlayController>().Win();
		
	}
	/// <summary>
	/// Each ring starts its own timer, so overlapping rings can hide the sparkle early.
	/// </summary>
	IEnumerator SparkelEffect(){
		yield return new WaitForSeconds(1.5f);
		gameObject.transform.GetChild(5).gameObject.SetActive(false);
	
	}
}
