/*
 * Gives the configured button to the event system the first time the vertical axis is nonzero.
 * Disabling the object clears the flag, so after it is re-enabled, the next input selects the
 * button again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuNavigation : MonoBehaviour
{
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private GameObject selected;
    private float verticalInput;
    private bool buttonSelected;
    void Update()
    {
        verticalInput = Input.GetAxis("Vertical");
        if (verticalInput != 0 && buttonSelected == false)
        {
            eventSystem.SetSelectedGameObject(selected);
            buttonSelected = true;
        }
    }

    private void OnDisable()
    {
        buttonSelected = false;
    }
}
