/*
 * Pressure plate that fires only once: it swaps to its triggered visuals, plays its sound and
 * broadcasts its group and stored type over the static events delegate, which TvGate and Turret
 * subscribe to.
 */
using UnityEngine;

public class ButtonPlate : MonoBehaviour
{
    public static TriggerEvent events;

    public int groupID = -1;
    public bool type;
    public bool altVisual;

    public AudioSource sound;

    bool used;

    [Header("Objs")]
    public GameObject triggerA;
    public GameObject triggerB;

    public GameObject triggeredA;
    public GameObject triggeredB;

    public void SetUp(string args)
    {
        // Args read "xy_N": an x other than 'a' picks the alt visuals, y == 't' sets type, and N
        // is the group, so "at_3" gives default visuals, type true and group 3.
        string[] st = args.Split('_');
        altVisual = !st[0][0].Equals('a');
        type = (st[0][1].Equals('t'));

        groupID = int.Parse(st[1]);

        triggerA.SetActive(!altVisual);
        triggerB.SetActive(altVisual);
    }

    public void Trigger()
    {
        if (!used)
        {
            triggeredA.SetActive(!altVisual);
            triggeredB.SetActive(altVisual);
            triggerA.SetActive(false);
            triggerB.SetActive(false);
            sound.Play();

            used = true;
            if(groupID > 0)
            {
                events?.Invoke(groupID, type);
            }
        }
    }
}
