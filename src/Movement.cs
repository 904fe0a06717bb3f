/*
 * Moves one player in two-unit grid steps, read from the first or second set of input axes
 * depending on p1. Each axis steps only once per press, and a step is skipped when it would land
 * exactly on the other player's position. After each step a floor-level point is appended to pos,
 * and the current wave's ghost for that player turns toward the input direction. The position is
 * clamped at the start of every frame, before input is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Movement : MonoBehaviour 
{
    public CharacterController controller;

    public float speed = 1;
    public bool p1;

    /// <summary>
    /// Each flag latches when a step is taken and clears only when its axis reads zero, so holding
    /// a key moves one cell rather than one cell per frame.
    /// </summary>
    private bool pressedHorizontal = false, pressedVertical = false;

    /// <summary>
    /// This is the path history: every step appends the new position at y 0.05, just above the
    /// floor.
    /// </summary>
    public List<Vector3> pos;

	void Update () 
    {
        Vector3 position = transform.position;
        // Clamps x and z to the range -19 to 19 and pins y to 1, so a step that left the area last
        // frame is pulled back here; for example, x 21 becomes 19.
        transform.position = new Vector3(Mathf.Clamp(position.x, -19, 19), 1, Mathf.Clamp(position.z, -19, 19));

        if(p1)
        {
            if(Input.GetAxisRaw("Horizontal") != 0)
            {
                
                Debug.Log((transform.position + new Vector3(Input.GetAxisRaw("Horizontal") * 2, 0, 0)).ToString());

                // The occupancy test is exact Vector3 equality with the other player's position,
                // so the step is refused only when the target point matches it precisely.
                if(!pressedHorizontal && transform.position + new Vector3(Input.GetAxisRaw("Horizontal") * 2 * speed, 0, 0) != GameObject.Find("Player2").transform.position) 
                {
                    transform.position += new Vector3(Input.GetAxisRaw("Horizontal") * 2 * speed, 1, 0);
                    pressedHorizontal = true;

                    Vector3 newPos = new Vector3(transform.position.x, 0.05f, transform.position.z);

                    pos.Add(newPos);

                    // LookAt aims the ghost along the raw input vector offset from its own
                    // position; input (1, 0) faces it along +x.
                    GameManager.lastWave.p1Ghost.transform.LookAt(new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")) + GameManager.lastWave.p1Ghost.transform.position);
                    // The fixed Euler(-90, 0, 90) turn is composed after LookAt, in the ghost's
                    // local frame; reversing the order would give a different facing.
                    GameManager.lastWave.p1Ghost.transform.rotation = GameManager.lastWave.p1Ghost.transform.rotation * Quaternion.Euler(-90, 0, 90);
                }
            }
            else
            {
                pressedHorizontal = false;
            }


            if(Input.GetAxisRaw("Vertical") != 0)
            {
                Debug.Log((transform.position + new Vector3(Input.GetAxisRaw("Vertical") * 2, 0, 0)).ToString());

                if(!pressedVertical && transform.position + new Vector3(0, 0, Input.GetAxisRaw("Vertical") * 2 * speed) != GameObject.Find("Player2").transform.position) 
                {
                    transform.position += new Vector3(0, 0, Input.GetAxisRaw("Vertical") * 2 * speed);
                    pressedVertical = true;

                    Vector3 newPos = new Vector3 (transform.position.x, 0.05f, transform.position.z);

                    pos.Add(newPos);

                    GameManager.lastWave.p1Ghost.transform.LookAt(new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")) + GameManager.lastWave.p1Ghost.transform.position);
                    GameManager.lastWave.p1Ghost.transform.rotation = GameManager.lastWave.p1Ghost.transform.rotation * Quaternion.Euler(-90, 0, 90);
                }
            }
            else
            {
                pressedVertical = false;
            }
        }
        else
        {
            // The second player reads the 2Horizontal and 2Vertical axes and checks its target
            // against Player1 instead.
            if(Input.GetAxisRaw("2Horizontal") != 0)
            {
                
                Debug.Log((transform.position + new Vector3(Input.GetAxisRaw("2Horizontal") * 2, 0, 0)).ToString());

                if(!pressedHorizontal && transform.position + new Vector3(Input.GetAxisRaw("2Horizontal") * 2 * speed, 0, 0) != GameObject.Find("Player1").transform.position) 
                {
                    transform.position += new Vector3(Input.GetAxisRaw("2Horizontal") * 2 * speed, 1, 0);
                    pressedHorizontal = true;

                    Vector3 newPos = new Vector3(transform.position.x, 0.05f, transform.position.z);
                    
                    pos.Add(newPos);

                    // Depends on GameManager.lastWave already being set by GameManager.Start; a
                    // step taken before that has no ghost to turn.
                    GameManager.lastWave.p2Ghost.transform.LookAt(new Vector3(Input.GetAxisRaw("2Horizontal"), 0, Input.GetAxisRaw("2Vertical")) + GameManager.lastWave.p2Ghost.transform.position);
                    GameManager.lastWave.p2Ghost.transform.rotation = GameManager.lastWave.p2Ghost.transform.rotation * Quaternion.Euler(-90, 0, 90);
                }
            }
            else
            {
                pressedHorizontal = false;
            }

            if(Input.GetAxisRaw("2Vertical") != 0)
            {
                Debug.Log((transform.position + new Vector3(0, Input.GetAxisRaw("2Vertical") * 2, 0)).ToString());

                if(!pressedVertical && transform.position + new Vector3(0, 0, Input.GetAxisRaw("2Vertical") * 2 * speed) != GameObject.Find("Player1").transform.position) 
                {
                    transform.position += new Vector3(0, 0, Input.GetAxisRaw("2Vertical") * 2 * speed);
                    pressedVertical = true;

                    Vector3 newPos = new Vector3 (transform.position.x, 0.05f, transform.position.z);

                    pos.Add(newPos);

                    GameManager.lastWave.p2Ghost.transform.LookAt(new Vector3(Input.GetAxisRaw("2Horizontal"), 0, Input.GetAxisRaw("2Vertical")) + GameManager.lastWave.p2Ghost.transform.position);
                    GameManager.lastWave.p2Ghost.transform.rotation = GameManager.lastWave.p2Ghost.transform.rotation * Quaternion.Euler(-90, 0, 90);
                }
            }
            else
            {
                pressedVertical = false;
            }
        }
	}
}
