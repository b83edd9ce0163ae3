/*
 * Relays touch and keyboard input to the scene's CarController through three private events that
 * Start wires to its OnAccelerate, OnRotate and OnTurbo handlers. Rotation and turbo-start
 * requests are ignored until Managers.Race raises EventGameStarted, while stop and reverse calls
 * always pass through.
 */
using UnityEngine;

public class CarControllsMessenger : MonoBehaviour 
{
	private delegate void OnAccelerateHandler(float dir);
	private delegate void OnRotateHandler(float dir);
	private delegate void OnTurboHandler(bool state);
	
	private event OnAccelerateHandler Accelerate;
	private event OnRotateHandler Rotate;
	private event OnTurboHandler Turbo;
	
	[SerializeField]
	private CarController _carController;
	public CarController CarController
	{
		get{ 
			
			// Falls back to a scene search when no controller was assigned in the Inspector.
			if( _carController == null )
			{
				_carController = FindObjectOfType(typeof(CarController)) as CarController;	
			}
			
			return _carController;
		}
		set{
			
			_carController = value;
		}		
	}
	
	[SerializeField]
	private bool _useKeyboard = true;
	
	void Start()
	{
		useGUILayout = false;

		if( this.CarController == null )
		{
			Debug.LogWarning("Cant to find CarController");
			return;
		}

		Managers.Race.EventGameStarted += StartGame;

		Accelerate += this.CarController.OnAccelerate;
		Rotate += this.CarController.OnRotate;
		Turbo += this.CarController.OnTurbo;
		
	}

	private bool gameStarted = false;
	private void StartGame () {
		gameStarted = true;
	}
	
	public void OnRotate( GameObject go )
	{
		if (gameStarted) {
			switch(go.name)
			{
				case "Left":
					// Left sends +1 and Right sends -1, the same signs the keyboard path uses.
					Rotate( 1f );
					break;

				case "Right":
					Rotate( -1f );
					break;
				default:
					Debug.Log("Name of the gameobject must be Right or Left");
					break;
			}
		}
	}
	
	public void OnRotate( float direction )
	{
		if (gameStarted) {
			Rotate( direction );
		}
	}

	public void OnRotateStop()
	{
		Rotate( 0f );
	}
	
	public void OnTurboStart()
	{
		if (gameStarted) {
			Turbo( true );
		}
	}
	
	public void OnTurboStop()
	{
		Turbo( false );
	}

	public void OnAccelerateRear()
	{
		Accelerate( -1f );
	}

	
	void Update()
	{
		UpdateKeys();
	}
	
	bool trigger_key = true;
	bool trigger_key2 = true;
	
	private void UpdateKeys()
	{
		if( _useKeyboard && Managers.Race.LevelStarted ) 
		{		
			if (Input.GetKeyDown(KeyCode.Space)) {
				OnTurboStart();
			}
			if (Input.GetKeyUp(KeyCode.Space)) {
				OnTurboStop();
			}
			
			float hd = Input.GetAxis("Horizontal");
			
			// Past the 0.5 dead zone the car turns by the negated axis sign (hd = 0.8 gives -1,
			// like the Right button); inside it, trigger_key lets a single 0 through instead of
			// one every frame.
			if (Mathf.Abs(hd) > 0.5f) {
				OnRotate( -1 * Mathf.Sign(hd) );	
				
				trigger_key = true;
			}
			else {	
				if (trigger_key) {
					OnRotate( 0f );
					trigger_key = false;
				}


			}

			float vr = Input.GetAxis("Vertical");
			// Throttle is forwarded every frame while the level runs, without waiting for
			// gameStarted.
			Accelerate(vr);
						
		}
	}
}
