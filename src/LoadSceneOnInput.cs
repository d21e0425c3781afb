/*
 * Loads the configured scene as soon as any XInput player slot reports A pressed, but only after
 * the component has been running for more than one second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public class LoadSceneOnInput : MonoBehaviour
{
    [SerializeField] private int m_sceneID;
    private bool confirmInput;
    private float timer;

    void Update()
    {
        timer += Time.deltaTime;

        if (timer > 1.0f)
        {
            foreach (PlayerIndex player in System.Enum.GetValues(typeof(PlayerIndex)))
            {
                if (GamePad.GetState(player).Buttons.A == ButtonState.Pressed)
                {
                    SceneManager.LoadScene(m_sceneID);
                }
            }
        }
    }
}
