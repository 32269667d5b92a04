/*
 * Persistent audio controller whose child objects BGM, MotorSFX and Explosion hold AudioSources,
 * looked up by name on each call. Start keeps the first MusicManager that starts and destroys
 * later ones. The Instance getter creates an empty MusicManager object only if none has been set.
 * Motor sound ducks BGM to 0.2 volume while MotorSFX plays, and ending it pauses MotorSFX and
 * restores BGM to full volume.
 */
using UnityEngine;
using InControl;

public class MusicManager : MonoBehaviour
{
    public static bool alreadyThere = false;
    static MusicManager instance;

    public static MusicManager Instance
    {
        get
        {
            if (instance == null)
            {
                var musicManager = new GameObject("MusicManager");
                instance = musicManager.AddComponent<MusicManager>();
                DontDestroyOnLoad(musicManager);
            }

            return instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        // alreadyThere is static, so it persists across scene loads. The copy placed in a reloaded
        // scene destroys itself and the kept one keeps playing.
        if (alreadyThere)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            alreadyThere = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartMotorSound()
    {
        gameObject.transform.Find("BGM").GetComponent<AudioSource>().volume = 0.2f;
        gameObject.transform.Find("MotorSFX").GetComponent<AudioSource>().Play();
    }

    public void EndMotorSound()
    {
        // Pause rather than Stop, so a later Play call starts MotorSFX from the beginning again.
        gameObject.transform.Find("MotorSFX").GetComponent<AudioSource>().Pause();
        gameObject.transform.Find("BGM").GetComponent<AudioSource>().volume = 1f;
    }

    public void StartExplosion()
    {
        gameObject.transform.Find("Explosion").GetComponent<AudioSource>().Play();
    }
}
