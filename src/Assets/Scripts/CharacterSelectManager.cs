using UnityEngine;
using UnityEngine.UI; // For the Image component

public class CharacterSelectManager : MonoBehaviour
{
    // The character icons will be highlighted when selected.
    public GameObject[] characterIcons;  // Array of character selection icons

    // Store the selected character (index corresponds to the character)
    public int selectedCharacterIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Check and highlight selected character
        HighlightSelectedCharacter();
    }

    // Method to select a character
    public void SelectCharacter(int index)
    {
        selectedCharacterIndex = index;
        // Other scenes must read the choice under the same "SelectedCharacter" key. The index is
        // not range-checked, and an out-of-range value leaves every icon white.
        PlayerPrefs.SetInt("SelectedCharacter", selectedCharacterIndex);  // Save the selected character
        HighlightSelectedCharacter();  // Highlight the selected character
    }

    // Method to highlight the selected character icon
    private void HighlightSelectedCharacter()
    {
        // Loop through all character icons and change their color based on selection
        for (int i = 0; i < characterIcons.Length; i++)
        {
            // Icons without an Image component are skipped rather than treated as an error.
            Image img = characterIcons[i].GetComponent<Image>();
            if (img != null)
            {
                img.color = (i == selectedCharacterIndex) ? Color.green : Color.white;  // Green if selected, white if not
            }
        }
    }
}
