/*
 * A component with no behaviour that holds only a private description string.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour {
    string description = "Useless Script";
}
