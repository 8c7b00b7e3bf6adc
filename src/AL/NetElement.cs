namespace AL
{
	/// <summary>
	/// Base of the data classes that the server fills (LDHandler's _User, _Character, _Job...).
	/// GetFields copies a received dictionary into the public fields; OnUpdated runs after each
	/// update that comes through a NetDictionary, so a subclass can rebuild what it derives.
	/// </summary>
	public class NetElement
	{
		public virtual void OnUpdated()
		{
		}

		public void GetFields(object d)
		{
			Util.GetFields(this, d);
		}
	}
}
