/*
 * Plays its assigned clip through Sound when PLaySound is called.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

    public AudioClip clip;

    public void PLaySound()
    {
        Sound.PlaySound2DPoint("Click", clip, 0.5f);
    }

}
