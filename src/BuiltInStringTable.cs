/*
 * Holds localized strings as a table from language code to key-to-text dictionaries. Load fills it
 * from a JSON text asset or, when no asset is found, seeds it with every NET_ERROR_CODE name. The
 * editing methods add or remove a key across each language that
 * GameExtendsMethod.LocalizingStrings returns, and CheckContry creates missing language tables on
 * demand. GetString reads from the language chosen in Load, so Load must run first; isLoaded
 * reports that it has.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BuiltInStringTable : NormalSingleton<BuiltInStringTable>
{
	string Language;
	[SerializeField]
	public Dictionary<string, Dictionary<string, string>> Table = new Dictionary<string, Dictionary<string, string>> ();
    bool m_isLoaded = false;
    public bool isLoaded
    {
        get
        {
            return m_isLoaded;
        }
    }
    /// <summary>
    /// 국가별 스트링 테이블 가져오기
    /// </summary>
    public Dictionary<string, string> GetContryStringTBL(string contry)
    {
        CheckContry(contry);
        return Table[contry];
    }

    /// <summary>
    /// Creates an empty table for a language that is not yet present, so later Table[contry]
    /// indexing cannot miss.
    /// </summary>
    void CheckContry(string contry)
    {
        if (!Table.ContainsKey(contry))
        {
            Table.Add(contry, new Dictionary<string, string>());
        }
    }
    /// <summary>
    /// 하나라도 있으면 있는것으로 판단
    /// </summary>
    public bool ContainsStringKey(string stringKey)
    {
        foreach (var eachTable in Table.Values)
        {
            if (eachTable.ContainsKey(stringKey))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only overwrites a key that already exists for that language. An unknown key is ignored,
    /// though the language's empty table is still created.
    /// </summary>
    public void UpdateStringKey(string contry, string stringKey, string Desc)
    {
        CheckContry(contry);

        if (Table[contry].ContainsKey(stringKey))
        {
            Table[contry][stringKey] = Desc;
        }
    }

    public void AddStringKey(string stringKey)
    {
        var contries = GameExtendsMethod.LocalizingStrings();
        foreach (var eachContry in contries)
        {
            CheckContry(eachContry);

            if (!Table[eachContry].ContainsKey(stringKey))
            {
                // New keys start as null in every language, so all tables keep the same key set.
                Table[eachContry].Add(stringKey, null);
            }
        }
    }

    public void RemoveStringKey(string stringKey)
    {
        var contries = GameExtendsMethod.LocalizingStrings();
        foreach (var eachContry in contries)
        {
            if (Table.ContainsKey(eachContry))
            {
                if (Table[eachContry].ContainsKey(stringKey))
                {
                    Table[eachContry].Remove(stringKey);
                }
            }
        }
    }

	public string GetString(string key)
	{
		// Both lookups index directly, so the language set in Load and the key must both be
		// present. Only a null or empty stored text falls back to returning the key itself.
		var ret = Table[Language][key];
		if(string.IsNullOrEmpty(ret))
			ret = key;
        return ret;
    }

    public void Load()
	{
		Language = Global.Inst.LoadLanguageConfig();

        // Clearing first means a reload replaces the previous contents rather than merging into
        // them.
        Table.Clear();

        TextAsset asset = null;
        // In play mode the asset is loaded through ObjectFactory; in the editor it is read
        // directly from Resources.
        if(UnityEngine.Application.isPlaying)
            asset = Singleton<ObjectFactory>.Instance.LoadObject<TextAsset>(Strings.Path.File.BuiltInStringTable);
        else
            asset = UnityEngine.Resources.Load<TextAsset>(Strings.Path.File.BuiltInStringTable);
        if (asset)
		{
			var text = AL.Util.Utf8Decode(asset.bytes);
			var info = AL.Util.JsonDecode(text) as IDictionary;

            AL.Util.GetDictFields<Dictionary<string, string>, string>(Table, info["Table"]);

		}
        else
        {
            //파일이 없을경우 디폴트 값으로 자동 생성
            Table = new Dictionary<string, Dictionary<string, string>>();
            var contries = GameExtendsMethod.LocalizingStrings();
            var errs = (NET_ERROR_CODE[])System.Enum.GetValues(typeof(NET_ERROR_CODE));
            foreach (var eachContry in contries)
            {
                CheckContry(eachContry);
                foreach (var eachErrcode in errs)
                {
                    // For example, three languages and N error codes yield three tables, each
                    // holding N null entries.
                    Table[eachContry].Add(eachErrcode.ToString(),null);
                }
            }

        }

        m_isLoaded = true;
    }


}
