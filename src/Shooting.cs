/*
 * Fires a hitscan laser for one of two players, chosen by p1. While shooting input is held and the
 * cooldown is clear, it casts a flat ray along the input direction. It then draws a red line to
 * the hit point for 0.1 s and settles the hit: the opponent gives the shooter the win, a Mirror
 * gives the opponent the win, and a Powerup is destroyed. It then turns this player's ghost on
 * GameManager.lastWave to face the shot, starts that player's hit routine and begins a 2.1 s
 * cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shooting : MonoBehaviour
{

    public Material laserMat;

    /// <summary>
    /// The out target of the raycast, overwritten on every shot.
    /// </summary>
    RaycastHit hit;


    /// <summary>
    /// Cleared and reset only by Cooldown.
    /// </summary>
    bool canShoot = true;
    public bool p1 = true;

    public AudioClip shootSound;

    public Transform lastLaser;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (p1)
        {
            // Raw axes give -1, 0 or 1, so the direction can be diagonal, such as (1, 0, -1). If
            // the ray hits nothing, nothing is fired and no cooldown starts.
            if (Input.GetAxisRaw("SHorizontal") != 0 || Input.GetAxisRaw("SVertical") != 0)
                if (canShoot)
                    if (Physics.Raycast(transform.position, new Vector3(Input.GetAxisRaw("SHorizontal"), 0, Input.GetAxisRaw("SVertical")), out hit))
                    {
                        Debug.DrawLine(transform.position, hit.point);
                        GameObject laser = new GameObject("Laser");
                        LineRenderer line = laser.AddComponent<LineRenderer>();
                        // The box is centred at the midpoint with depth hit.distance, and LookAt
                        // turns its local z along the shot. A hit 8 units away gives a 1x1x8 box
                        // centred 4 units out, spanning shooter to hit point.
                        laser.transform.position = (hit.point + transform.position) / 2;
                        BoxCollider col = laser.AddComponent<BoxCollider>();
                        col.size = new Vector3(1, 1, hit.distance);
                        col.center = Vector3.zero;
                        laser.transform.LookAt(new Vector3(Input.GetAxisRaw("SHorizontal"), 0, Input.GetAxisRaw("SVertical")) + laser.transform.position);
                        line.material = laserMat;
                        line.SetPositions(new Vector3[] { transform.position, hit.point });
                        line.startColor = Color.red;
                        line.endColor = Color.red;
                        line.startWidth = 0.5f;
                        line.endWidth = 0.5f;
                        Destroy(laser,0.1f);

                        // These checks are not exclusive, and the rest of the shot still runs
                        // after a win call.
                        if (hit.transform.name == "Player2")
                        {
                            GameManager.WinP1("laser");
                        }

                        if (hit.transform.name == "Mirror")
                        {
                            GameManager.WinP2("mirror");
                        }

                        if (hit.transform.GetComponent<Powerup>())
                        {
                            Destroy(hit.transform.gameObject);
                        }

                        Camera.main.GetComponent<AudioSource>().PlayOneShot(shootSound);

                        GameManager.lastWave.p1Ghost.transform.LookAt(new Vector3(Input.GetAxisRaw("SHorizontal"), 0, Input.GetAxisRaw("SVertical")) + GameManager.lastWave.p1Ghost.transform.position);
                        // Applied after LookAt, so the ghost ends rotated by -90 about x and 90
                        // about z relative to facing the shot direction.
                        GameManager.lastWave.p1Ghost.transform.rotation *= Quaternion.Euler(-90, 0, 90);

                        StartCoroutine(GameManager.lastWave.HitPlayer1());
                        StartCoroutine(Cooldown());
                    }

        }
        else
        {
            // Player 2 gates on the button state of its axes and then reads the raw axes for the
            // direction. Its laser line gets no collider.
            if (Input.GetButton("2SHorizontal") || Input.GetButton("2SVertical"))
                if (canShoot)
                    if (Physics.Raycast(transform.position, new Vector3(Input.GetAxisRaw("2SHorizontal"), 0, Input.GetAxisRaw("2SVertical")), out hit))
                    {
                        Debug.DrawLine(transform.position, hit.point);
                        GameObject laser = new GameObject();
                        LineRenderer line = laser.AddComponent<LineRenderer>();
                        line.material = laserMat;
                        line.SetPositions(new Vector3[] { transform.position, hit.point });
                        line.startColor = Color.red;
                        line.endColor = Color.red;
                        line.startWidth = 0.5f;
                        line.endWidth = 0.5f;
                        Destroy(laser, 0.1f);

                        if (hit.transform.name == "Player1")
                        {
                            GameManager.WinP2("laser");
                        }

                        // A mirror hit by player 2 gives player 1 the win, matching the branch
                        // above.
                        if (hit.transform.name == "Mirror")
                        {
                            GameManager.WinP1("mirror");
                        }

                        if (hit.transform.GetComponent<Powerup>())
                        {
                            Destroy(hit.transform.gameObject);
                        }

                        Camera.main.GetComponent<AudioSource>().PlayOneShot(shootSound);

                        GameManager.lastWave.p2Ghost.transform.LookAt(new Vector3(Input.GetAxisRaw("2SHorizontal"), 0, Input.GetAxisRaw("2SVertical")) + GameManager.lastWave.p2Ghost.transform.position);
                        GameManager.lastWave.p2Ghost.transform.rotation *= Quaternion.Euler(-90, 0, 90);

                        StartCoroutine(GameManager.lastWave.HitPlayer2());
                        StartCoroutine(Cooldown());
                    }
        }
    }

    /// <summary>
    /// Blocks shooting for 2.1 s after each shot.
    /// </summary>
    IEnumerator Cooldown()
    {
        canShoot = false;
        yield return new WaitForSeconds(2.1f);
        canShoot = true;
    }
}
