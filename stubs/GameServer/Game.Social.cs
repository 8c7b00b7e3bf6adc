// Part of the game-server stand-in (a console program standing in for the game's server): friends, gifts and PvP.
using System;
using System.Collections.Generic;
using System.Linq;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	// Friends, friend requests, gifts and PvP.
	public partial class Game
	{
		D FriendList(Account a)
		{
			var d = new D();
			foreach (var f in a.friends)
			{
				long at;
				a.partnerAt.TryGetValue(f.Key, out at);
				d[f.Key.ToString()] = FriendInfo(FindAccount(f.Key), f.Value, at);
			}
			return d;
		}

		D RequestInfo(FriendRequest q, Account other)
		{
			var info = FriendInfo(other);
			info["uuid"] = q.uuid;
			return info;
		}

		/// <summary>Requests this player received, by sender uid.</summary>
		D ReceiveList(Account a) { return m_Requests.Where(q => q.to == a.uid).ToDictionary(q => q.from.ToString(), q => (object)RequestInfo(q, FindAccount(q.from))); }
		/// <summary>Requests this player sent, by receiver uid.</summary>
		D RequestList(Account a) { return m_Requests.Where(q => q.from == a.uid).ToDictionary(q => q.to.ToString(), q => (object)RequestInfo(q, FindAccount(q.to))); }

		void getFriendList(Req r, D d) { U(r); d["FriendList"] = FriendList(r.a); }

		/// <summary>A gift gives the friend FriendPointGift friend points, once a UTC day for each friend.</summary>
		bool Gift(Account a, long uid)
		{
			long at = a.friends[uid];
			if (at != 0 && DateTimeOffset.FromUnixTimeMilliseconds(at).UtcDateTime.Date >= DateTime.UtcNow.Date) return false;
			var f = FindAccount(uid).user;
			f.friendPoint = Math.Min(f.friendPoint + Setting("FriendPointGift", 10), Setting("FriendPointMax", int.MaxValue));
			a.friends[uid] = Now;
			return true;
		}

		void sendFriendGift(Req r, D d)
		{
			U(r);
			long uid = r.Long("uidFriend");
			Check(r.a.friends.ContainsKey(uid), NET_ERROR_CODE.NOT_FOUND_FRIEND);
			Check(Gift(r.a, uid), NET_ERROR_CODE.ALREADY_SENT_GIFT);
			Progress(r.a, d, AchievementObject.friendpresentsend, 0, 1);
			d["FriendList"] = FriendList(r.a);
			d["User"] = r.a.user;
		}

		void sendFriendGiftAll(Req r, D d)
		{
			U(r);
			int sent = r.a.friends.Keys.ToList().Count(uid => Gift(r.a, uid));
			Check(sent > 0, NET_ERROR_CODE.ALREADY_SENT_GIFT);
			Progress(r.a, d, AchievementObject.friendpresentsend, 0, sent);
			d["FriendList"] = FriendList(r.a);
			d["User"] = r.a.user;
		}

		void breakFriend(Req r, D d)
		{
			U(r);
			long uid = r.Long("uidFriend");
			Check(r.a.friends.Remove(uid), NET_ERROR_CODE.NOT_FOUND_FRIEND);
			FindAccount(uid).friends.Remove(r.a.uid);
			d["FriendList"] = FriendList(r.a);
		}

		bool Suggestible(Account a, Account x)
		{
			return x != a && !a.friends.ContainsKey(x.uid) && !m_Requests.Any(q => (q.from == a.uid && q.to == x.uid) || (q.from == x.uid && q.to == a.uid));
		}

		void suggestFriends(Req r, D d)
		{
			U(r);
			d["SuggestFriends"] = Players.Where(x => Suggestible(r.a, x)).OrderByDescending(x => x.user.lastLogin).Take(10)
				.ToDictionary(x => x.uid.ToString(), x => (object)FriendInfo(x));
		}

		void searchFriend(Req r, D d)
		{
			U(r);
			string name = r.Str("nickname").Trim();
			Check(name.Length > 0, NET_ERROR_CODE.INVALID_PARAMETER);
			d["SearchFriends"] = Players.Where(x => x != r.a && x.user.nickname.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).Take(10)
				.ToDictionary(x => x.uid.ToString(), x => (object)FriendInfo(x));
		}

		void requestFriend(Req r, D d)
		{
			U(r);
			var f = FindAccount(r.Long("uidFriend"));
			Check(f != null && f.user != null && f != r.a, NET_ERROR_CODE.NOT_FOUND_USER);
			Check(!r.a.friends.ContainsKey(f.uid), NET_ERROR_CODE.ALREADY_FRIEND);
			Check(Suggestible(r.a, f), NET_ERROR_CODE.ALREADY_REQUESTED);
			Check(r.a.friends.Count < Setting("FriendCountMax", 30), NET_ERROR_CODE.FRIEND_LIST_FULL);
			m_Requests.Add(new FriendRequest { uuid = Guid.NewGuid().ToString("N"), from = r.a.uid, to = f.uid, createAt = Now });
			d["RequestFriendList"] = RequestList(r.a);
		}

		void getFriendRequestList(Req r, D d) { U(r); d["RequestFriendList"] = RequestList(r.a); }

		void cancelFriendRequest(Req r, D d)
		{
			U(r);
			Check(m_Requests.RemoveAll(q => q.uuid == r.Str("uuid") && q.from == r.a.uid) > 0, NET_ERROR_CODE.NOT_FOUND_DATA);
			d["RequestFriendList"] = RequestList(r.a);
		}

		void getFriendReceiveList(Req r, D d) { U(r); d["ReceiveFriendList"] = ReceiveList(r.a); }

		void acceptFriend(Req r, D d)
		{
			U(r);
			var q = m_Requests.FirstOrDefault(x => x.uuid == r.Str("uuid") && x.to == r.a.uid);
			Check(q != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			var f = FindAccount(q.from);
			Check(r.a.friends.Count < Setting("FriendCountMax", 30) && f.friends.Count < Setting("FriendCountMax", 30), NET_ERROR_CODE.FRIEND_LIST_FULL);
			m_Requests.Remove(q);
			r.a.friends[f.uid] = 0;
			f.friends[r.a.uid] = 0;
			Progress(r.a, d, AchievementObject.friendcount, 0, r.a.friends.Count, true);
			d["FriendList"] = FriendList(r.a);
			d["ReceiveFriendList"] = ReceiveList(r.a);
		}

		void denyFriendReceive(Req r, D d)
		{
			U(r);
			Check(m_Requests.RemoveAll(q => q.uuid == r.Str("uuid") && q.to == r.a.uid) > 0, NET_ERROR_CODE.NOT_FOUND_DATA);
			d["ReceiveFriendList"] = ReceiveList(r.a);
		}

		#region PvP
		readonly Dictionary<long, long> m_PvpTarget = new Dictionary<long, long>();

		/// <summary>
		/// A PvP match costs PVPCostBattleEnergy battle energy (or PVPCostCrystal crystals) and
		/// meets the other player nearest in points; the opponent fights with its PvP party.
		/// </summary>
		void startPvP(Req r, D d)
		{
			User u = U(r);
			var target = Players.Where(x => x != r.a).OrderBy(x => Math.Abs(x.pvpPoint - r.a.pvpPoint)).FirstOrDefault();
			Check(target != null, NET_ERROR_CODE.NOT_FOUND_USER);
			if (r.Str("entryType") == "crystal") Spend(u, MoneyType.crystal, Setting("PVPCostCrystal", 5));
			else
			{
				int cost = Setting("PVPCostBattleEnergy", 1);
				Check(u.battleEnergy >= cost, NET_ERROR_CODE.NOT_ENOUGH_BATTLE_ENERGY);
				if (u.battleEnergySync == -1) u.battleEnergySync = Now;
				u.battleEnergy -= cost;
			}
			m_PvpTarget[r.a.uid] = target.uid;
			Progress(r.a, d, AchievementObject.pvptry, 0, 1);
			var enemy = Json.Clone(target.user);
			if (enemy.pvpParty.All(x => x <= 0)) enemy.pvpParty = new List<int>(target.user.partyList[target.user.usingPartyIndex]);
			PutPlayer(target, d, enemy);
			d["PvPMyUserInfo"] = u;
			d["PvPTargetUserInfo"] = new D { { "pvpPoint", target.pvpPoint } };
			d["PvPUserInfo"] = new D { { "pvpPoint", r.a.pvpPoint } };
		}

		/// <summary>A win moves 20 points from the loser to the winner and pays 10 PvP coins; a loss pays 2; a draw moves nothing.</summary>
		void finishPvP(Req r, D d)
		{
			User u = U(r);
			long target;
			Check(m_PvpTarget.TryGetValue(r.a.uid, out target) && target == r.Long("targetUidUser"), NET_ERROR_CODE.INVALID_PARAMETER);
			m_PvpTarget.Remove(r.a.uid);
			int before = r.a.pvpPoint;
			string result = r.Str("pvpResult").ToLowerInvariant();
			var other = FindAccount(target);
			if (result.Contains("win")) { r.a.pvpPoint += 20; other.pvpPoint = Math.Max(0, other.pvpPoint - 20); u.pvpCoin += 10; Progress(r.a, d, AchievementObject.pvpwin, 0, 1); }
			else if (result.Contains("lose")) { r.a.pvpPoint = Math.Max(0, r.a.pvpPoint - 20); other.pvpPoint += 20; u.pvpCoin += 2; }
			d["User"] = u;
			d["PvPUserInfo"] = new D { { "pvpPoint", before } };
			d["PvPResult"] = new D { { "obtainPoint", r.a.pvpPoint - before }, { "result", result } };
		}
		#endregion
	}
}
