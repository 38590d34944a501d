using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls the background texture sideways, slowly all the time and in a burst when a level ends.
/// </summary>
public class SpawnBackGround : Singleton<SpawnBackGround> {
    public Renderer tests;
    float offset;

    // Start is called before the first frame update
    void Start() {
        offset = 0;
    }

    // Update is called once per frame
    void Update() {
        // Time.time / 10 gives 0.1 of the texture per second.
        tests.material.SetTextureOffset("_MainTex", new Vector2(Time.time / 10 + offset, 0));
    }
    public IEnumerator MoveBackGround() {
        // 47 frames of 0.05 add 2.35 to offset.
        for (int i = 0; i < 47; i++) {
            offset += 0.05f;
            tests.material.SetTextureOffset("_MainTex", new Vector2(Time.time / 10 + offset, 0));
            yield return null;
        }
    }
}
