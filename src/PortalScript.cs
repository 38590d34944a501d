/*
 * Finishes a level when the player enters this trigger. It sets GameEnd, plays win music and jumps
 * the player into the portal. It then destroys the player, marks the level complete and starts the
 * background scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PortalScript : MonoBehaviour {
    [SerializeField] private GameObject ParticlePortal;

    private void OnTriggerEnter(Collider other) {
        PlayerController player = other.GetComponent<PlayerController>();

        if (player!=null) {
          
            // The collider stops being a trigger at once, and the coroutine disables it 0.1
            // seconds later.
            other.GetComponent<BoxCollider>().isTrigger = false;
            Singleton<GameController>.Instance.CurrentGameState = GameController.GameState.GameEnd;

            StartCoroutine(BoxColliderOff(other.gameObject));
            Singleton<MusicScript>.Instance.WinGameMusic();
            // Lands 1.7 units below the portal centre after one jump 2 units high lasting 0.8
            // seconds.
            player.transform.DOJump(new Vector3(transform.position.x, transform.position.y - 1.7f, transform.position.z), 2, 1, 0.8f).OnComplete(() => {

                Debug.Log("LEVELCOMPLETE");
           
                Destroy(player.gameObject);
                Singleton<GameController>.Instance.SetLevelComplete();

                StartCoroutine(Singleton<SpawnBackGround>.Instance.MoveBackGround());
            });
        }

    }
    IEnumerator BoxColliderOff(GameObject _Player) {
        yield return new WaitForSeconds(0.1f);
        _Player.GetComponent<BoxCollider>().enabled = false;
    }

}
