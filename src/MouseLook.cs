/*
 * Turns the object with the mouse and locks the cursor while the static active flag is set;
 * clearing the flag frees the cursor and stops all turning. The axes setting chooses yaw only,
 * pitch only, or both.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{

	public static bool active = true;

	public enum RotationAxes{
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityHor = 9.0f;
	public float sensitivityVert = 9.0f;

	public float minimumVart = -90f;
	public float maximumVert = 90f;
	private float _rotationX;

	void Start(){
		minimumVart = -90f;
		maximumVert = 90f;
	}

	void Update(){
    if (active) {

      Cursor.lockState = CursorLockMode.Locked;
      if (axes == RotationAxes.MouseX)
      {
        transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityHor, 0);
      }
      else if (axes == RotationAxes.MouseY)
      {
        // Pitch is kept in its own field instead of read back from the euler angles, so the clamp
        // works on a -90 to 90 range; moving the mouse up lowers the value and tilts the view up.
        _rotationX -= Input.GetAxis("Mouse Y") * sensitivityVert;
        _rotationX = Mathf.Clamp (_rotationX, minimumVart, maximumVert);

        float rotationY = transform.localEulerAngles.y;

        transform.localEulerAngles = new Vector3(_rotationX, rotationY, 0);
      }
      else
      {
        _rotationX -= Input.GetAxis("Mouse Y") * sensitivityVert;
        _rotationX = Mathf.Clamp (_rotationX, minimumVart, maximumVert);

        float delta = Input.GetAxis("Mouse X") * sensitivityHor;
        float rotationY = transform.localEulerAngles.y + delta;

        transform.localEulerAngles = new Vector3(_rotationX, rotationY, 0);
      }
    }

    else {
      Cursor.lockState = CursorLockMode.None;
    }
	}

}
