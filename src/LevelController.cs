/*
 * Keeps three level instances on a diagonal: the current one at the origin, the next at (-12,0,14)
 * and the one after at (-26,0,30). Prefabs are chosen by the saved level counter, wrapped around
 * the prefab list. Advancing tweens all three one slot over one second. The old current level
 * slides off and is destroyed, and a new third level is spawned further out and slides in. The
 * player is placed on the current level 0.3 seconds after spawning.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class LevelController : Singleton<LevelController>
{
    [SerializeField] List<GameObject> m_LevelPrefabsList;
    GameObject StartLevel;
    GameObject NextLevel;
    GameObject NextNextLevel;
    GameObject GameOverLevel;
    private int currentLevel;

    // Use this for initialization
    void Start()
    {
        SpawnLevelObject();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Same advance as GameController.LevelComplete: bump the saved counter, then animate.
            PlayerPrefs.SetInt(Constants.PlayerPref_CurrentLevel, PlayerPrefs.GetInt(Constants.PlayerPref_CurrentLevel, 0) + 1);
            LevelAnim();
        }
    }

    public void SpawnLevelObject()
    {
        Destroy(StartLevel);
        Destroy(NextLevel);
        Destroy(NextNextLevel);

        currentLevel = PlayerPrefs.GetInt(Constants.PlayerPref_CurrentLevel, 0); //ставим текущий уровень, будет рестарт с этого варианта
        // Wraps the counter using integer division, which truncates toward zero. With 3 prefabs: 0
        // stays 0, 3 stays 3, 4 becomes 1 and 6 becomes 3. So positive values land in 1 to Count,
        // and the ternaries below treat Count as index 0.
        currentLevel = currentLevel - ((currentLevel - 1) / m_LevelPrefabsList.Count) * m_LevelPrefabsList.Count;

        StartLevel = Instantiate(
            m_LevelPrefabsList[
                        currentLevel == m_LevelPrefabsList.Count ? 0 :
                        currentLevel >=  m_LevelPrefabsList.Count ? -1 :
                        currentLevel >=  m_LevelPrefabsList.Count ? 0 :
                        currentLevel
                                ],
                                                Vector3.zero,
                                                new Quaternion(0, 180, 0, 0));
        // With 3 prefabs, a current value of 0→1, 1→2, 2→0 and 3→1, so the next level always
        // follows the current one in list order.
        int _NextLevelIndex = currentLevel == m_LevelPrefabsList.Count ? 1 : currentLevel + 1 >= m_LevelPrefabsList.Count ? 0 : currentLevel + 1 >= m_LevelPrefabsList.Count ? 0 : currentLevel + 1; //на тот случай, если был следующий уровень не за уже пройденым
        NextLevel = Instantiate(
                        m_LevelPrefabsList[_NextLevelIndex],
                        new Vector3(-12, 0, 14),
                        new Quaternion(0, 180, 0, 0));

        // With 3 prefabs, 0→2, 1→0, 2→1 and 3→2. The fixed index 2 needs at least three prefabs.
        NextNextLevel = Instantiate(
                        m_LevelPrefabsList[currentLevel == m_LevelPrefabsList.Count ? 2 : currentLevel + 1 >= m_LevelPrefabsList.Count ? 1 :currentLevel + 2 >= m_LevelPrefabsList.Count ? 0 : currentLevel + 2],
                        new Vector3(-26, 0, 30),
                        new Quaternion(0, 180, 0, 0));

        StartCoroutine(ActivePlayer()); //запускаем игрока через время, чтобы он не стоял на земле, из-за виброотдачи проезжал ланиу, гнувшуюся под ним
    }
    /// <summary>
    /// The 0.3-second wait runs before the current level respawns the player.
    /// </summary>
    public IEnumerator ActivePlayer()
    {
        yield return new WaitForSeconds(0.3f);
        StartLevel.GetComponent<LevelScript>().RespawnPlayer(); //запускаем игрока через время
    }

    public void LevelAnim()
    {
        GameOverLevel = StartLevel;
        GameObject _GameOverLevel = GameOverLevel; // the callback keeps its own level; a later call reassigns the field
        // By now the counter has already been raised, so the value picks the prefab two steps past
        // the new current level.
        currentLevel = PlayerPrefs.GetInt(Constants.PlayerPref_CurrentLevel, 1);
        currentLevel = currentLevel - ((currentLevel - 1) / m_LevelPrefabsList.Count) * m_LevelPrefabsList.Count;
        GameOverLevel.transform.DOMove(new Vector3(10, 0, -12), 1f).OnComplete(() =>
        {
            Destroy(_GameOverLevel);
        });
        NextLevel.transform.DOMove(new Vector3(0, 0, 0), 1f).OnComplete(() =>
        {
            // StartLevel is read when the tween ends. By then it has been reassigned to the level
            // that just slid to the origin, so that level animates the player.
            StartLevel.GetComponent<LevelScript>().AnimPlayer();
        });
        StartLevel = NextLevel;
        NextNextLevel.transform.DOMove(new Vector3(-12, 0, 14), 1f);
        NextLevel = NextNextLevel;
        // Spawned one slot further out and tweened in over the same second as the others.
        NextNextLevel = Instantiate(
                        m_LevelPrefabsList[currentLevel == m_LevelPrefabsList.Count ? 2 : currentLevel + 1 >= m_LevelPrefabsList.Count ? 1 : currentLevel + 2 >= m_LevelPrefabsList.Count ? 0 : currentLevel + 2],
                        new Vector3(-38, 0, 44),
                        new Quaternion(0, 180, 0, 0));
        NextNextLevel.transform.DOMove(new Vector3(-26, 0, 30), 1f);
    }
}
