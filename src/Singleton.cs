/*
 * Exposes one static Instance per T, found by a scene search at Awake; a later duplicate component
 * destroys itself.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour{
    public static T Instance { get { return m_Instance; } }
    private static T m_Instance;
    private void Awake() {
        if (m_Instance!= null&& m_Instance!=this) {
            Destroy(this);
        }
        else {
            m_Instance = (T)FindObjectOfType(typeof(T));
        }
    }
}
