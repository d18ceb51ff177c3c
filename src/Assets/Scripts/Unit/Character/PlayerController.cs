/*
 * Turns arrow keys and the left mouse button into movement, jump and attack calls on a PlayerBase
 * each frame. Input is ignored while the game is paused and for one frame after the component is
 * enabled. Held-direction state is kept in properties so that pressing one arrow cancels the
 * other, and disabling clears all held state.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public PlayerBase player;

	// Use this for initialization
	void Start () {
		if(player == null) {
			// Falls back to a PlayerBase on the same GameObject when none was assigned in the
			// inspector.
			player = GetComponent<PlayerBase>();
		}
	}
	
	bool LockController { get; set; }

	void OnEnable() {
		// Input stays locked until the coroutine resumes a frame later, so key and mouse events
		// from the enabling frame are ignored.
		LockController = true;
		StartCoroutine(coUnlockController());
	}

	System.Collections.IEnumerator coUnlockController() {
		yield return null;
		LockController = false;
	}

	void OnDisable() {
		LockController = true;

		// Clearing held state here keeps a key released while disabled from leaving the player
		// moving or attacking after re-enable.
		_IsMouseDown = IsLeftKeyDown = IsRightKeyDown = false;
	}
	// Update is called once per frame
	void Update () {
		if(LockController || GameMap.Pause) { return; }
		// Set only on the frame an arrow is released, so stopMove runs once on release instead of
		// zeroing velocity from other sources on every idle frame.
		bool isMoveKeyUp = false;
		if(Input.GetKeyDown(KeyCode.RightArrow)) {
			IsRightKeyDown = true;
			// The last arrow pressed wins: pressing right clears left here, and the left-arrow
			// branch does the reverse.
			IsLeftKeyDown = false; 
		} else if(Input.GetKeyUp(KeyCode.RightArrow)) {
			IsRightKeyDown = false;
			isMoveKeyUp = true;
		}

		if(Input.GetKeyDown(KeyCode.LeftArrow)) {
			IsRightKeyDown = false;
			IsLeftKeyDown = true;
		} else if(Input.GetKeyUp(KeyCode.LeftArrow)) {
			IsLeftKeyDown = false;
			isMoveKeyUp = true;
		}

		if(IsRightKeyDown) {
			player.move(player.SpeedAbility, true);
		} else if(IsLeftKeyDown) {
			player.move(-player.SpeedAbility, true);
		} else if(player.rigidbody2D.velocity.x != 0f && isMoveKeyUp) {
			player.stopMove(true);
		}

		if(Input.GetKeyDown(KeyCode.UpArrow)) {
			player.jump(player.JumpAbility, true);
		}

		if(Input.GetMouseButtonDown(0)) {
			_IsMouseDown = true;
		} else if(Input.GetMouseButtonUp(0)) {
			_IsMouseDown = false;
		}

		// While the button is held, an attack is requested on every frame.
		if(_IsMouseDown) {
			var cam = tk2dUIManager.Instance.GetUICameraForControl(gameObject);
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			Vector2 v2Origin = cam.ScreenToWorldPoint(Input.mousePosition);
			// Clicks over UI are ignored: both a 3D ray of up to 100 units and a 2D point cast
			// against the UI mask must miss.
			if (!Physics.Raycast(ray, 100, Layer.UIMask) && !Physics2D.Raycast(v2Origin, Vector2.zero, 1, Layer.UIMask)) {
				// Aims from the player's aim point toward the cursor's world position under the
				// main camera, normalized to unit length.
				Vector2 dir = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - GameMap.Player.Aim).normalized;
				player.attackOrPunch(dir);
			}
		} else {
			player.stopAiming();
		}
	}

	public bool IsRightKeyDown {
		get;
		set;
	}

	public bool IsLeftKeyDown {
		get;
		set;
	}

	bool _IsMouseDown {
		get;
		set;
	}

}
