/*
 * Drives a player through a chain of PlayerState objects. Start builds the shared references
 * holder and enters MoveState. Update reads input once per frame and FixedUpdate reuses that
 * input; both ask the current state for its successor and pass it to HandleState. HandleState
 * calls exit on the old state and enter on the new one. ForceSwapState lets other components
 * override whatever the state returns.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Player
{
    public class PlayerController : MonoBehaviour
    {
        public PlayerState CurrentState;
        private PlayerInput.PlayerInputInfo m_currentInput;

        [SerializeField] private PlayerInput m_input;
        [SerializeField] private PlayerConfig m_playerConfig;
        [SerializeField] private Rigidbody2D m_rigidbody2D;
        [SerializeField] private Transform m_modelTransform;
        [SerializeField] private Animator m_animator;
        [SerializeField] private Transform m_projectileParent;
        [SerializeField] private GameObject m_stunEffect;
        [SerializeField] private GameObject m_impactEffect;

        public Color PlayerColor;

        private void Start()
        {
            CurrentState = new MoveState(new PlayerState.StateReferencesHolder
            {
                PlayerConfig = m_playerConfig,
                Rigidbody2D = m_rigidbody2D,
                Transform = m_modelTransform,
                PlayerId = m_input.GetPlayerId(),
                PlayerAnimator = m_animator,
                ProjectileParent = m_projectileParent,
                StunEffect = m_stunEffect,
                ImpactEffect = m_impactEffect,
            });
        }

        void Update()
        {
            m_currentInput = m_input.GetCurrentPlayerInput();
            HandleState(CurrentState.UpdateProcessInput(m_currentInput));
        }

        private void FixedUpdate()
        {
            HandleState(CurrentState.FixedUpdateProcessInput(m_currentInput));
        }

        private void HandleState(PlayerState playerState)
        {
            // A forced state replaces the returned one for the next two HandleState calls, from
            // Update or FixedUpdate. The first call switches to it; the second finds it already
            // current and does nothing.
            if (m_buffer != null && m_bufferEaten > 0)
            {
                playerState = m_buffer;
                m_bufferEaten--;
            }
            
            // Null from a state means stay as is.
            if (playerState == null)
            {
                return;
            }

            // A state returning itself also means stay; the old state's exit always runs before
            // the new state's enter.
            if (playerState != CurrentState)
            {
                CurrentState.OnStateExit(m_currentInput);
                playerState.OnStateEnter(m_currentInput);
                CurrentState = playerState;
            }
        }

        private PlayerState m_buffer;
        private int m_bufferEaten;
        public void ForceSwapState(PlayerState playerState)
        {
            m_buffer = playerState;
            m_bufferEaten = 2;
        }
    }
}
