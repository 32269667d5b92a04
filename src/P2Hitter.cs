/*
 * Drives an Animator bool, StartHitting, for one of four hit buttons. It uses the second
 * registered player's bindings when there are at least two players, and fixed keys otherwise. Each
 * frame the bool is first set to false and then set to true only if the chosen input fires that
 * frame. L1 and R1 read shoulder buttons, L2 and R2 read the Grab and RGrab analog values, and the
 * keys K, I, L and O work in both modes.
 */
using UnityEngine;
using InControl;

public class P2Hitter : MonoBehaviour
{
    public enum BUTTON
    {
        L1,
        L2,
        R1,
        R2,
    }
    PlayerActions Actions;
    public BUTTON buttonToUse;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Actions is refreshed every frame while two players exist, so it follows whoever sits at
        // index 1. If the list is later cleared, the last value remains.
        if (DeviceManager.Instance.Players.Count > 1)
        {
            Actions = DeviceManager.Instance.Players[1];
        }

        // Until a second player has ever joined, only the keyboard can trigger hits.
        if (Actions == null)
        {
            if (DeviceManager.Instance.Players.Count > 1)
            {
                Actions = DeviceManager.Instance.Players[1];
            }
            else
            {
                // Resetting before reading input means a key press, which is true only on the
                // frame it goes down, makes a one-frame pulse.
                gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", false);
                HandleInputKeyboardOnly();
            }
        }
        else
        {
            gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", false);
            HandleInput();
        }
    }

    void HandleInputKeyboardOnly()
    {
        switch (buttonToUse)
        {
            case BUTTON.L1:
                if (Input.GetKeyDown(KeyCode.K))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
            case BUTTON.L2:
                if (Input.GetKeyDown(KeyCode.I))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
            case BUTTON.R1:
                if (Input.GetKeyDown(KeyCode.L))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
            case BUTTON.R2:
                if (Input.GetKeyDown(KeyCode.O))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
        }
    }

    /// <summary>
    /// Controller and keyboard both work here. Each case accepts either its controller input or its
    /// key.
    /// </summary>
    void HandleInput()
    {
        switch (buttonToUse)
        {
            case BUTTON.L1:
                // IsPressed stays true while held, so a held shoulder button keeps StartHitting
                // true every frame, unlike the one-frame key pulse.
                if (Actions.L1.IsPressed || Input.GetKeyDown(KeyCode.K))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
            case BUTTON.L2:
                // L2 reads the Grab trigger's analog value, and the 0.1 threshold ignores small
                // resting readings.
                if (Actions.Grab.Value > 0.1f || Input.GetKeyDown(KeyCode.I))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
            case BUTTON.R1:
                if (Actions.R1.IsPressed || Input.GetKeyDown(KeyCode.L))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
            case BUTTON.R2:
                // R2 reads RGrab with the same 0.1 threshold as L2.
                if (Actions.RGrab.Value > 0.1f || Input.GetKeyDown(KeyCode.O))
                {
                    gameObject.transform.GetComponent<Animator>().SetBool("StartHitting", true);
                }
                break;
        }
    }
}
