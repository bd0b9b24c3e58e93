/*
 * Finds the renderer material whose name contains paint and gives it a random dark color on Awake
 * and on every later enable.
 */
using UnityEngine;

public class ColorChangerEvp : MonoBehaviour {

    private Renderer rend;
    private Material mat;
    private Shader shad;
    byte red;
    byte green;
    byte blue;

    void Awake() {
        rend = GetComponent<Renderer>();

        //Find material that has paint in its name
        for (int i = 0; i < rend.materials.Length; i++) {
            // The check is case-sensitive, and if several names match, the last one wins.
            if (rend.materials[i].name.Contains("paint")) {
                mat = rend.materials[i];
            }
        }

        // Each channel spans 0 to 120, because the integer maximum is exclusive.
        red = (byte)UnityEngine.Random.Range(0, 121);
        green = (byte)UnityEngine.Random.Range(0, 121);
        blue = (byte)UnityEngine.Random.Range(0, 121);

        mat.color = new Color32(red, green, blue, 255);
    }

    void OnEnable() {
        red = (byte)UnityEngine.Random.Range(0, 121);
        green = (byte)UnityEngine.Random.Range(0, 121);
        blue = (byte)UnityEngine.Random.Range(0, 121);
        mat.color = new Color32(red, green, blue, 255);
    }
}
