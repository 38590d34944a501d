/*
 * Arrow keys spin the rigidbody about its local X axis. Each frame, that spin is scaled and
 * clamped and written to a shader property on the optional motion-vector renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    Rigidbody m_Rigidbody;

    public float acceleration;

    public Renderer motionVectorRenderer;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the rigidbody's angular speed cap so repeated torque can build up to a fast spin.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Sign flipped and scaled down. For example, an angular X of -20 rad/s gives 0.2. The
        // clamp below holds the value at ±0.25 from ±25 rad/s onward.
        float omega = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(omega, -0.25f, 0.25f));
        }
    }


    static class Uniforms
    {
        /// <summary>
        /// The ID is looked up once, so no per-frame string lookup is needed.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
