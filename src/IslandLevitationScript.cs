/*
 * Drops the block 5 to 7 units below where it was placed. It then moves it up and down between
 * random bounds near that height, at a random speed of 0.25 to 0.5 units per second. It starts in
 * a random direction and reverses at each bound.
 */
using UnityEngine;

public class IslandLevitationScript : MonoBehaviour
{
    private bool m_MoveTop;
    private float m_MinY = -5f;
    private float m_MaxY = 5f;
    private float m_MoveSpeed = 1f;

    private void Start()
    {
        float _height = transform.localPosition.y - UnityEngine.Random.Range(5f, 7f);
        transform.localPosition = new Vector3(transform.localPosition.x, _height, transform.localPosition.z);
        // The upper bound is 0.25 to 0.5 above the new height.
        m_MaxY = UnityEngine.Random.Range(_height + 0.25f, _height + 0.5f);
        m_MinY = UnityEngine.Random.Range(_height - 0.25f, _height - 0.5f);
        m_MoveSpeed = UnityEngine.Random.Range(0.25f, 0.5f);
        m_MoveTop = UnityEngine.Random.Range(0, 2) == 0 ? false : true;
        // The sign of the speed carries the direction, and m_MoveTop is kept in step with it.
        m_MoveSpeed = m_MoveTop ? m_MoveSpeed : -m_MoveSpeed;
    }

    private void Update()
    {
        // A bound reverses motion only while moving toward it. A frame's overshoot past the bound
        // therefore cannot flip the direction back and forth.
        if (transform.localPosition.y >= m_MaxY && m_MoveTop)
        {
            m_MoveSpeed = -m_MoveSpeed;
            m_MoveTop = false;
        }
        else if (transform.localPosition.y <= m_MinY && !m_MoveTop)
        {
            m_MoveSpeed = Mathf.Abs(m_MoveSpeed);
            m_MoveTop = true;
        }
        // Moves along the object's own up axis, scaled by frame time.
        transform.Translate(0.0f, m_MoveSpeed * Time.deltaTime, 0.0f, Space.Self);
    }
}
