using UnityEngine;

public class PublishOption {
	[System.Flags]
	public enum OptionType : int
	{
		None		=	0x00,
		UseBundle	=	0x01,

		TestVersion =   0x04
	}
	static private int m_OptionFlag = (int)OptionType.UseBundle;

	static readonly public string m_LicenseKey = "YOUR_LICENSE_KEY";


	static private string m_BuildNumber	= "35";
	static private string m_Version	= "1.1.1";

	static public string CompressedPacketKey = "Content-Compress-Type";
	static public string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
	static public string BundleName = "YOUR_BUNDLE_ID";
	static public string AppID = "YOUR_APP_ID"; 

	static private ConnectServerType m_ConnectedServerType = ConnectServerType.None;
	static public System.Action<ConnectServerType> ConnectServerTypeChangeCB;

	static public ConnectServerType ConnectedServerType{get{return m_ConnectedServerType;}}

	static public void SetConnectServer(string _server)
	{
		if(!string.IsNullOrEmpty(_server))
		{
			m_ConnectedServerType = TypeHelper.GetEnum<ConnectServerType>(_server);
			if(ConnectServerTypeChangeCB != null) ConnectServerTypeChangeCB(m_ConnectedServerType);
		}
	}
	static public string Platform
	{
		get {
			//Android = google
			//IOS = apple
			//PC = pc
			
			string result = "pc";

			#if UNITY_ANDROID
			result = "google";
			#elif UNITY_IOS
			result = "apple";
			#endif
			
			return result;
		}
	}
	static public bool IsProdServer {get{return m_ConnectedServerType == ConnectServerType.prod;}}
	static public bool IsTestVersion {get{return IsOption(OptionType.TestVersion);}}
	static public string BuildNumber {get{return m_BuildNumber;}}
	static public string Version {get{return m_Version;}}

	public void SetOption(OptionType type)
	{
		SetOption((int)type);
	}
	public void ClearOption(OptionType type)
	{
		ClearOption((int)type);
	}

	public void SetOption(int type)
	{
		m_OptionFlag |= type;
	}
	public void ClearOption(int type)
	{
		m_OptionFlag &= ~type;
	}
	static public bool IsOption(int _option)
	{
		return (m_OptionFlag & _option) != 0;
	}
	static public bool IsOption(params OptionType[] _types)
	{
		if(_types != null)
		{
			int total = m_OptionFlag;
			foreach(OptionType type in _types)
			{
				total &= (int)type;
			}
			
			return total != 0;
		}
		return false;
	}
	static public bool IsOption(OptionType _option)
	{
		return IsOption((int)_option);
	}
}
