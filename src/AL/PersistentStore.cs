using System.IO;
using UnityEngine;

namespace AL
{
	/// <summary>
	/// The files the game keeps on the device, under Application.persistentDataPath; downloaded
	/// resource files go in ObjDir.
	/// </summary>
	public class PersistentStore
	{
		static PersistentStore _inst = new PersistentStore();

		public static PersistentStore Inst
		{
			get { return _inst; }
		}

		public static string GetPath(string fileName)
		{
			return Path.Combine(Application.persistentDataPath, fileName);
		}

		public static string ObjDir
		{
			get { return Application.persistentDataPath + "/obj/"; }
		}

		/// <summary>
		/// Starts the download of a resource file from the server's "obj" folder.
		/// </summary>
		public WWW DownLoadObject(string id)
		{
			return new WWW(PacketHandler.ServerUrl.TrimEnd('/') + "/obj/" + id);
		}

		public void WriteFile(string id, byte[] data)
		{
			Util.WriteFile(ObjDir + id, data, true);
		}
	}
}
