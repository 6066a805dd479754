using UnityEngine;
 
[AddComponentMenu("Camera/Simple Smooth Mouse Look ")]
public class SimpleSmoothMouseLook : MonoBehaviour
{
    Vector2 _mouseAbsolute;
    Vector2 _smoothMouse;
 
    public bool lockCursor;
    /// <summary>
    /// A clamp of 360 or more disables clamping on that axis. Otherwise the total stays within plus
    /// or minus half, so 180 gives -90 to 90.
    /// </summary>
    public Vector2 clampInDegrees = new Vector2(360, 180);
    public Vector2 sensitivity = new Vector2(2, 2);
    public Vector2 smoothing = new Vector2(3, 3);
    public Vector2 targetDirection;
    public Vector2 targetCharacterDirection;
    public Transform head;
 
    // Assign this if there's a parent object controlling motion, such as a Character Controller.
    // Yaw rotation will affect this object instead of the camera if set.
    public GameObject characterBody;
 
    void Start()
    {
        // Set target direction to the camera's initial orientation.
        targetDirection = transform.localRotation.eulerAngles;
 
        // Set target direction for the character body to its inital state.
        if (characterBody)
            targetCharacterDirection = characterBody.transform.localRotation.eulerAngles;
    }
    
    void Update()
    {
        Screen.lockCursor = lockCursor;

        // The starting orientations are reapplied every frame as a base. Rotation is therefore
        // absolute from them, not built up frame by frame.
        Quaternion xRotation = Quaternion.Euler(targetDirection); 
        Quaternion yRotation = Quaternion.Euler(targetCharacterDirection);
 
        // Get raw mouse input for a cleaner reading on more sensitive mice.
        var mouseDelta = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
 
        // Scale input against the sensitivity setting and multiply that against the smoothing value.
        mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity.x * smoothing.x, sensitivity.y * smoothing.y));
 
        // Interpolate mouse movement over time to apply smoothing delta.
        _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouseDelta.x, 1f / smoothing.x);
        // With smoothing 3, each frame closes a third of the gap to the new delta. A smoothing of
        // 1 applies the delta directly.
        _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouseDelta.y, 1f / smoothing.y);
 
        // Find the absolute mouse movement value from point zero.
        _mouseAbsolute += _smoothMouse;
 
        // Clamp and apply the local x value first, so as not to be affected by world transforms.
        if (clampInDegrees.x < 360)
            _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);
        
        // Pitch uses the y total before the y clamp below, so that clamp only takes effect from
        // the next frame.
        var xRotationDelta = Quaternion.AngleAxis(-_mouseAbsolute.y, xRotation * Vector3.right);
        transform.localRotation = xRotationDelta;
        
        // Then clamp and apply the global y value.
        if (clampInDegrees.y < 360)
            _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);

        // The base orientation is applied after the pitch delta.
        transform.localRotation *= xRotation;

        if (characterBody)
        {
            // When a body is set, yaw goes on the body, so the camera itself only pitches.
            var yRotationDelta = Quaternion.AngleAxis(_mouseAbsolute.x, characterBody.transform.up);
            characterBody.transform.localRotation = yRotationDelta;
            characterBody.transform.localRotation *= yRotation;
        }
        else
        {
            var yRotationDelta = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection(Vector3.up));
            transform.localRotation *= yRotationDelta;
            // The head also turns, by a tenth of the yaw total.
            yRotationDelta = Quaternion.AngleAxis(_mouseAbsolute.x * 0.1f, head.InverseTransformDirection(Vector3.up) * 0.1f);
            head.localRotation *= yRotationDelta;
        }
    }
}
