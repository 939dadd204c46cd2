/*
 * Keeps its GameObject alive across scene loads and stores the SimBattleRoom handed to it through
 * SetBattleRoom; its frame callbacks are empty.
 */
using UnityEngine;
using Simulator;

public class BattleUnitController : MonoBehaviour
{
    private NavSimAgent agent = null;
    private Simulator.BattleUnit unit = null;
    private SimBattleRoom room = null;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
    }

    private void Initiailize()
    {
    }



    public void SetBattleRoom(SimBattleRoom _room)
    {
        this.room = _room;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }
}
