using UnityEngine;
using InControl;

public class DriverController : MonoBehaviour
{
    public static DriverController Instance;
    DriverArm[] DriverArms;
    public float Direction;
    public bool Button1;

    void Awake()
    {
        // The last DriverController to wake is the one kept; a copy kept from before a reload is destroyed.
        if (Instance != null)
        {
            DestroyImmediate(Instance.gameObject);
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Passing true includes arms on inactive children.
        DriverArms = GetComponentsInChildren<DriverArm>(true);
        Debug.Log("Found " + DriverArms.Length + " Arms!");
    }
}
