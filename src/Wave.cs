/*
 * Expands a wave each physics step at a rising speed and checks its bounds against both players.
 * Each player is flagged on first contact. Unless that player is in stealth, a coroutine moves
 * their ghost to them, draws their recorded path on the ghost's line renderer and restarts the
 * path. After half a second, a coroutine that finds the other player already flagged destroys the
 * wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;  // Required when using UI elements.

public class Wave : MonoBehaviour {
	public Transform graphics;
	private float speed = 2;
	private Transform player1;
	private Transform player2;
	private RaycastHit hit;
	public GameObject p1Ghost;
	public GameObject p2Ghost;
	private Vector3 lastPos1;
	private Vector3 lastPos2;
	public Material p1Mat;
	public Material p2Mat;
	public bool hasHit1 = false;
	public bool hasHit2 = false;

	// Use this for initialization
	void Start () {
		player1 = GameObject.Find("Player1").transform;
		player2 = GameObject.Find("Player2").transform;
		p1Ghost = GameObject.Find("Player1Ghost");
		p2Ghost = GameObject.Find("Player2Ghost");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void FixedUpdate(){
		graphics.localScale += (Vector3.one * speed * Time.fixedDeltaTime);
		// Speed goes 2, then 2.25, then about 2.53, so the scale grows by more each step.
		speed *= 1.125f;
		// The flag is set even for a stealthed player, so this wave never reaches that player
		// afterwards.
		if(graphics.GetComponent<Collider>().bounds.Intersects(player1.GetComponent<Collider>().bounds) && !hasHit1){
			hasHit1 = true;
				if(!player1.GetComponent<Powerups>().inStealth){
				StartCoroutine(HitPlayer1());
			}
		}

		if(graphics.GetComponent<Collider>().bounds.Intersects(player2.GetComponent<Collider>().bounds) && !hasHit2){
			hasHit2 = true;
				if(!player2.GetComponent<Powerups>().inStealth){
				StartCoroutine(HitPlayer2());
			}
		}
	}

	public IEnumerator HitPlayer1(){
		lastPos1 = p1Ghost.transform.position;
		p1Ghost.transform.position = player1.position;
		
		// Sizes the line renderer to exactly the recorded point count before the points are copied
		// in.
		p1Ghost.transform.GetChild(0).GetComponent<LineRenderer>().numPositions = player1.GetComponent<Movement>().pos.Count;

		p1Ghost.transform.GetChild(0).GetComponent<LineRenderer>().SetPositions(player1.GetComponent<Movement>().pos.ToArray());
		player1.GetComponent<Movement>().pos = new List<Vector3>();
		// Seeding the new list with the current position makes the next path start where the ghost
		// now stands.
		player1.GetComponent<Movement>().pos.Add(player1.position);
		yield return new WaitForSeconds(0.5f);
		
		
		if(hasHit2){
			Destroy(this.gameObject);
		}
	}

	public IEnumerator HitPlayer2(){
		lastPos2 = p2Ghost.transform.position;
		p2Ghost.transform.position = player2.position;
		
		p2Ghost.transform.GetChild(0).GetComponent<LineRenderer>().numPositions = player2.GetComponent<Movement>().pos.Count;

		p2Ghost.transform.GetChild(0).GetComponent<LineRenderer>().SetPositions(player2.GetComponent<Movement>().pos.ToArray());
		player2.GetComponent<Movement>().pos = new List<Vector3>();
		player2.GetComponent<Movement>().pos.Add(player2.position);
		yield return new WaitForSeconds(0.5f);
		
		
		if(hasHit1){
			Destroy(this.gameObject);
		}
	}
}
