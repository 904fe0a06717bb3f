/*
 * Applies pickups to the player this component sits on: when a trigger touches an object with a
 * Powerup component, the object's name picks a timed coroutine, and the pickup is then destroyed.
 * The same trigger ends the round when the other player's knife touches this player. Each
 * coroutine lights its UI label (grey 245) while the effect runs and dims it (grey 50) afterwards.
 * Every pickup starts its own coroutine, so effects of the same kind can overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Powerups : MonoBehaviour
{

    public Text speedText;
    public Text knifeText;
    public Text stealthText;
    public Text mirrorText;
    public Text trackerText;
    public Text inverterText;
    public Text bombText;
    /// <summary>
    /// True only during the 10 seconds a Stealth pickup lasts.
    /// </summary>
    public bool inStealth = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Powerup>())
        {
            Powerup PU = other.GetComponent<Powerup>();
            // The match is on the exact GameObject name. A Powerup whose name matches none of
            // these does nothing and stays in the scene.
            if (PU.name == "Speed")
            {
                StartCoroutine(Speed());
                Destroy(PU.gameObject);
            }
            if (PU.name == "Knife")
            {
                StartCoroutine(Knife());
                Destroy(PU.gameObject);
            }
            if (PU.name == "Stealth")
            {
                StartCoroutine(Stealth());
                Destroy(PU.gameObject);
            }
            if (PU.name == "Mirror")
            {
                StartCoroutine(Mirror());
                Destroy(PU.gameObject);
            }
            if (PU.name == "Tracker")
            {
                StartCoroutine(Tracker());
                Destroy(PU.gameObject);
            }
            if (PU.name == "Inverter")
            {
                StartCoroutine(Inverter());
                Destroy(PU.gameObject);
            }
            // The Bomb pickup is not destroyed here. Its own Bomb component's Activate runs
            // instead.
            if (PU.name == "Bomb")
            {
                StartCoroutine(Bomb());
                PU.GetComponent<Bomb>().Activate();
            }
        }

        if (other.GetComponent<Knife>())
        {
            // The knife is a child of its owner, so its parent's name tells who struck. A player's
            // own knife touching that same player matches neither branch.
            if (other.transform.parent.name == "Player1" && transform.name == "Player2")
            {
                GameManager.WinP1("knife");
            }
            else if (other.transform.parent.name == "Player2" && transform.name == "Player1")
            {
                GameManager.WinP2("knife");
            }
        }
    }

    IEnumerator Speed()
    {
        // After 10 s the speed is halved rather than reset to a saved value, so overlapping
        // pickups stack: 5 becomes 10, then 20, then 10, then 5.
        GetComponent<Movement>().speed *= 2;
        speedText.color = new Color32(245, 245, 245, 255);
        yield return new WaitForSeconds(10);
        speedText.color = new Color32(50, 50, 50, 255);
        GetComponent<Movement>().speed /= 2;
    }

    IEnumerator Knife()
    {
        // Child 0 holds the knife, which stays enabled for 6 s.
        transform.GetChild(0).gameObject.SetActive(true);
        knifeText.color = new Color32(245, 245, 245, 255);
        yield return new WaitForSeconds(6);
        knifeText.color = new Color32(50, 50, 50, 255);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    IEnumerator Stealth()
    {
        stealthText.color = new Color32(245, 245, 245, 255);
        inStealth = true;
        yield return new WaitForSeconds(10);
        stealthText.color = new Color32(50, 50, 50, 255);
        inStealth = false;
    }

    IEnumerator Mirror()
    {
        mirrorText.color = new Color32(245, 245, 245, 255);
        // Child 1 is shown for 10 s.
        transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(10);
        transform.GetChild(1).gameObject.SetActive(false);
        mirrorText.color = new Color32(50, 50, 50, 255);
    }

    IEnumerator Tracker()
    {
        trackerText.color = new Color32(245, 245, 245, 255);
        // The timer drops by 0.5 on each pass, after a 0.6 s wait. It therefore runs 20 passes,
        // about 12 s, and each pass starts the last wave's hit routine for this player.
        float timer = 10;
        while (timer > 0)
        {
            yield return new WaitForSeconds(0.6f);
            if (transform.name == "Player1")
            {
                StartCoroutine(GameManager.lastWave.HitPlayer1());
            }
            else
            {
                StartCoroutine(GameManager.lastWave.HitPlayer2());
            }
            timer -= 0.5f;
        }
        trackerText.color = new Color32(50, 50, 50, 255);
    }

    IEnumerator Inverter()
    {
        inverterText.color = new Color32(245, 245, 245, 255);
        // This flips the sign of speed, with no timed restore; a second Inverter pickup flips it
        // back. The label is lit for only 0.25 s.
        GetComponent<Movement>().speed = -GetComponent<Movement>().speed;
        yield return new WaitForSeconds(.25f);
        inverterText.color = new Color32(50, 50, 50, 255);
    }

    IEnumerator Bomb()
    {
        // This only flashes the label; the blast itself comes from Bomb.Activate.
        bombText.color = new Color32(245, 245, 245, 255);
        yield return new WaitForSeconds(.25f);
        bombText.color = new Color32(50, 50, 50, 255);
    }
}
