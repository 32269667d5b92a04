using UnityEngine;

/// <summary>
/// A cockpit button's body. An arm activates it once per press, which starts the motor.
/// </summary>
public class PushableButton : MonoBehaviour
{
    public void Activate()
    {
        MusicManager.Instance.StartMotorSound();
    }
}
