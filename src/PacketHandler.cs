using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

/// <summary>
/// One request to the game server. The wire form: POST &lt;server&gt;/&lt;REQ_CMDS name&gt; with the JSON
/// body {"uidUser":..,"token":..,"params":{..}}; the answer is {"error":"&lt;NET_ERROR_CODE name&gt;",
/// "data":{"&lt;RES_CMDS name&gt;":value,..}}, gzip-compressed when the request's
/// PublishOption.CompressedPacketKey header asks for it. Callbacks run on the main thread; callers
/// keep the handler in a using block and poll isDone.
/// </summary>
public class PacketHandler : IDisposable
{
	static Dictionary<RES_CMDS, Action<object>> s_RecvObservers = new Dictionary<RES_CMDS, Action<object>>();
	static Dictionary<NET_ERROR_CODE, Action> s_ErrorObservers = new Dictionary<NET_ERROR_CODE, Action>();
	static string s_ServerUrl;

	Action<RecvData> m_OnRecv;
	Action<object> m_OnError;
	bool m_IsShowError;
	bool m_IsShowLoading;
	bool m_Disposed;

	public bool isDone { get; private set; }
	public bool isSucess { get; private set; }
	public RecvData RecveData { get; private set; }
	public NET_ERROR_CODE errorCode { get; private set; }

	/// <summary>
	/// The server's address: the GAME_SERVER environment variable, else "server" in the settings
	/// file (data/settings.json).
	/// </summary>
	public static string ServerUrl
	{
		get
		{
			if (string.IsNullOrEmpty(s_ServerUrl))
			{
				s_ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER");
				if (string.IsNullOrEmpty(s_ServerUrl))
				{
					TextAsset settings = Resources.Load<TextAsset>("settings");
					if (settings != null)
						s_ServerUrl = Convert.ToString(((IDictionary)AL.Util.JsonDecode(settings.text))["server"]);
				}
			}
			return s_ServerUrl;
		}
		set { s_ServerUrl = value; }
	}

	public static void RegistRecvCmdObserver(RES_CMDS cmd, Action<object> observer)
	{
		Action<object> old;
		s_RecvObservers.TryGetValue(cmd, out old);
		s_RecvObservers[cmd] = old + observer;
	}

	public static void RegistErrorObserver(NET_ERROR_CODE code, Action observer)
	{
		Action old;
		s_ErrorObservers.TryGetValue(code, out old);
		s_ErrorObservers[code] = old + observer;
	}

	/// <summary>
	/// An error is shown in an alert unless the caller says otherwise: the callers that leave it out
	/// only log the error in their own callback.
	/// </summary>
	public static PacketHandler Request(ReqObject req, Action<RecvData> onRecv, Action<object> onError,
		bool isShowError = true, bool isShowLoading = false, bool bDimBackground = false)
	{
		PacketHandler handler = new PacketHandler();
		handler.m_OnRecv = onRecv;
		handler.m_OnError = onError;
		handler.m_IsShowError = isShowError;
		handler.m_IsShowLoading = isShowLoading || bDimBackground;
		if (handler.m_IsShowLoading)
			LoadingManager.inst.ShowSoftLoading();

		Dictionary<string, object> param = new Dictionary<string, object>();
		foreach (NetParam p in req.Param)
			param[p.m_Key] = p.m_Value;
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["uidUser"] = LDHandler.Inst.privateData.uid;
		body["token"] = LDHandler.Inst.Token;
		body["params"] = param;

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers[PublishOption.CompressedPacketKey] = "gzip";
		AL.HTTP.Post(ServerUrl.TrimEnd('/') + "/" + req.Cmd, Encoding.UTF8.GetBytes(AL.Util.JsonEncode(body)),
			headers, req.timeOutMiliSec, handler.OnResponse);
		return handler;
	}

	void OnResponse(int status, object data)
	{
		try
		{
			if (m_IsShowLoading)
				LoadingManager.inst.HideSoftLoading();
			NET_ERROR_CODE code = NET_ERROR_CODE.INVALID_PACKET;
			IDictionary answer = null;
			byte[] bytes = data as byte[];
			if (bytes == null)
			{
				if (!Enum.TryParse(Convert.ToString(data), out code) || code == NET_ERROR_CODE.SUCCESS)
					code = NET_ERROR_CODE.NETWORK_ERROR;
			}
			else
			{
				answer = Decode(bytes);
				if (answer == null || !Enum.TryParse(Convert.ToString(answer["error"]), out code))
					code = NET_ERROR_CODE.INVALID_PACKET;
			}
			errorCode = code;
			if (code == NET_ERROR_CODE.SUCCESS)
				OnSuccess(answer["data"] as IDictionary);
			else
				OnError(code);
		}
		finally
		{
			isDone = true;
		}
	}

	static IDictionary Decode(byte[] bytes)
	{
		try
		{
			using (var zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
			using (var reader = new StreamReader(zip, Encoding.UTF8))
				return AL.Util.JsonDecode(reader.ReadToEnd()) as IDictionary;
		}
		catch (Exception e)
		{
			Debug.LogError("PacketHandler: unreadable answer " + e.Message);
			return null;
		}
	}

	void OnSuccess(IDictionary data)
	{
		RecvData recv = new RecvData();
		if (data != null)
		{
			foreach (DictionaryEntry e in data)
			{
				RES_CMDS cmd;
				if (Enum.TryParse(Convert.ToString(e.Key), out cmd))
					recv.m_Datas[cmd] = e.Value;
				else
					Debug.LogWarning("PacketHandler: unknown RES_CMDS " + e.Key);
			}
		}
		RecveData = recv;
		isSucess = true;

		IDictionary time = recv.GetData(RES_CMDS.time);
		if (time != null)
		{
			LDHandler.Inst.UpdateSyncTime(recv);
			LDHandler.Inst.evtTime(Convert.ToInt64(time["time"]));
		}
		IDictionary materials = recv.GetData(RES_CMDS.Materials);
		if (materials != null)
			LDHandler.Inst.evtMaterials(materials);

		if (!m_Disposed && m_OnRecv != null)
			m_OnRecv(recv);

		foreach (var pair in recv.m_Datas)
		{
			Action<object> observer;
			if (s_RecvObservers.TryGetValue(pair.Key, out observer) && observer != null)
				observer(pair.Value);
		}
	}

	void OnError(NET_ERROR_CODE code)
	{
		Debug.LogWarning("PacketHandler error: " + code);
		if (m_IsShowError && !m_Disposed)
		{
			AlertManager.inst.ShowAlertView("Network Error", BuiltInStringTable.Instance.GetString(code.ToString()),
				new string[] { BuiltInStringTable.Instance.GetString("CONFIRM") });
		}
		Action observer;
		if (s_ErrorObservers.TryGetValue(code, out observer) && observer != null)
			observer();
		if (!m_Disposed && m_OnError != null)
			m_OnError(code);
	}

	/// <summary>
	/// Leaving the using block before the answer came (the caller's coroutine was stopped) drops
	/// the caller's callbacks; observers still get the answer.
	/// </summary>
	public void Dispose()
	{
		m_Disposed = true;
	}
}
