/*
 * At start, makes the camera render a depth texture, but only when its depth mode is still None,
 * so other modes already set are left as they are.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Set();
    }

    void Set()
    {
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
