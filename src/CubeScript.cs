/*
 * When a collider carrying a PlayerController leaves this trigger, the cube disables its own
 * BoxCollider and, if it has a Rigidbody, turns on gravity so it drops. Cubes flagged as portal
 * ground ignore this. Components are cached once in Awake.
 */
using DG.Tweening;
using UnityEngine;

public class CubeScript : MonoBehaviour
{
    Rigidbody m_RigidBody;
    BoxCollider m_BoxCollider;
    MeshRenderer m_MeshRenderer;
    [SerializeField] bool m_IsPortalGround;

    private void Awake()
    {
        m_RigidBody = GetComponent<Rigidbody>();
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_BoxCollider = GetComponent<BoxCollider>();
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
        if (m_IsPortalGround)
            return;
        PlayerController player = other.GetComponent<PlayerController>();
        if (player != null)
        {
            // Turning the collider off first stops the cube from resting on whatever is below it
            // once gravity starts pulling it.
            m_BoxCollider.enabled = false;
            if (m_RigidBody != null)
                m_RigidBody.useGravity = true;
        }
    }
}
