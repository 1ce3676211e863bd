/*
 * Holds the runtime table of teams, enemy pairs and permanent-friend pairs as a lazily created
 * singleton copied from the first TeamsInfo asset under Resources "AI". Serialized lists hold the
 * pairs, and hash sets mirror them for order-independent lookups; the sets are refilled after
 * deserialization and in Load. Permanent friendship overrides enmity: IsEnemy, GetEnemies and, by
 * default, MakeEnemy consult it first. Reset, Load, MakeEnemy and MakeFriend raise the static
 * OnChanged event.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Localization;

[CreateAssetMenu(menuName = "AI/Teams info")]
public class TeamsInfo : ScriptableObject, ISerializationCallbackReceiver
{
    private static TeamsInfo teamsInfo;
    /// <summary>
    /// First access, or access after the instance was destroyed, calls Reset.
    /// </summary>
    public static TeamsInfo Info
    {
        get
        {
            if (teamsInfo == null)
            {
                Reset();
            }
            return teamsInfo;
        }
    }

    [Serializable]
    public class TeamsPair : IEquatable<TeamsPair>
    {
        [SerializeField]
        private int first;
        
        [SerializeField]
        private int second;

        public int Second
        {
            get
            {
                return second;
            }

            internal set
            {
                second = value;
            }
        }

        public int First
        {
            get
            {
                return first;
            }

            internal set
            {
                first = value;
            }
        }

        public TeamsPair(int first, int second)
        {
            this.first = first;
            this.second = second;
        }

        public bool IsMatch(int first, int second)
        {
            return (first == this.first && second == this.second) ||
                   (first == this.second && second == this.first);
        }

        public bool IsMatch(int id)
        {
            return first == id || second == id;
        }

        public override int GetHashCode()
        {
            // Symmetric in both ids, as the equality requires: (2,5) and (5,2) both hash to 10.
            return first * second;
        }

        public bool Equals(TeamsPair other)
        {
            return
                (first == other.first && second == other.second) ||
                (first == other.second && second == other.first);
        }
    }

    [SerializeField]
    private List<Team> teams = new List<Team>();

    [SerializeField]
    private List<TeamsPair> enemies = new List<TeamsPair>();
    private HashSet<TeamsPair> enemiesHashSet = new HashSet<TeamsPair>();

    [SerializeField]
    private List<TeamsPair> permanentFriends = new List<TeamsPair>();
    private HashSet<TeamsPair> permanentFriendsHashSet = new HashSet<TeamsPair>();

    public static event Action OnChanged;

    public static void Reset()
    {
        if (teamsInfo)
        {
            Destroy(teamsInfo);
        }
        // Instantiate gives a copy, so runtime changes leave the asset untouched; any existing
        // copy is destroyed first.
        teamsInfo = Instantiate(Resources.LoadAll<TeamsInfo>("AI")[0]);
        OnChanged?.Invoke();
    }

    public static string Save()
    {
        // Writes the teams and both pair lists; the hash sets are not serialized fields and are
        // rebuilt on load.
        return JsonUtility.ToJson(teamsInfo);
    }

    /// <summary>
    /// Clears result, then adds every team id absent from basic, in team-list order.
    /// </summary>
    public void GetOther(List<int> basic, List<int> result)
    {
        result.Clear();
        foreach (var team in teams)
        {
            if (!basic.Contains(team.Id))
            {
                result.Add(team.Id);
            }
        }
    }

    public void Load(string state)
    {
        // Clearing first means pairs absent from the loaded lists do not linger in the sets.
        enemiesHashSet.Clear();
        permanentFriendsHashSet.Clear();
        JsonUtility.FromJsonOverwrite(state, this);
        foreach (var enemy in enemies)
        {
            enemiesHashSet.Add(enemy);
        }
        foreach (var permanentFriend in permanentFriends)
        {
            permanentFriendsHashSet.Add(permanentFriend);
        }
        OnChanged?.Invoke();
    }

    public List<Team> Teams => teams;

    public void ForEachEnemyTeam(int teamId, Action<Team> action)
    {
        ForeachTeamInList(teamId, enemies, action);
    }

    public void ForEachPermanentFriend(int teamid, Action<Team> action)
    {
        ForeachTeamInList(teamid, permanentFriends, action);
    }

    private void ForeachTeamInList(int teamId, List<TeamsPair> list, Action<Team> action)
    {
        if (action == null)
        {
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            TeamsPair pair = list[i];
            if (pair.IsMatch(teamId))
            {
                // Takes the pair's other id; pairs whose other id names no team are skipped.
                Team team = GetTeamById(pair.First == teamId ? pair.Second : pair.First);
                if (team != null)
                {
                    action(team);
                }
            }
        }
    }

    public void GetPermanentFriends(int teamId, List<int> list)
    {
        if (list == null)
        {
            return;
        }

        list.Clear();

        ForEachPermanentFriend(teamId, delegate (Team team)
        {
            list.Add(team.Id);
        });
        // Results come out in ascending id order.
        list.Sort((x, y) => x - y);
    }

    public void GetPermanentFriends(int teamId, List<Team> list)
    {
        if (list == null)
        {
            return;
        }

        list.Clear();

        ForEachPermanentFriend(teamId, delegate (Team team)
        {
            list.Add(team);
        });
        list.RemoveAll(x => x == null);
        list.Sort((Team x, Team y) => x.Id - y.Id);
    }

    public void GetEnemies(int teamId, List<int> list)
    {
        if (list == null)
        {
            return;
        }

        list.Clear();

        // With enemy pair (1,2) and permanent pair (2,1), GetEnemies(1) returns nothing.
        ForEachEnemyTeam(teamId, delegate (Team team)
        {
            if (IsPermanentFriends(teamId, team.Id))
            {
                return;
            }
            list.Add(team.Id);
        });
        list.Sort((x, y) => x - y);
    }

    public void GetEnemies(int teamId, List<Team> list)
    {
        if (list == null)
        {
            return;
        }

        list.Clear();

        ForEachEnemyTeam(teamId, delegate (Team team)
        {
            if (IsPermanentFriends(teamId, team.Id))
            {
                return;
            }
            list.Add(team);
        });
        list.RemoveAll(x => x == null);
        list.Sort((Team x, Team y) => x.Id - y.Id);
    }

    /// <summary>
    /// Linear search returning the first team with that id, or null.
    /// </summary>
    public Team GetTeamById(int id)
    {
        for (int i = 0; i < teams.Count; i++)
        {
            if (teams[i].Id == id)
            {
                return teams[i];
            }
        }
        return null;
    }

    public bool IsPermanentFriends(int first, int second)
    {
        // Overwrites the shared scratch pair rather than allocating one per lookup.
        tempPair.First = first;
        tempPair.Second = second;
        return permanentFriendsHashSet.Contains(tempPair);
    }

    public bool IsEnemy(int first, int second)
    {
        if (IsPermanentFriends(first, second))
        {
            return false;
        }
        tempPair.First = first;
        tempPair.Second = second;
        return enemiesHashSet.Contains(tempPair);
    }

    public void MakeEnemy(int first, int second, bool ignorePermanentFriendship = false)
    {
        // Checks in order: permanent friendship (unless ignored), self-pairing, then existing
        // enmity in either order.
        if (!ignorePermanentFriendship && IsPermanentFriends(first, second))
        {
            return;
        }
        if (first == second)
        {
            return;
        }
        if (IsEnemy(first, second))
        {
            return;
        }
        TeamsPair pair = new TeamsPair(first, second);
        // Added to both the list, which is saved, and the set, which serves lookups.
        enemies.Add(pair);
        enemiesHashSet.Add(pair);
        OnChanged?.Invoke();
    }

    public void ForceUpdate()
    {
        OnChanged?.Invoke();
    }

    public void MakeFriend(int first, int second)
    {
        // IsEnemy is false for permanent friends, so an enemy pair between them is left in place
        // here.
        if (!IsEnemy(first, second))
        {
            return;
        }
        // Removes entries in either order from the list; the set removal relies on
        // order-independent equality.
        enemies.RemoveAll(x => x.IsMatch(first, second));
        enemiesHashSet.Remove(new TeamsPair(first, second));
        OnChanged?.Invoke();
    }

    public static void UpdateDueToChange()
    {
        OnChanged?.Invoke();
    }

    public void MakePermanentFriends(int first, int second)
    {
        // Clears any enmity first; OnChanged fires only if MakeFriend removed a pair, since
        // nothing here raises it.
        MakeFriend(first, second);
        if (permanentFriends.FindIndex(x => x.IsMatch(first, second)) == -1)
        {
            TeamsPair pair = new TeamsPair(first, second);
            permanentFriends.Add(pair);
            permanentFriendsHashSet.Add(pair);
        }
    }

    public void RemoveFromPermanentFriendsList(int first, int second)
    {
        // Removes the pair in either order and raises no OnChanged.
        permanentFriends.RemoveAll(x => x.IsMatch(first, second));
        tempPair.First = first;
        tempPair.Second = second;
        permanentFriendsHashSet.Remove(tempPair);
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        // Adds without clearing the sets; Load clears them before overwriting.
        foreach (var enemy in enemies)
        {
            enemiesHashSet.Add(enemy);
        }
        foreach (var permanentFriend in permanentFriends)
        {
            permanentFriendsHashSet.Add(permanentFriend);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }

    /// <summary>
    /// Shared scratch pair for lookups; each use sets both ids before reading the set.
    /// </summary>
    private static readonly TeamsPair tempPair = new TeamsPair(-1, -1);
}
