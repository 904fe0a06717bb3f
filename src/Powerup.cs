/*
 * Holds a single public string field for each powerup object.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
    public string name;
}
