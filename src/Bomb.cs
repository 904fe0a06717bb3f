/*
 * Counts down a crate bomb once activated, then explodes. It plays ten ticks a quarter second
 * apart and then an explosion sound. Any player whose collider overlaps the bomb's first child
 * hands the win to the opponent. Finally the bomb is destroyed and an effect is spawned at floor
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public AudioClip explosion; 
    public AudioClip tictic;
    public GameObject explosionFX;

    private bool activated = false;

    public void Activate()
    {
        // The flag makes repeated calls harmless, because only the first call starts the
        // countdown.
        if(!activated)
        {
            StartCoroutine(TicTac());
            activated = true;
        }
    }

    IEnumerator TicTac()
    {
        for(float t = 2.5f; t > 0; t -= 0.25f)
        {
            // Sounds play through the GameManager's audio source rather than one on this object,
            // so they are not cut off when the bomb is destroyed.
            GameManager.instance.GetComponent<AudioSource>().PlayOneShot(tictic);
            yield return new WaitForSeconds(0.25f);
        }

        GameManager.instance.GetComponent<AudioSource>().PlayOneShot(explosion);  
        if(transform.GetChild(0).GetComponent<Collider>().bounds.Intersects(GameObject.Find("Player1").GetComponent<Collider>().bounds))
        {
            yield return new WaitForSeconds(1);
            GameManager.WinP2("random bomb in a random crate");
        }

        if(transform.GetChild(0).GetComponent<Collider>().bounds.Intersects(GameObject.Find("Player2").GetComponent<Collider>().bounds))
        {
            yield return new WaitForSeconds(1);
            GameManager.WinP1("random bomb in a random crate");
        }

        Destroy(gameObject, 0.1f);
        Instantiate(explosionFX, new Vector3(transform.position.x, 0.01f, transform.position.z), Quaternion.Euler(-90,0,0));
    }
}
