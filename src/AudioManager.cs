using UnityEngine;

/// <summary>
/// Start and Update are both empty, so this component does nothing each frame.
/// </summary>
public class AudioManager : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
