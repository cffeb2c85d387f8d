/*
 * Moves a projectile along its own local down axis every physics step and destroys it after
 * lifeTime seconds. OnHit unparents the trail and schedules the trail's destruction after half a
 * second of real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float speed = 0.05f;
    [Tooltip("true is for real bullet. false is for fake.")] public bool type = true;
    [SerializeField] private float lifeTime = 5;
    [SerializeField] private GameObject trail;

    float lifeTimer;

    private void FixedUpdate()
    {
        // Translate uses local space, so the spawn rotation sets the heading. The distance per
        // step is speed times the fixed step.
        transform.Translate(Vector3.down * Time.fixedDeltaTime* speed);
        lifeTimer += Time.fixedDeltaTime;

        if(lifeTimer >= lifeTime) Destroy(gameObject);
    }

    public void OnHit(){
        // Unparenting means destroying the bullet no longer destroys the trail with it.
        trail.transform.SetParent(null);
        StartCoroutine(DestoryDelay(0.5f,trail));
    }

    IEnumerator DestoryDelay(float duration, GameObject go){
        yield return new WaitForSecondsRealtime(duration); 
        Destroy(go);
    }
}
