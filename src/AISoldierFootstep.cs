/*
 * Plays one of four footstep clips at a random low pitch between 0.7 and 0.9 each time FootStep is
 * called.
 */
using UnityEngine;

public class AISoldierFootstep : MonoBehaviour
{

    public AudioSource footstep;

    public AudioClip[] footstepClips;

    public void FootStep()
    {
        int randomFootStep = Random.Range(0, 4);
        footstep.clip = footstepClips[randomFootStep];
        footstep.pitch = Random.Range(0.7f, 0.9f);
        footstep.Play();
    }
}
