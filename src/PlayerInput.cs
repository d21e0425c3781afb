/*
 * Polls one player's input every frame into a cached struct that the player states read. Keyboard
 * mode reads the Horizontal and Vertical axes, Escape and Space. Gamepad mode reads the XInput pad
 * at the assigned index. With no index, or a disconnected pad, it returns early, so the last
 * polled values stay in place rather than being zeroed.
 */
using UnityEngine;
using XInputDotNetPure;


public class PlayerInput : MonoBehaviour
{

    [SerializeField]
    private bool m_useKeyboard;
    /// <summary>
    /// -1 means no pad assigned; the same number is used as the player id.
    /// </summary>
    [SerializeField]
    private int m_controllerIndex = -1;
    /// <summary>
    /// A struct, so GetCurrentPlayerInput hands out a copy; callers cannot change the cached
    /// values.
    /// </summary>
    private PlayerInputInfo m_currentPlayerInput = new PlayerInputInfo();

    public struct PlayerInputInfo
    {
        public float HorizontalInput;
        public float VerticalInput;
        /// <summary>
        /// Range 0 to 1: analog trigger travel, or exactly 0 or 1 from the keyboard.
        /// </summary>
        public float ActionTrigger;
        public bool StartPressed;
    }

    public PlayerInputInfo GetCurrentPlayerInput()
    {
        return m_currentPlayerInput;
    }

    public void AssignController(int controllerIndex)
    {
        m_controllerIndex = controllerIndex;
    }
    
    void Update()
    {
        if (m_useKeyboard)
        {
            m_currentPlayerInput.HorizontalInput = Input.GetAxis("Horizontal");
            m_currentPlayerInput.VerticalInput = Input.GetAxis("Vertical");
            m_currentPlayerInput.StartPressed = Input.GetKey(KeyCode.Escape);

            m_currentPlayerInput.ActionTrigger = Input.GetKey(KeyCode.Space)? 1 : 0;
            return;
        }

        if (m_controllerIndex == -1 || !GamePad.GetState((PlayerIndex)m_controllerIndex).IsConnected)
        {
            return;
        }

        var state = GamePad.GetState((PlayerIndex) m_controllerIndex);

        float action = state.Triggers.Right;

        //pressing A counts as a fully pulled trigger
        if (state.Buttons.A == ButtonState.Pressed)
            action = 1f;

        m_currentPlayerInput.ActionTrigger = action;
        m_currentPlayerInput.StartPressed = state.Buttons.Start == ButtonState.Pressed;
        m_currentPlayerInput.HorizontalInput = state.ThumbSticks.Left.X;
        m_currentPlayerInput.VerticalInput = state.ThumbSticks.Left.Y;
        
    }

    public int GetPlayerId()
    {
        // Returns -1 until AssignController is called.
        return m_controllerIndex;
    }
}
