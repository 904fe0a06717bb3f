/*
 * Fills the end-screen text with the stored weapon name and, after 3 s, lets any key load scene
 * index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SpaceToRestart : MonoBehaviour
{
    public Text text;
    bool canSkip = false;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(canPress());
        // The text's own content is the format string, and {0} becomes the PlayerPrefs "weapon"
        // value.
        text.text = string.Format(text.text, PlayerPrefs.GetString("weapon"));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown && canSkip)
        {
            Application.LoadLevel(1);
        }
    }

    IEnumerator canPress()
    {
        yield return new WaitForSeconds(3);
        canSkip = true;
    }
}
