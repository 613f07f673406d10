/*
 * Spawns the character prefab whose index was saved under SelectedCharacter, falling back to index
 * 0 when the stored index is out of range.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public GameObject[] playerPrefabs;
    public Vector3 spawnPosition = Vector3.zero;

    void Start()
    {
        int selectedIndex = PlayerPrefs.GetInt("SelectedCharacter", 0);

        if (selectedIndex < 0 || selectedIndex >= playerPrefabs.Length)
            selectedIndex = 0;

        Instantiate(playerPrefabs[selectedIndex], spawnPosition, Quaternion.identity);
    }
}
