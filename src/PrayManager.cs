using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The temple's prayer state while the temple is open: the bomb panels in table order, and the
/// prayer friends by id as the game server last answered them. UpdatePrayData hands each bomb
/// panel the friends praying for it; the friends' remaining times count down here each second,
/// and a friend whose time is over is free again.
/// </summary>
public class PrayManager : MonoBehaviour
{
    public delegate void RefreshBombViewDelegate(Dictionary<int, Dictionary<string, PrayPlayer>> bombViewPlayersDic);

    /// <summary>
    /// Called by UpdatePrayData with the praying friends of each bomb, keyed by bomb type (1 for
    /// the first panel) and friend id; every panel has an entry.
    /// </summary>
    public RefreshBombViewDelegate refreshBombView;

    /// <summary>
    /// The bomb panels of the temple; panel i is bomb type i + 1.
    /// </summary>
    public List<BombView1> bombView1List = new List<BombView1>();

    public Dictionary<string, PrayPlayer> prayPlayersDic = new Dictionary<string, PrayPlayer>();

    /// <summary>
    /// The friends for the friend picker, as UpdatePrayData or SortPrayPlayersList left them.
    /// </summary>
    public List<PrayPlayer> prayPlayersList = new List<PrayPlayer>();

    float secondTimer;

    static PrayManager instance;

    /// <summary>
    /// The temple scene's manager; it is made with the first call in a scene and goes with it.
    /// </summary>
    public static PrayManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("PrayManager").AddComponent<PrayManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        secondTimer += Time.deltaTime;
        while (secondTimer >= 1f)
        {
            secondTimer -= 1f;
            CountDown();
        }
    }

    void CountDown()
    {
        foreach (PrayPlayer player in prayPlayersDic.Values)
        {
            if (player.use_status == 0)
            {
                continue;
            }
            if (player.remainTime > 0)
            {
                player.remainTime--;
            }
            if (player.remainTime <= 0)
            {
                player.remainTime = 0;
                player.use_status = 0;
            }
        }
    }

    public void UpdatePrayData()
    {
        prayPlayersList = prayPlayersDic.Values.ToList();

        Dictionary<int, Dictionary<string, PrayPlayer>> bombPlayers = new Dictionary<int, Dictionary<string, PrayPlayer>>();
        for (int bombType = 1; bombType <= bombView1List.Count; bombType++)
        {
            bombPlayers.Add(bombType, new Dictionary<string, PrayPlayer>());
        }
        foreach (PrayPlayer player in prayPlayersList)
        {
            if (player.use_status == 1 && bombPlayers.ContainsKey(player.bomb_type))
            {
                bombPlayers[player.bomb_type][player.id] = player;
            }
        }

        if (refreshBombView != null)
        {
            refreshBombView(bombPlayers);
        }
    }

    /// <summary>
    /// Orders the friends for the picker: the free ones first, then by the time until they are
    /// free; equal ones keep the server's order.
    /// </summary>
    public void SortPrayPlayersList()
    {
        prayPlayersList = prayPlayersDic.Values
            .OrderBy(p => p.use_status == 0 ? 0 : 1)
            .ThenBy(p => p.use_status == 0 ? 0 : p.remainTime)
            .ToList();
    }
}
