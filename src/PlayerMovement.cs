/*
 * Moves a rigidbody by writing its position directly each physics step, with stick input scaled by
 * the configured speed and the step time. Setting the position moves the body straight to the new
 * spot instead of pushing it through velocity.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    //communication with input script
    public PlayerInput playerinput;
    public PlayerConfig playerconf;
    
    //temporary input representations
    private float horizontal_movement;
    private float vertical_movement;

    //stores where to next move to
    private Vector2 p_movement;

    //more explicit cached rigidbody
    private Rigidbody2D p_rigidbody;

    //starting method. assigns the Rigidbody2D component
    private void Start()
    {
        //assigns the Rigidbody2D component
        p_rigidbody = gameObject.GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the distance per second
        // equals playermovementspeed at full tilt.
        var currentPlayerinput = playerinput.GetCurrentPlayerInput();
        //Translating player input into next move, stored in p_rigidbody
        p_movement.Set(currentPlayerinput.HorizontalInput * playerconf.playermovementspeed * Time.deltaTime,
            currentPlayerinput.VerticalInput * playerconf.playermovementspeed * Time.deltaTime);
        p_rigidbody.position = p_rigidbody.position + p_movement;
    }

}
