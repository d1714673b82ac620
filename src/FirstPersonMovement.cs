using UnityEngine;

public class FirstPersonMovement : MonoBehaviour
{
    public float speed;
    public float jumpForce;

    private CharacterController controller;
    public float Vvelocity;
    public float gravity;
    public bool inWater = false; //made public so water boxes can make this true

    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        //Left and Right Movement in the direction of the camera
        float speedX = Input.GetAxisRaw("Horizontal") * speed * Time.deltaTime;
        
        //Forward and Back Movement in the direction of the camera
        float speedZ = Input.GetAxisRaw("Vertical") * speed * Time.deltaTime;

        //Move in Downwards direction to account for gravity
        controller.Move(transform.TransformDirection(speedX, Vvelocity * Time.deltaTime, speedZ));

        //Jump
        if(Input.GetKey("space") && controller.isGrounded){
            Vvelocity = jumpForce;
        }

        //Gravity
        if(Vvelocity > gravity){
            Vvelocity = Vvelocity + gravity * Time.deltaTime;
        }
        // Water lifts the vertical speed at 30 per second until it reaches 1.
        if(inWater && Vvelocity < 1){
            Vvelocity = Vvelocity + 30 * Time.deltaTime;
        }

    }
}
