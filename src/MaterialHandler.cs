using UnityEngine;

public class MaterialHandler : MonoBehaviour
{
    public Material[] Materials;

    /// <summary>
    /// We need to use the Awake() function instead of Start so that the
    /// san antonio map would look like they have different types of
    /// pedestrians in there.
    /// </summary>
    private void Awake()
    {
        // The index is drawn from 0 up to Materials.Length, with the upper bound excluded, so
        // every material can be chosen. The array must not be empty.
        var idx = Random.Range(0, Materials.Length);
        this.GetComponent<Renderer>().material = Materials[idx];
    }

    private void OnEnable()
    {
        // Picking again on enable gives a reused pedestrian a new look each time it is
        // re-activated.
        var idx = Random.Range(0, Materials.Length);
        this.GetComponent<Renderer>().material = Materials[idx];
    }
}
