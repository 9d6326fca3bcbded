/*
 * Door gate that reacts to ButtonPlate events for its group by toggling a laser. It writes into
 * the shared gameEvents.j grid: cell x+3 gets 5 when active and 0 otherwise, and cells x+2 and x+4
 * get 5. SetUp parses "group_state" args and defers the grid writes by one frame through Prepare.
 * DynamicUpdate clears the old cells, shifts by the given offset and reruns Prepare.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorGate : MonoBehaviour
{
    public GameObject LaserIndicator;
    private int x;
    private int z;

    private int group;
    public bool active;

    private void Start()
    {
        ButtonPlate.events += Trigger;
    }
    private void OnDestroy()
    {
        // The event is static, so unsubscribing stops calls into a destroyed gate.
        ButtonPlate.events -= Trigger;
    }

    public void Trigger(int groupID, bool state)
    {
        if (groupID == group)
        {
            active = state;
            SetState(state);
        }
    }

    private void SetState(bool state)
    {
        GlobalValues.MainValues.gameEvents.j[0, x + 3, z] = (byte)(state ? 5 : 0);
        LaserIndicator.SetActive(state);
    }

    public void DynamicUpdate(bool falling, int x, int z)
    {
        GlobalValues.MainValues.gameEvents.j[0, this.x + 2, this.z] = 0;
        GlobalValues.MainValues.gameEvents.j[0, this.x + 4, this.z] = 0;
        SetState(false);
        this.x += x;
        this.z += z;
        StartCoroutine(Prepare());
    }

    private IEnumerator Prepare()
    {
        yield return null;
        GlobalValues.MainValues.gameEvents.j[0, this.x + 2, this.z] = 5;
        GlobalValues.MainValues.gameEvents.j[0, this.x + 4, this.z] = 5;
        SetState(active);
    }

    public void SetUp(string args, int x, int z, TileGenerator tg)
    {
        this.x = x;
        this.z = z;

        string[] data = args.Split('_');

        group = int.Parse(data[0]);
        active = data[1].Equals("t");

        StartCoroutine(Prepare());
    }
}
