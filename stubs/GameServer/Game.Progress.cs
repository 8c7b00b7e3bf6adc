// Part of the game-server stand-in (a console program standing in for the game's server): achievements, missions, quests and mail.
using System;
using System.Collections.Generic;
using System.Linq;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	// Achievements, missions, quests and mail. Progress is counted per AchievementObject: each
	// achievement group and mission group names one (achievementObject / missionObject), each quest
	// objective a QuestObjectiveType with an optional id parameter.
	public partial class Game
	{
		#region progress
		/// <summary>
		/// Counts an action: achievements and missions of that object gain amount (a level-like
		/// object is set, not added); quest objectives of the matching type follow. What completes is
		/// told in AchievementNotify, MissionNotify and QuestNotify.
		/// </summary>
		void Progress(Account a, D d, AchievementObject obj, int id, long amount, bool set = false)
		{
			long now = Now;
			foreach (var ach in a.achievements.Values.Where(x => x.completeAt == 0))
			{
				var group = T.Find("AchievementGroup", ach.groupId);
				var row = T.Find("Achievement", ach.id);
				if (group == null || row == null || group.I("achievementObject") != (int)obj) continue;
				ach.count = (int)(set ? Math.Max(ach.count, amount) : ach.count + amount);
				ach.updateAt = now;
				if (ach.count >= row.I("count")) { ach.completeAt = now; Notify(d, "AchievementNotify", ach.id); }
			}
			foreach (var mis in a.missions.Values.Where(x => x.completeAt == 0))
			{
				var row = T.Find("Mission", mis.id);
				var group = row == null ? null : T.Find("MissionGroup", row.I("missionGroupId"));
				if (group == null || group.I("missionObject") != (int)obj) continue;
				mis.count = (int)(set ? Math.Max(mis.count, amount) : mis.count + amount);
				if (mis.count >= row.I("count")) { mis.completeAt = now; Notify(d, "MissionNotify", mis.id); }
			}
			QuestObjectiveType q;
			if (Enum.TryParse(QuestName(obj), out q)) QuestProgress(a, d, q, id, amount, set);
		}

		static string QuestName(AchievementObject obj)
		{
			switch (obj)
			{
				case AchievementObject.userlevel: return "playerlevel";
				case AchievementObject.dungeonclear: return "dungeonclear";
				case AchievementObject.goldget: return "goldget";
				case AchievementObject.pvptry: return "pvptry";
				case AchievementObject.pvpwin: return "pvpwin";
				case AchievementObject.materialget: return "materialget";
				case AchievementObject.crafttry: return "make";
				case AchievementObject.strengthentry: return "strengthen";
				case AchievementObject.enchanttry: return "enchant";
				case AchievementObject.playerjoblevel: return "skilllevel";
				default: return string.Empty;
			}
		}

		static void Notify(D d, string key, int id)
		{
			object o;
			if (d == null) return;
			if (!d.TryGetValue(key, out o)) d[key] = o = new List<int>();
			((List<int>)o).Add(id);
		}

		void StartAchievements(Account a)
		{
			foreach (var group in T["AchievementGroup"])
			{
				var ids = group.Ints("achievementIds");
				if (ids.Count > 0 && !a.achievements.Values.Any(x => x.groupId == group.I("achievementGroupId")))
					a.achievements[ids[0]] = new Achievement { id = ids[0], groupId = group.I("achievementGroupId"), startAt = Now };
			}
		}

		static string Period(MissionType type, DateTime t)
		{
			switch (type)
			{
				case MissionType.daily: return t.ToString("yyyyMMdd");
				case MissionType.weekly: return t.AddDays(-(((int)t.DayOfWeek + 6) % 7)).ToString("yyyyMMdd");
				case MissionType.monthly: return t.ToString("yyyyMM");
				default: return string.Empty;
			}
		}

		void StartMissions(Account a)
		{
			foreach (var group in T["MissionGroup"])
			{
				var ids = group.Ints("missionIds");
				if (ids.Count > 0 && !a.missions.ContainsKey(ids[0]))
					a.missions[ids[0]] = new Mission { id = ids[0], createAt = Now, missionType = group.I("missionType") };
			}
		}

		/// <summary>Daily, weekly and monthly missions start over when their period has passed.</summary>
		void ResetMissions(Account a)
		{
			var now = DateTime.UtcNow;
			foreach (var mis in a.missions.Values.ToList())
			{
				var type = (MissionType)mis.missionType;
				var bonus = T.Find("MissionCompleteReward", mis.id); // a tab's gauge starts over with its period
				if (type == MissionType.clear && bonus != null) type = (MissionType)bonus.I("missionType");
				if (type == MissionType.clear || type == MissionType.none) continue;
				if (Period(type, DateTimeOffset.FromUnixTimeMilliseconds(mis.createAt).UtcDateTime) != Period(type, now))
				{
					a.missions.Remove(mis.id);
					var row = T.Find("Mission", mis.id);
					var group = row == null ? null : T.Find("MissionGroup", row.I("missionGroupId"));
					int first = group == null ? mis.id : group.Ints("missionIds").FirstOrDefault();
					a.missions[first] = new Mission { id = first, createAt = Now, missionType = mis.missionType };
				}
			}
		}
		#endregion

		#region achievements, missions
		void getAchieveList(Req r, D d)
		{
			d["User"] = U(r);
			d["Achievements"] = r.a.achievements;
			d["AchievePointRewardHists"] = r.a.pointRewards;
		}

		void getAchievement(Req r, D d)
		{
			User u = U(r);
			Achievement ach;
			Check(r.a.achievements.TryGetValue(r.Int("achievementId"), out ach), NET_ERROR_CODE.NOT_FOUND_DATA);
			Check(ach.completeAt != 0, NET_ERROR_CODE.NOT_COMPLETE);
			Check(ach.receivedAt == 0, NET_ERROR_CODE.ALREADY_RECEIVED);
			var row = T.Find("Achievement", ach.id);
			ach.receivedAt = Now;
			u.achievementPoint += row.I("achievementPoint");
			var reward = new D();
			GrantThumb(r.a, reward, row.S("rewardThumb"), row.I("rewardCount"));
			d["AchievementOld"] = ach;
			var ids = T.Find("AchievementGroup", ach.groupId)?.Ints("achievementIds") ?? new List<int>();
			int next = ids.IndexOf(ach.id) + 1;
			if (next > 0 && next < ids.Count)
			{
				var na = new Achievement { id = ids[next], groupId = ach.groupId, startAt = Now, count = ach.count };
				if (na.count >= (T.Find("Achievement", na.id)?.I("count") ?? int.MaxValue)) na.completeAt = Now;
				r.a.achievements[na.id] = na;
				d["AchievementNew"] = na;
			}
			foreach (var point in T["AchievementPointReward"].Where(x => x.I("achievementPoint") <= u.achievementPoint && !r.a.pointRewards.ContainsKey(x.I("pointId"))))
				r.a.pointRewards[point.I("pointId")] = new PointReward { id = point.I("pointId"), startAt = Now, completeAt = Now, updateAt = Now };
			d["AchievementReward"] = reward;
			d["User"] = u;
		}

		void getAchievePointReward(Req r, D d)
		{
			User u = U(r);
			var row = T.Find("AchievementPointReward", r.Int("achievementPointId"));
			Check(row != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			Check(u.achievementPoint >= row.I("achievementPoint"), NET_ERROR_CODE.NOT_COMPLETE);
			PointReward pr;
			if (!r.a.pointRewards.TryGetValue(row.I("pointId"), out pr)) r.a.pointRewards[row.I("pointId")] = pr = new PointReward { id = row.I("pointId"), startAt = Now, completeAt = Now };
			Check(pr.receivedAt == 0, NET_ERROR_CODE.ALREADY_RECEIVED);
			pr.receivedAt = pr.updateAt = Now;
			var reward = new D();
			GrantThumb(r.a, reward, row.S("thumbnail"), row.I("count"));
			d["AchievePointRewardHists"] = r.a.pointRewards;
			d["AchievementPointReward"] = reward;
			d["User"] = u;
		}

		void getMissionList(Req r, D d)
		{
			d["User"] = U(r);
			ResetMissions(r.a);
			d["Missions"] = r.a.missions;
		}

		void receiveMissionReward(Req r, D d)
		{
			U(r);
			ResetMissions(r.a);
			Mission mis;
			Check(r.a.missions.TryGetValue(r.Int("missionId"), out mis), NET_ERROR_CODE.NOT_FOUND_DATA);
			Check(mis.completeAt != 0, NET_ERROR_CODE.NOT_COMPLETE);
			Check(mis.receivedAt == 0, NET_ERROR_CODE.ALREADY_RECEIVED);
			mis.receivedAt = Now;
			AchievementObject all; // a daily, weekly or monthly one counts toward its tab's gauge (Missions 1-3)
			if (Enum.TryParse("mission" + (MissionType)mis.missionType + "allcomplete", out all)) Progress(r.a, d, all, 0, 1);
			var row = T.Find("Mission", mis.id);
			var reward = new D();
			GrantThumb(r.a, reward, row.S("rewardThumb"), row.I("rewardCount"));
			var ids = T.Find("MissionGroup", row.I("missionGroupId"))?.Ints("missionIds") ?? new List<int>();
			int next = ids.IndexOf(mis.id) + 1;
			if (next > 0 && next < ids.Count && !r.a.missions.ContainsKey(ids[next]))
				r.a.missions[ids[next]] = new Mission { id = ids[next], createAt = mis.createAt, missionType = mis.missionType };
			d["Missions"] = r.a.missions;
			d["MissionReward"] = reward;
			d["User"] = r.a.user;
		}
		#endregion

		#region quests
		// Quest rows: questId, nextQuest ("id,id"), ObjType_i (QuestObjectiveType), objCount_i,
		// objParam_i (an id the objective is about, or empty), rewardType_i, rewardId_i, rewardCount_i.
		void StartQuests(Account a)
		{
			var next = new HashSet<int>(T["Quest"].SelectMany(x => x.Ints("nextQuest")));
			foreach (var row in T["Quest"].Where(x => !next.Contains(x.I("questId"))))
				AddQuest(a, row);
		}

		void AddQuest(Account a, Row row)
		{
			int id = row.I("questId");
			if (a.quests.ContainsKey(id) || a.questsDone.Contains(id)) return;
			var q = new Quest { questId = id, status = (int)QuestStatus.start };
			for (int i = 0; i < 3; i++)
				q.objectInfos.Add(new QuestObject { targetValue = row.I("ObjType_" + i) == 0 ? 0 : row.I("objCount_" + i) });
			a.quests[id] = q;
			if (a.user != null) QuestProgress(a, null, QuestObjectiveType.playerlevel, 0, a.user.level, true);
		}

		enum QuestStatus { none, start, ongoing, complete, notreceive, receive }

		void QuestProgress(Account a, D d, QuestObjectiveType type, int id, long amount, bool set)
		{
			foreach (var q in a.quests.Values.Where(x => x.status == (int)QuestStatus.ongoing || x.status == (int)QuestStatus.start))
			{
				var row = T.Find("Quest", q.questId);
				if (row == null) continue;
				bool changed = false;
				for (int i = 0; i < q.objectInfos.Count; i++)
				{
					var o = q.objectInfos[i];
					if (row.I("ObjType_" + i) != (int)type || o.currentValue >= o.targetValue) continue;
					int param = row.I("objParam_" + i);
					if (param != 0 && param != id) continue;
					o.currentValue = (int)Math.Min(o.targetValue, set ? Math.Max(o.currentValue, amount) : o.currentValue + amount);
					changed = true;
				}
				if (!changed) continue;
				if (q.status == (int)QuestStatus.ongoing && q.objectInfos.All(o => o.currentValue >= o.targetValue)) q.status = (int)QuestStatus.complete;
				if (d != null) Notify(d, "QuestNotify", q.questId);
			}
		}

		D QuestList(Account a) { return a.quests.ToDictionary(x => x.Key.ToString(), x => (object)x.Value); }

		void getQuestList(Req r, D d)
		{
			U(r);
			d["QuestList"] = QuestList(r.a);
		}

		/// <summary>The client reports "ongoing" when the player accepts a quest and "notreceive" when it leaves a completed one unclaimed.</summary>
		void changeQuestStatus(Req r, D d)
		{
			U(r);
			Quest q;
			Check(r.a.quests.TryGetValue(r.Int("questId"), out q), NET_ERROR_CODE.NOT_FOUND_DATA);
			QuestStatus s;
			Check(Enum.TryParse(r.Str("status"), out s) && (s == QuestStatus.ongoing || s == QuestStatus.notreceive), NET_ERROR_CODE.INVALID_PARAMETER);
			if (s == QuestStatus.ongoing)
			{
				Check(q.status == (int)QuestStatus.start, NET_ERROR_CODE.INVALID_PARAMETER);
				q.status = q.objectInfos.All(o => o.currentValue >= o.targetValue) ? (int)QuestStatus.complete : (int)QuestStatus.ongoing;
			}
			else
			{
				Check(q.status == (int)QuestStatus.complete, NET_ERROR_CODE.NOT_COMPLETE);
				q.status = (int)QuestStatus.notreceive;
			}
			d["QuestList"] = QuestList(r.a);
		}

		void receiveQuestReward(Req r, D d)
		{
			User u = U(r);
			Quest q;
			Check(r.a.quests.TryGetValue(r.Int("questId"), out q), NET_ERROR_CODE.NOT_FOUND_DATA);
			Check(q.status == (int)QuestStatus.complete || q.status == (int)QuestStatus.notreceive, NET_ERROR_CODE.NOT_COMPLETE);
			var row = T.Find("Quest", q.questId);
			var reward = new D();
			for (int i = 0; i < 3; i++)
				Grant(r.a, reward, (RewardType)row.I("rewardType_" + i), row.I("rewardId_" + i), row.I("rewardCount_" + i));
			r.a.quests.Remove(q.questId);
			r.a.questsDone.Add(q.questId);
			foreach (int next in row.Ints("nextQuest"))
			{
				var nrow = T.Find("Quest", next);
				if (nrow != null) AddQuest(r.a, nrow);
			}
			d["QuestReward"] = reward;
			d["User"] = u;
			d["QuestList"] = QuestList(r.a);
		}
		#endregion

		#region mail
		/// <summary>
		/// A mail holding rewards (its rewardId: the JSON list of {type, id, value}), kept 30 days. It comes from
		/// Relena, the guild's errand-giver at Home (NPCData.name), and says its row's mailText (of the text table).
		/// </summary>
		void SendMail(Account a, string table, object key, List<D> rewards, string thumb)
		{
			string from = T.Find("ML_en", "NPCData.name.Relena")?.S("Text"), title = T.Find("ML_en", table + ".mailText." + key)?.S("Text");
			var p = new Postal
			{
				uuid = Guid.NewGuid().ToString("N"), uidUser = a.uid, startAt = Now, createAt = Now, finishAt = Now + 30L * 24 * 3600 * 1000,
				rewardId = Json.Write(rewards), rewardThumbnail = thumb, rewardMessage = title, message = title, senderName = from, postalType = 1, fromId = table, senderUid = "0",
			};
			a.postals[p.uuid] = p;
		}

		D PostalList(Account a) { return a.postals.Values.Where(p => p.receivedAt == 0).ToDictionary(p => p.uuid, p => (object)p); }

		void getPostalList(Req r, D d)
		{
			U(r);
			d["PostalList"] = PostalList(r.a);
		}

		/// <summary>Friend points past their cap are not given, and maxFriendPoint tells it.</summary>
		void receivePostalItem(Req r, D d)
		{
			User u = U(r);
			bool maxFp = false, overDate = false;
			var reward = new D();
			foreach (var id in r.List("receiveUuids").Select(Convert.ToString))
			{
				Postal p;
				Check(r.a.postals.TryGetValue(id, out p) && p.receivedAt == 0, NET_ERROR_CODE.NOT_FOUND_ITEM);
				if (p.finishAt < Now) { overDate = true; r.a.postals.Remove(id); continue; }
				int fp = u.friendPoint;
				GrantItems(r.a, reward, (List<object>)Json.Read(p.rewardId));
				maxFp |= u.friendPoint == Setting("FriendPointMax", int.MaxValue) && fp != u.friendPoint;
				p.receivedAt = Now;
				p.itemStatus = "received";
			}
			d["PostalList"] = PostalList(r.a);
			d["ReceivePostal"] = new D { { "maxFriendPoint", maxFp }, { "overDatePostal", overDate }, { "receivePostal", reward } };
			d["User"] = u;
		}
		#endregion
	}
}
