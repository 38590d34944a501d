using UnityEngine;

/// <summary>
/// Picks a random clip from the configured lists for win and game-over.
/// </summary>
public class MusicScript : Singleton<MusicScript>{
    [SerializeField] private AudioClip[] GameOver;
    [SerializeField] private AudioClip[] WinGame;
    private AudioSource audio;

    // Start is called before the first frame update
    void Start() {
        audio = GetComponent<AudioSource>();
    }

    public void GameOverMusic() {
        // Random.Range with int bounds excludes the upper bound, so any index in the array can
        // come up; an empty array throws.
        audio.clip = GameOver[Random.Range(0,GameOver.Length)];
        audio.Play();
    }
    public void WinGameMusic() {
        audio.clip = WinGame[Random.Range(0,WinGame.Length)];
        audio.Play();
    }

    // Update is called once per frame
    void Update() {

    }

}
