/*
 * Turns touches into a virtual joystick: the left half of the screen moves the character and the
 * right half turns it. Movement and look speed come from how far a touch has moved from where it
 * first landed. moveSpeed is changed by Player.run, and Player.inventoryOpen blocks movement.
 * Gravity is applied each frame through the CharacterController.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour {
	
	private CharacterController cc;
	private Footsteps footsteps;
	
	private Animator anim;
	private Animator armsAnim;
	private Animator cameraAnim;
	private Animator fpCameraAnim;
	private Transform camera;
	public Transform head;
	private Transform body;
	
	private bool isMoving = false;
	private bool isLooking = false;
	
	/// <summary>
	/// Accumulated camera pitch, kept between -60 and 43 so first-person looking cannot
	/// over-rotate.
	/// </summary>
	private float curDif = 0;
	
	/// <summary>
	/// Origin of the current move or look touch. It is zero when no such touch is active, so the
	/// next touch becomes the new origin.
	/// </summary>
	private Vector2 lastMove = Vector2.zero;
	private Vector2 lastLook = Vector2.zero;
	private Vector2 curMove = Vector2.zero;
	private Vector2 curLook = Vector2.zero;
	
	private int mid;
	private float height;
	
	public float speed = 2f;
	public float moveSpeed = 4f;
	public float sensitivity = 1f;

	void Start() {
		mid = Screen.width/2;
		height = Screen.height;
		cc = GetComponent<CharacterController>();
		footsteps = GetComponent<Footsteps>();
		anim = GetComponent<Animator>();
		body = Manager.body;
		armsAnim = body.GetComponent<Animator>();
		camera = transform.FindChild ("Camera");
		cameraAnim = camera.GetComponent<Animator>();
		fpCameraAnim = head.GetChild(0).GetComponent<Animator>();
		print (height);
	}
	
	void Update() {
		float dT = Time.smoothDeltaTime;
		isLooking = false;
		isMoving = false;
		Vector3 gravity = Vector3.zero;

		if(!cc.isGrounded) {
			gravity.y -= 10f * dT;
		}

		cc.Move (gravity);
		
		// Loop over every touch found
		for (int i = 0; i<Input.touches.Length; i++) {
			Vector2 t = Input.GetTouch(i).position;
			if (t.x < mid && !isMoving && !Player.inventoryOpen) {
				curMove = t;
				if(lastMove == Vector2.zero) {
					lastMove = t;
				}
				// Offset is scaled against half the screen height. At 1080 px tall and moveSpeed
				// 4, a 180 px drag gives 180*3/540*4 = 4, which is full speed. Larger drags are
				// clamped.
				float xPos = Mathf.Clamp((t.x - lastMove.x)*3/(height/2)*moveSpeed, -moveSpeed, moveSpeed);
				float zPos = Mathf.Clamp((t.y - lastMove.y)*3/(height/2)*moveSpeed, -moveSpeed, moveSpeed);
				isMoving = true;
				Vector3 dPos = new Vector3(xPos, 0,zPos);
				dPos *= dT;
				dPos = transform.TransformDirection(dPos);
				footsteps.walk = 0.2f;

				cc.Move(dPos);
			}
			if (t.x > mid && !isLooking) {
				curLook = t;
				if(lastLook == Vector2.zero) {
					lastLook = t;
				}
				float yRot = Mathf.Clamp((t.x - lastLook.x)*7/(height/2)*speed, -speed, speed)*dT*sensitivity;
				float xRot = Mathf.Clamp((t.y - lastLook.y)*7/(height/2)*speed, -speed, speed)*dT*sensitivity;
				isLooking = true;
				transform.Rotate(0f,yRot,0f);
				// Pitch applies only in first person, and it turns the camera and the body
				// together.
				if(xRot>0 && curDif < 43 && Player.firstPerson) {
				camera.Rotate(-xRot*1f, 0, 0);
				body.Rotate(0,-xRot,0);
				curDif+=xRot;
				}
				if(xRot<0 && curDif > -60 && Player.firstPerson) {
				camera.Rotate(-xRot*1f, 0, 0);
				body.Rotate(0,-xRot,0);
				curDif+=xRot;
				}
			}
		}
		

		anim.SetBool("walking",isMoving);
		armsAnim.SetBool("walking",isMoving);
		fpCameraAnim.SetBool("walking",isMoving);
		if (!isMoving) {
			curMove = Vector2.zero;
			lastMove = Vector2.zero;
		}
		if (!isLooking) {
			curLook = Vector2.zero;
			lastLook = Vector2.zero;
		}
	}
	
}
