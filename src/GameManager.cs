/*
 * Runs the match. It publishes itself as a static instance, spawns a wave on a repeating countdown
 * and drops a random powerup every few seconds. Each frame it tests both players' last lasers
 * against both players, and whoever touches any laser loses. WinP1 and WinP2 play a hurt sound,
 * wait a second, store the weapon name in PlayerPrefs and load the win scene. lastWave always
 * holds the newest wave, so movement code can reach its ghosts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public Transform wavePrefab;
    public List<Transform> powerupPrefabs;
    public Text timeText;

    private float time;
    public static Wave lastWave;

    public AudioClip s, b, p, hurt;

    public static GameManager instance;

    void Start()
    {
        // This is set first because Bomb and the static win methods reach this object only through
        // instance.
        instance = this;
        GetComponent<AudioSource>().PlayOneShot(b);
        lastWave = Instantiate(wavePrefab, (Vector3.zero + Vector3.up), Quaternion.identity).GetComponent<Wave>();
        StartCoroutine(Loop(1));
        StartCoroutine(PowerupLoop(5));
    }

    void Update()
    {
        if(GameObject.Find("Player1").GetComponent<Shooting>().lastLaser != null)
        {
            if(GameObject.Find("Player1").GetComponent<Collider>().bounds.Intersects(GameObject.Find("Player1").GetComponent<Shooting>().lastLaser.GetComponent<Collider>().bounds))
            {
                Application.LoadLevel("Player2Wins");
            }

            if(GameObject.Find("Player2").GetComponent<Collider>().bounds.Intersects(GameObject.Find("Player1").GetComponent<Shooting>().lastLaser.GetComponent<Collider>().bounds))
            {
                Application.LoadLevel("Player1Wins");
            }
        }

        if(GameObject.Find("Player2").GetComponent<Shooting>().lastLaser != null)
        {
            if(GameObject.Find("Player1").GetComponent<Collider>().bounds.Intersects(GameObject.Find("Player2").GetComponent<Shooting>().lastLaser.GetComponent<Collider>().bounds))
            {
                Application.LoadLevel("Player2Wins");
            }

            if(GameObject.Find("Player2").GetComponent<Collider>().bounds.Intersects(GameObject.Find("Player2").GetComponent<Shooting>().lastLaser.GetComponent<Collider>().bounds))
            {
                Application.LoadLevel("Player1Wins");
            }
        }

        timeText.text = time.ToString();
    }

    /// <summary>
    /// Plays s once per second while counting time down, then plays b, spawns a wave and starts a
    /// fresh copy of itself, so waves repeat forever. With initTime 1 there is one tick, one
    /// second, then a wave.
    /// </summary>
    IEnumerator Loop(float initTime)
    {
        time = initTime;

        while(time > 0)
        {
            GetComponent<AudioSource>().PlayOneShot(s);
            yield return new WaitForSeconds(1);
            time--;
        }

        GetComponent<AudioSource>().PlayOneShot(b);
        lastWave = Instantiate(wavePrefab, (Vector3.zero + Vector3.up), Quaternion.identity).GetComponent<Wave>();
        StartCoroutine(Loop(initTime));
    }

    IEnumerator PowerupLoop(float initTime)
    {
        yield return new WaitForSeconds(initTime);

        GetComponent<AudioSource>().PlayOneShot(p);
        
        int random = Random.Range(0, 100);
        int final = 0;

        if(random < 10)
        {
            final = 1;
        }
        else if(random < 30)
        {
            final = 3;
        }
        else if(random < 60)
        {
            final = 2;
        }
        else if(random < 80)
        {
            final = 0;
        }
        else if(random < 100)
        {
            final = 4;
        }

        // The int overload excludes the upper bound, so the index runs from 0 to 6 and
        // powerupPrefabs needs at least seven entries.
        final = Random.Range(0, 7);

        float x = Random.Range(-20, 20);
        float y = Random.Range(-20, 20);

        // Even coordinates shift down by one, so powerups land on odd values: 4 becomes 3 and -20
        // becomes -21. An odd value such as -3 gives a remainder of -1 and stays.
        if(x % 2 == 0) {x--;}
        if(y % 2 == 0) {y--;}

        Instantiate(powerupPrefabs[final], new Vector3(x, 1, y), Quaternion.identity);

        StartCoroutine(PowerupLoop(initTime));
    }

    /// <summary>
    /// The static entry lets callers skip holding a reference, and the coroutine runs on instance
    /// because a static method cannot start one.
    /// </summary>
    public static void WinP1(string weapon)
    {
        instance.StartCoroutine(instance.P1(weapon));
        
    }

    public IEnumerator P1(string weapon)
    {
        GetComponent<AudioSource>().PlayOneShot(hurt);
        yield return new WaitForSeconds(1);
        PlayerPrefs.SetString("weapon", weapon);
        Application.LoadLevel("Player1Wins");
    }

    public static void WinP2(string weapon)
    {
        instance.StartCoroutine(instance.P2(weapon));
    }

    public IEnumerator P2(string weapon)
    {
        GetComponent<AudioSource>().PlayOneShot(hurt);
        yield return new WaitForSeconds(1);
        PlayerPrefs.SetString("weapon", weapon);
        Application.LoadLevel("Player2Wins");
    }
}
