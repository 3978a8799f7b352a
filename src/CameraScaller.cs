/*
 * Adjusts the orthographic camera size once, at Start, for the screen aspect.
 */
using UnityEngine;

public class CameraScaller : MonoBehaviour
{
    private float devWidth = 1334;
    private float devHeight = 750;

    void Start()
    {
        float devRate = devWidth / devHeight;
        float screenRate = ((float)Screen.width) / Screen.height;
        // Example: a 4:3 screen gives 1.779 / 1.333, enlarging the size about 1.33 times.
        GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize * devRate / screenRate;
    }
}
