/*
 * LoadLevel replaces the current scene with the one whose name is stored in SceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Taltalor.Kubikos
{
    public class LoadSceneByName : MonoBehaviour
    {
        public string SceneName;

        public void LoadLevel()
        {
            SceneManager.LoadScene(SceneName);
        }
    }
}
