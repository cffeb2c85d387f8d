/*
 * Finds the AudioSource on this object at Start, then plays a named clip from the clips array
 * once. Names match without regard to case.
 */
using System.Linq;
using UnityEngine;
public class AudioPlay : MonoBehaviour
{
    public AudioClip[] clips;
    private AudioSource audioData;
    void Start()
    {
        audioData = GetComponent<AudioSource>();
    }
    public void PlaySound(string clipName){
        AudioClip clip = clips?.FirstOrDefault(x => x.name.Equals(clipName, System.StringComparison.OrdinalIgnoreCase));

        // An unknown name or a null clips array plays nothing.
        if (clip != null)
        {
            audioData.PlayOneShot(clip);
        }
    }
}
