/*
 * Reacts only to Block- and Player-tagged colliders in its 2D trigger. Entry plays the open sound
 * on the main camera, each stay step calls Close on every object that MapCreate.targetKaiJi lists
 * for this instance, and exit calls Open on them.
 */
using UnityEngine;

public class KaiGuan : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.CompareTo("Block") == 0 || other.tag.CompareTo("Player") == 0)
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audios/open"));
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag.CompareTo("Block") == 0 || other.tag.CompareTo("Player") == 0)
        {
            // Close is repeated on every physics step while the collider remains inside, not just
            // once.
            for (int i = 0; i < SingletonMono<MapCreate>.instance.targetKaiJi[this].Count; i++)
            {
                SingletonMono<MapCreate>.instance.targetKaiJi[this][i].Close();
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.CompareTo("Block") == 0 || other.tag.CompareTo("Player") == 0)
        {
            for (int i = 0; i < SingletonMono<MapCreate>.instance.targetKaiJi[this].Count; i++)
            {
                SingletonMono<MapCreate>.instance.targetKaiJi[this][i].Open();
            }
        }
    }
}
