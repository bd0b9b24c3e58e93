/*
 * Gives the renderer's own material instance a random dark color on Awake and on each later
 * enable. _ReflectColor gets the same color at alpha 128.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {

    Renderer rend;
    private Material mat;
    private Shader shad;
    byte red;
	byte green;
    byte blue;

    void Awake()
    {
        rend = GetComponent<Renderer>();

        mat = rend.material;

        // Integer Random.Range excludes 121, so each channel spans 0 to 120.
        red = (byte)Random.Range(0, 121);
        green = (byte)Random.Range(0, 121);
        blue = (byte)Random.Range(0, 121);

        rend.material.color = new Color32(red, green, blue, 255);
        rend.material.SetColor("_ReflectColor", new Color32(red, green, blue, 128));
    }

    void OnEnable()
    {
        red = (byte)Random.Range(0, 121);
        green = (byte)Random.Range(0, 121);
        blue = (byte)Random.Range(0, 121);
        mat.color = new Color32(red, green, blue, 255);
        mat.SetColor("_ReflectColor", new Color32(red, green, blue, 128));
    }
}
