/*
 * Ends the round once objectToCheck is farther than thresholdDistance from this object. At that
 * point it blasts every Rigidbody in the scene outward from here, stops the motor sound, plays the
 * explosion through MusicManager, and loads Startscene after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DistanceChecker : MonoBehaviour
{
    public GameObject objectToCheck;
    public float thresholdDistance = 12;

    bool lost;

    // Use this for initialization
    void Start()
    {
        lost = false;
    }

    // Update is called once per frame
    void Update()
    {
        // lost makes this fire only once. Without it, Update would start a new blast and coroutine
        // every frame during the three-second wait.
        if (!lost && (Vector3.Distance(objectToCheck.transform.position, gameObject.transform.position) > thresholdDistance))
        {
            lost = true;
            Debug.Log("LOST!!!");

            var objects = GameObject.FindObjectsOfType<Rigidbody>();
            foreach (var item in objects)
            {
                item.AddExplosionForce(10000, gameObject.transform.position, 100);
            }
            StartCoroutine(FinishGame());
        }
    }

    IEnumerator FinishGame()
    {
        MusicManager.Instance.EndMotorSound();
        MusicManager.Instance.StartExplosion();
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("Startscene");
    }
}
