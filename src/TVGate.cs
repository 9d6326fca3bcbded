/*
 * Gate that listens for ButtonPlate group broadcasts and shows or hides its model, writing 5 or 0
 * into gameEvents.j layer 2 at its cell with x offset by 3. SetUp parses "group_state", and both
 * SetUp and DynamicUpdate, after a move, defer the cell write by one frame through Prepare.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TvGate : MonoBehaviour
{
    public GameObject TvModel;
    int x, z;

    int group;
    public bool active;

    // Start is called before the first frame update
    void Start()
    {
        ButtonPlate.events += Trigger;
    }

    private void OnDestroy()
    {
        ButtonPlate.events -= Trigger;
    }

    public void Trigger(int groupID, bool state)
    {
        if(groupID == group)
        {
            active = state;
            SetState(state);
        }
    }

    void SetState(bool state)
    {
        GlobalValues.MainValues.gameEvents.j[2, x + 3, z] = (byte)((state) ? 5 : 0);

        TvModel.SetActive(state);
    }

    public void DynamicUpdate(bool falling, int x, int z)
    {
        // Clears the old cell before x and z shift, so the value does not linger at the former
        // position.
        GlobalValues.MainValues.gameEvents.j[2, this.x + 3, this.z] = 0;

        SetState(false);
        this.x += x;
        this.z += z;
        StartCoroutine(Prepare());
    }

    IEnumerator Prepare()
    {
        yield return null;
        GlobalValues.MainValues.gameEvents.j[2, x + 3, z] = 5;
        SetState(active);
    }

    public void SetUp(string args,  int x, int z, TileGenerator tg)
    {
        this.x = x;
        this.z = z;

        string[] st = args.Split('_');
        Debug.Log(args);
        group = int.Parse(st[0]);
        active = (st[1].Equals("t"));
        StartCoroutine(Prepare());
    }
}
