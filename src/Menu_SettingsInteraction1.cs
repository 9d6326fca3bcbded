/*
 * Overrides no StateMachineBehaviour callbacks, so it adds no behavior.
 */
using UnityEngine;

public class Menu_SettingsInteraction1 : StateMachineBehaviour
{
}
