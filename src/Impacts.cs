/*
 * Aims a group of particle systems at the active camera once at start and plays them in a
 * half-second burst on each Impact call.
 */
using UnityEngine;
using System.Collections;

public class Impacts : MonoBehaviour
{
    public ParticleSystem[] parts;

    private Game game;
    private Transform lookAtTrans;

    void Awake()
    {
        game = FindObjectOfType(typeof(Game)) as Game;
    }

    // Use this for initialization
    void Start()
    {
        // The camera is read only here, so later rig or camera switches don't re-aim the effect.
        lookAtTrans = game.rigs[game.GetCurrentRig()].GetCurrentCamera().transform;

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].Stop();
        }

        transform.LookAt(lookAtTrans);
    }

    public void Impact()
    {
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].Play();
        }

        yield return new WaitForSeconds(.5f);

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].Stop();
        }
    }
}
