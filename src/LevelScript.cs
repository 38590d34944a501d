/*
 * Spawns the player at the level's start point with a portal effect. Any earlier player copy is
 * destroyed first. A portal is created above the start and fades in, then out. A new player then
 * jumps up into place while spinning. The game stays in GameEnd from Start until that jump
 * finishes, when it switches to Play and the player's box collider is turned on.
 */
using DG.Tweening;
using UnityEngine;

public class LevelScript : MonoBehaviour {
    [SerializeField] private GameObject Player;
    [SerializeField] private GameObject PlayerDestroy;
    [SerializeField] private GameObject ParticlePortal;
    [SerializeField] private Transform StartPosPlayer;
    static TweenCallback ct;

    // Start is called before the first frame update
    void Start() {
        Singleton<GameController>.Instance.CurrentGameState = GameController.GameState.GameEnd;
    }

    // Update is called once per frame
    void Update() {

    }

    public void RespawnPlayer() {
        if (PlayerDestroy!=null) {
            Destroy(PlayerDestroy.gameObject);
        }
        AnimPlayer();
    }

    public void AnimPlayer() {

        // The portal sits 0.55 units above the start point and is parented to the level.
        GameObject Portal = Instantiate(ParticlePortal, new Vector3(StartPosPlayer.transform.position.x, StartPosPlayer.transform.position.y + 0.55f, StartPosPlayer.transform.position.z), Quaternion.identity, transform);

        Sequence PortalSeq = DOTween.Sequence();

        PortalSeq.Append(Portal.GetComponent<StartPortal>().Box.GetComponent<Renderer>().material.DOFade(1, 0.8f));
        PortalSeq.Append(Portal.GetComponent<StartPortal>().Box.GetComponent<Renderer>().material.DOFade(0, 0.7f));

        // The player starts 1.2 units below the start point, so the jump lifts it into place.
        PlayerDestroy = Instantiate(Player, new Vector3(StartPosPlayer.transform.position.x, StartPosPlayer.transform.position.y - 1.2f, StartPosPlayer.transform.position.z), Quaternion.identity);

        PlayerDestroy.transform.parent = gameObject.transform;
        PlayerDestroy.SetActive(true);

        PlayerDestroy.transform.DORotate(new Vector3(0,720, 0), 0.7f, RotateMode.FastBeyond360).OnComplete(() => { 
        });
        // One jump 1.5 units high lasting 1 second, so the 0.7 second spin finishes first.
        PlayerDestroy.transform.DOJump(new Vector3(StartPosPlayer.transform.position.x, StartPosPlayer.transform.position.y, StartPosPlayer.transform.position.z), 1.5f, 1, 1).OnComplete(() => {
            Singleton<GameController>.Instance.CurrentGameState = GameController.GameState.Play;
            PlayerDestroy.GetComponent<BoxCollider>().enabled = true;
        });

    }

}
