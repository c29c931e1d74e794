/*
 * Holding Escape shows this sprite in full white and quits once the hold lasts longer than
 * timeBeforeQuit seconds. Releasing Escape resets the timer and fades the sprite out.
 */
using UnityEngine;

public class escapeToQuit : MonoBehaviour {
    private SpriteRenderer rend;
    private float timer;
    public float timeBeforeQuit = 4;
    private Color clearCol = new Color(1, 1, 1, 0);

    void Start () {
        // Only standalone Windows, macOS and Linux players keep this object.
        if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.LinuxPlayer) {
            Destroy(gameObject);
        }
        rend = GetComponent<SpriteRenderer>();
    }

    void Update () {
        if (Input.GetKey(KeyCode.Escape)) {
            rend.color = Color.white;
            timer += Time.deltaTime;
            if (timer > timeBeforeQuit) {
                Application.Quit();
            }
        } else if (rend.color.a > 0) {
            timer = 0;
            // Using current alpha minus deltaTime as the lerp factor lowers alpha by about one per
            // second, so a fully white sprite clears in roughly one second.
            rend.color = Color.Lerp(clearCol, Color.white, rend.color.a - Time.deltaTime);
        }
    }
}
