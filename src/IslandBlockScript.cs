/*
 * Gives a spawned block a random size of 0.1 to 0.75 on each axis and a fixed random per-frame
 * spin. The block is destroyed five seconds after Start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class IslandBlockScript : MonoBehaviour
{
    private Vector3 m_Rotation;
    private Vector3 m_Scale;

    private void Start()
    {
        Destroy(gameObject, 5);
        // The integer Range yields -5 to 4 degrees, applied once per frame, so the spin rate
        // follows the frame rate.
        m_Rotation = new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
        m_Scale = new Vector3(
                                Random.Range(0.1f, 0.75f),
                                Random.Range(0.1f, 0.75f),
                                Random.Range(0.1f, 0.75f));
        transform.localScale = m_Scale;
    }
    private void Update()
    {
        transform.Rotate(m_Rotation);
    }
}
