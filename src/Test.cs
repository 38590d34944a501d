/*
 * Refreshes the environment lighting for global illumination once, at start.
 */
using UnityEngine;

public class Test : MonoBehaviour {
  private void Start()
  {
        DynamicGI.UpdateEnvironment();
  }
}
