/*
 * Keeps the lounge's players, each with a name, points and an optional opponent name. The entry at
 * index 0 stays in place, and every later entry is re-sorted by name after each add. Lookups scan
 * by exact name. Removal by index never touches slot 0, while removal by name reports the index it
 * removed.
 */
using System;
using System.Collections;

namespace Cribbage2D
{
	public class LoungePlayer:IComparable						//expanded class holds player string name and points
	{
		public string playerName;
		public int points;
		public string opponentName;
		public LoungePlayer(string playerName, int points)
		{
			this.playerName = playerName;
			this.points = points;
		}
		public LoungePlayer(string playerName, int points, string opponentName)
		{
			this.playerName = playerName;
			this.points = points;
			this.opponentName = opponentName;
		}
		/// <summary>
		/// Ordering uses only playerName, with culture-aware string comparison, so points and
		/// opponent have no effect. The argument must be a LoungePlayer or the cast throws.
		/// </summary>
		public int CompareTo(object loungePlayer)
		{
			string otherName = ((LoungePlayer)loungePlayer).playerName;
			return playerName.CompareTo(otherName);
		}
	}
	//-----------------------------------------------------------------------------
	public class LoungePlayersClass							//interface class for ArrayList of LoungePlayer
	{
		private ArrayList players = new ArrayList();
		public LoungePlayersClass()                               //constructor
		{
		}

		public void Add(string playerName, int points)
		{
			LoungePlayer thePlayer = new LoungePlayer(playerName, points);
			players.Add(thePlayer);
			// Re-sorting after every insert keeps the players after the host, who came first, ordered
			// by name, so their index positions shift. Duplicate names are kept.
			players.Sort(1, players.Count - 1, null);
		}
		public void Add(string playerName, int points, string opponentName)
		{
			LoungePlayer thePlayer = new LoungePlayer(playerName, points, opponentName);
			players.Add(thePlayer);
			players.Sort(1, players.Count - 1, null);
		}
		public void Add(LoungePlayer loungePlayer)
		{
			players.Add(loungePlayer);
			players.Sort(1, players.Count - 1, null);
		}

		public virtual IEnumerator GetEnumerator()
		{
			return players.GetEnumerator() ;
		}

		public void Clear()
		{
			players.Clear();
		}
		/// <summary>
		/// A negative index yields null, but an index past the end throws from the ArrayList.
		/// </summary>
		public LoungePlayer GetPlayer(int index)
		{
			if (index >= 0)
				return (LoungePlayer)players[index];
			return null;

		}

		/// <summary>
		/// Returns the first exact, case-sensitive name match's points, or -1 when no name matches.
		/// </summary>
		public int GetPoints(string username)
		{
			foreach (LoungePlayer loungePlayer in players)
			{
				if (username == loungePlayer.playerName)
					return loungePlayer.points;
			}
			return -1;
		}
		public bool HasPlayer(string username)
		{
			foreach (LoungePlayer loungePlayer in players)
			{
				if (username == loungePlayer.playerName)
					return true;
			}
			return false;
		}
		public void Remove(int index)
		{
			if (index > 0)   //cannot remove game host
				players.RemoveAt(index);
		}

		/// <summary>
		/// Unlike Remove(int), this also matches index 0. It removes only the first match and
		/// returns its index, or -1.
		/// </summary>
		public int Remove(string username)
		{
			for (int i=0; i < players.Count; i++)
				if (username == ((LoungePlayer)players[i]).playerName)
				{
					players.RemoveAt(i);
					return i;
				}
			return -1;
		}

	}


}
