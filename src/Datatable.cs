global using GameSetting = __Datatable.GameSettingEx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The tables, loaded from data/tables: one JSON file per Load method of _Datatable, named for
/// it (LoadDice reads tables/Dice.json; LoadML reads the texts of the current language,
/// tables/ML_en.json). A file is an object of rows keyed by the row's key, each row an object
/// of column name to value (the list tables are arrays of rows). After the tables come the
/// steps that build on them: the GameSetting values, the skills, the player levels in order.
/// </summary>
public class Datatable : __Datatable
{
	static readonly Datatable _inst = new Datatable();
	public static Datatable Inst { get { return _inst; } }

	/// <summary>Language of the loaded texts, e.g. "en"; also part of downloaded image names.</summary>
	public string currentLanguage = "en";

	/// <summary>Called after each load step with (steps done, all steps).</summary>
	public Action<int, int> evtDatableLoad;

	/// <summary>
	/// Loads every table, one step a frame when run as a coroutine; iterate it to the end to load
	/// at once.
	/// </summary>
	public IEnumerator Load()
	{
		List<MethodInfo> loads = typeof(_Datatable).GetMethods().Where(m => m.Name.StartsWith("Load")
			&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object)).ToList();
		Action[] makes = { () => MakeGameSettingEx(null), () => MakeSkill(null), SortPlayerExp };
		int max = loads.Count + makes.Length;

		for (int i = 0; i < loads.Count; ++i)
		{
			string name = loads[i].Name.Substring("Load".Length);
			if (name == "ML")
				name += "_" + currentLanguage;
			TextAsset asset = Resources.Load<TextAsset>("tables/" + name);
			if (asset == null)
				throw new System.IO.FileNotFoundException("table file missing: data/tables/" + name + ".json");
			loads[i].Invoke(this, new object[] { AL.Util.JsonDecode(asset.text) });
			if (evtDatableLoad != null)
				evtDatableLoad(i + 1, max);
			yield return null;
		}
		for (int i = 0; i < makes.Length; ++i)
		{
			makes[i]();
			if (evtDatableLoad != null)
				evtDatableLoad(loads.Count + i + 1, max);
		}
	}
}
