/*
 * Writes the highest level reached, with thousands separators ("N0"), into the attached UILabel
 * once at start.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class DisplayLevel : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            GetComponent<UILabel>().text = GameState.HighestLevel.ToString("N0");
        }
    }
}
