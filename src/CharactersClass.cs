/*
 * Serializable record pairing a name and character object with total health.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CharactersClass
{
    public string Name;
    public GameObject Character;
    public float CharacterTotalHealth = 100;
}
