/*
 * Splits the screen at its horizontal midpoint. The first touch on the left half moves the
 * character relative to where that touch began, and the first touch on the right half turns the
 * body and orbits the camera up or down around the character. Gravity and jump motion are applied
 * in their own Move before touches are read. When no touch is on a half, its anchor resets, so the
 * next touch starts from zero offset.
 */
using UnityEngine;

public class TouchControls : MonoBehaviour {

    Vector2 lastMove = Vector2.zero;
    Vector2 lastLook = Vector2.zero;
    Vector2 curMove = Vector2.zero;
    Vector2 curLook = Vector2.zero;
    /// <summary>
    /// Screen x that divides the move half from the look half, taken once at Start.
    /// </summary>
    int mid;
    bool isMoving = false;
    bool isLooking = false;
    public int invertPitch = 1;
    public float speed = 5;
    public float moveSpeed = 30;
    float pitch;
    float yaw;
    Transform camera;
    Transform camera2;
    CharacterController cc;
    float jumping;
    public float jumpSpeed = 3;
    float falling;
    bool isJumping = false;
    public float jumpAmount = 3;
    float toReach;
    Animator anim;
    Animator arms;
    Rigidbody rigidbody;
    Footsteps footsteps;
    float height;
    /// <summary>
    /// Pitch in degrees applied so far by orbiting the camera; new steps are allowed only while it
    /// is below 43 or above -60.
    /// </summary>
    float curDif;

    public bool zombies;

	// Use this for initialization
	void Start () 
    {
        camera = transform.FindChild("Camera");
        mid = Screen.width / 2;
        pitch = this.camera.rotation.x;
        yaw = this.camera.rotation.y;
        jumping = jumpSpeed;
        cc = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        if(!zombies)
            arms = transform.FindChild("Arms").GetComponent<Animator>();
        else
            arms = transform.FindChild("Camera").FindChild("Arms").GetComponent<Animator>();
        rigidbody = GetComponent<Rigidbody>();
        height = Screen.height;
        footsteps = GetComponent<Footsteps>();
	}

    /// <summary>
    /// A jump starts only on the ground and aims for jumpAmount above the current height.
    /// </summary>
    public void jump()
    {
        if (cc.isGrounded)
        {
            jumping = 0;
            toReach = transform.position.y + jumpAmount;
            isJumping = true;
        }
    }

	// Update is called once per frame
	void Update () 
    {
        isLooking = false;
        isMoving = false;

        Vector3 curVelocity = Vector3.zero;

        if (!cc.isGrounded)
        {
            // A fixed 10 units per second of downward displacement, not an accumulated fall speed.
            curVelocity.y -= 10 * Time.deltaTime;
        }
        if (isJumping)
        {
            curVelocity.y = jumpSpeed * Time.deltaTime;
            // Rising continues at jumpSpeed per second until the next step would reach toReach.
            isJumping = transform.position.y + curVelocity.y < toReach;
        }

        cc.Move(curVelocity);

        for (int i = 0; i < Input.touches.Length; i++)
        {
            Touch t = Input.GetTouch(i);
            Vector2 pos = t.position;

            if (pos.x < mid && !isMoving)
            {
                curMove = pos;
                // A zero anchor means no touch was held last frame, so offsets are measured from
                // where this finger first landed.
                if (lastMove == Vector2.zero)
                    lastMove = pos;

                // The offset is scaled by 3 over half the screen height, by moveSpeed and by
                // deltaTime times 100, then clamped to plus or minus moveSpeed. With height 1000,
                // moveSpeed 30, deltaTime 0.01 and a 100-pixel offset, this gives 300/500*30*1 =
                // 18.
                float x = Mathf.Clamp(((pos.x - lastMove.x) * 3) / (height / 2) * (moveSpeed) * (Time.deltaTime * 100), -moveSpeed, moveSpeed);
                float y = Mathf.Clamp(((pos.y - lastMove.y) * 3) / (height / 2) * (moveSpeed) * (Time.deltaTime * 100), -moveSpeed, moveSpeed);
                isMoving = true;
                Manager.crosshair.set(Mathf.Max(Mathf.Abs(x), Mathf.Abs(y)) * 10);

                curVelocity = new Vector3(x, 0, y);

                curVelocity *= (Time.deltaTime);

                curVelocity = transform.TransformDirection(curVelocity);
                footsteps.walk = 0.3f;
                cc.Move(curVelocity);
            }
            if (pos.x > mid && !isLooking)
            {
                curLook = pos;
                if (lastLook == Vector2.zero)
                    lastLook = pos;

                float x = Mathf.Clamp(((pos.x - lastLook.x) * 7) / (height / 2) * (speed) * (Time.deltaTime * 100), -speed, speed);
                float y = Mathf.Clamp(((pos.y - lastLook.y) * 7) / (height / 2) * (speed) * (Time.deltaTime * 100), -speed, speed);
                isLooking = true;

                transform.Rotate(0, x, 0, Space.World);

                // The limit is checked before the step is added, so the total can pass 43 or -60
                // by one step.
                if (y > 0 && curDif < 43)
                {
                    camera.transform.position = RotatePointAroundPivot(camera.transform.position, transform.position, Quaternion.AngleAxis(y, transform.right));
                    curDif += y;
                }
                if (y < 0 && curDif > -60)
                {
                    camera.transform.position = RotatePointAroundPivot(camera.transform.position, transform.position, Quaternion.AngleAxis(y, transform.right));
                    curDif += y;
                }
            }
        }

        // Clearing the anchors ensures a lifted finger does not carry its old start point into the
        // next touch.
        if (!isMoving)
        {
            curMove = Vector2.zero;
            lastMove = Vector2.zero;
        }
        if (!isLooking)
        {
            curLook = Vector2.zero;
            lastLook = Vector2.zero;
        }

        anim.SetBool("walking", isMoving);
	}

    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        // Rotates the point's offset from the pivot and adds the pivot back.
        return angle * (point - pivot) + pivot;
    }
}
