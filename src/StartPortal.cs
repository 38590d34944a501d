using UnityEngine;

/// <summary>
/// Holds the fading box of the portal effect that LevelScript fades in and out.
/// </summary>
public class StartPortal : Singleton<StartPortal>
{
    [SerializeField] public GameObject Box;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
