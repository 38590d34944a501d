using System.Collections;
using UnityEngine;

/// <summary>
/// On the cube: once the lost cube lands, brings the current level back whole with a new cube.
/// </summary>
public class ReturnTime : MonoBehaviour
{
    public void StartReturnLevel()
    {
        StartCoroutine(ReturnLevel());
    }

    private IEnumerator ReturnLevel()
    {
        // Leaves time for the lose effect before the level comes back.
        yield return new WaitForSeconds(0.5f);
        LevelController.Instance.SpawnLevelObject();
    }
}
