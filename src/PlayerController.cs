/*
 * Moves the player in whole-unit steps along an input direction for as long as a raycast keeps
 * finding a collider ahead, then checks whether it is boxed in. MovePlayer locks input and starts
 * a coroutine that scans the cells, then rolls the model and slides the object with tweens. When
 * the slide ends, input is unlocked and CheckGameState runs. LosePlayer sets the game state to
 * GameEnd, spawns a fading effect, drops and spins the object, and then calls ReturnTime.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class PlayerController : Singleton<PlayerController>
{
    [SerializeField] private GameObject Player;
    [SerializeField] private GameObject ParticleLose;
    [SerializeField] private GameObject RunEffect;

    Animator anim;
    Sequence mySequence;

    /// <summary>
    /// Cleared while a move is computed or tweening, so Action_Move events are ignored until
    /// RunPlayer sets it back to true.
    /// </summary>
    private bool m_IsInputActive = true;

    private void Start()
    {
        anim = GetComponentInChildren<Animator>();
    }

    private void Update()
    {
              if (GameController.Instance.CurrentGameState == GameController.GameState.GameEnd)
        {
        }
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps one handler attached per enable
        // cycle.
        InputController.Instance.Action_Move += MovePlayer;
    }

    private void OnDisable()
    {
        InputController.Instance.Action_Move -= MovePlayer;
    }

    private void MovePlayer(Vector3 _direction, Vector3 _rotate)
    {
        if (m_IsInputActive)
        {
            m_IsInputActive = false;
               StartCoroutine(CalculateMovePosition(_direction, _rotate));
        }
    }

    /// <summary>
    /// Example: if rays hit at the start cell and after one step but miss after two, movePosition
    /// advances by 2 × _direction, time becomes 0.1 and countRotate becomes 2. isCanRun stays false
    /// only if the very first ray misses.
    /// </summary>
    private IEnumerator CalculateMovePosition(Vector3 _direction, Vector3 _rotate)
    {
        bool isNull = false;
        bool isCanRun = false;
        Vector3 movePosition = transform.position;
        float time = 0;
        // A zero duration turns the model to face the move at once, with no visible turn.
        Player.transform.DORotate(_rotate, 0);
        int countRotate = 0;

        while (isNull == false)
        {
            Vector3 rayDirection = this.transform.TransformDirection(_direction);
            if (Physics.Raycast(movePosition, rayDirection, 1f))
            {
                movePosition += _direction;
                time += 0.05f;
                countRotate += 1;
                isCanRun = true;
            }
            else
            {
                isNull = true;
            }
        }
        // Rolls the model 90 degrees per step, so 2 steps give 180 degrees in 0.16 s while the
        // slide takes 0.1 s.
        RotatePlayer(countRotate);
        RunPlayer(isCanRun, movePosition, time);
        yield return null;
    }

    private void RunPlayer(bool _isCanRun, Vector3 _move, float _time)
    {
        if (_isCanRun)
        {
            // Input is restored only after the slide finishes, and only then is the trapped check
            // scheduled.
            this.transform.DOMove(_move, _time).SetEase(Ease.Linear).OnComplete(() =>
           {
               m_IsInputActive = true;
               StartCoroutine(CheckGameState());
           });
        }
        else
        {
            m_IsInputActive = true;
        }
    }

    public void RestartPlayer()
    {
        LosePlayer();
    }

    private IEnumerator CheckGameState()
    {
        // A short delay before reading the game state and the surrounding colliders.
        yield return new WaitForSeconds(0.1f);
        if (GameController.Instance.CurrentGameState == GameController.GameState.Play)
        {
            // Loses only when all four rays miss, meaning no collider lies within 1 unit on any
            // side.
            if (CheckDirection(Vector3.back) &&
                CheckDirection(Vector3.forward) &&
                CheckDirection(Vector3.left) &&
                CheckDirection(Vector3.right))
            {
                LosePlayer();
            }
        }
    }

    private void LosePlayer()
    {
        GameController.Instance.CurrentGameState = GameController.GameState.GameEnd;
        GameObject ParticleLoseSpawn = Instantiate(ParticleLose, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
        MusicScript.Instance.GameOverMusic();
        mySequence = DOTween.Sequence();
        mySequence.Append(ParticleLoseSpawn.GetComponent<StartPortal>().Box.GetComponent<Renderer>().material.DOFade(1f, 0.1f));
        mySequence.Append(ParticleLoseSpawn.GetComponent<StartPortal>().Box.GetComponent<Renderer>().material.DOFade(0f, 1).OnComplete(()=> {
            Destroy(ParticleLoseSpawn, 4);
        }));
        // Drops the object 1.6 units over 0.7 s, with the scale and spin tweens below running
        // alongside. On completion, ReturnTime takes over and the player objects are destroyed.
        this.transform.DOJump(new Vector3(transform.position.x, transform.position.y - 1.6f, transform.position.z), 1f, 1, 0.7f).OnComplete(() =>
        {
            GetComponent<ReturnTime>().StartReturnLevel();
            Destroy(ParticleLoseSpawn, 5f);
            Destroy(Player);
            Destroy(this, 0.1f);
        });
        this.transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), 0.7f);
        this.transform.DORotate(new Vector3(0f, -720f, 0f), 0.7f, RotateMode.FastBeyond360);

        // Lets physics pull the object down once the jump ends.
        GetComponent<Rigidbody>().useGravity = true;
        GameController.Instance.CurrentGameState = GameController.GameState.GameEnd;
        Debug.Log("LOSE");
    }

    private void RotatePlayer(int _count)
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Join(Player.transform.DORotate(new Vector3(90 * _count, 0, 0), 0.08f * _count, RotateMode.LocalAxisAdd)).SetEase(Ease.Linear);
    }

    private bool CheckDirection(Vector3 _direction)
    {
        // Returns true when nothing lies within 1 unit in that direction.
        Vector3 rayDirection = this.transform.TransformDirection(_direction);
        if (Physics.Raycast(transform.position, rayDirection, 1f))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The effect appears at a fixed height of 0.55 under the touched collider. It fades in
        // over 0.1 s, fades out over 0.3 s, and is then destroyed.
        GameObject RunEffectSpawn = Instantiate(RunEffect, new Vector3(other.transform.position.x, 0.55f, other.transform.position.z), Quaternion.identity);
        Sequence runSequence = DOTween.Sequence();
        runSequence.Append(RunEffectSpawn.GetComponent<Renderer>().material.DOFade(1f, 0.1f)); 
        runSequence.Append(RunEffectSpawn.GetComponent<Renderer>().material.DOFade(0f, 0.3f).OnComplete(()=> { Destroy(RunEffectSpawn); }));
    }
}
